/*
 * Acts as an on-screen direction button: a mouse down on its object sets pressed. It stays set
 * until any of the three mouse buttons is released anywhere. Snake reads it each frame as a held
 * direction.
 */
using UnityEngine;
using SelbeRio.Events;

namespace SelbeRio.Games.Snake
{
    public class SnakeMobileInputButton : MonoBehaviour
    {

        public enum Direction
        {
            LEFT,
            RIGHT,
            UP,
            DOWN,
            NONE
        }

        public bool pressed = false;

        public Direction buttonDirection = Direction.NONE;

        private void Start()
        {
            // AddComponent is used, so each Start attaches a new MouseEventSystem rather than
            // reusing an existing one.
            MouseEventSystem mouseEventSystem = gameObject.AddComponent<MouseEventSystem>();
            mouseEventSystem.MouseEvent += HandleMouseEvent;
        }

        void HandleMouseEvent(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.DOWN)
            {
                pressed = true;
            }
        }


        private void Update()
        {
            if (!pressed)
                return;

            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
            {
                pressed = false;
            }

        }

    }
}
