/*
 * Gives sprite-based buttons hover feedback. On ENTER it sets a hand cursor and an over sprite. On
 * EXIT it restores the default cursor and the normal sprite. Buttons with a UI Image are left
 * alone.
 */
using UnityEngine;
using SelbeRio.Events;

namespace SelbeRio.Interface
{
    public class InterfaceButton : MonoBehaviour
    {
        [System.NonSerialized]
        private MouseEventSystem mEventSystem;
        public Texture2D handCursor; //mouse over
        public Sprite normalState; //mouse enter
        public Sprite overState; //mouse on
        private SpriteRenderer sRenderer;

        protected void Awake()
        {
            // The handler is only wired when there is no UI Image, so UI buttons get no cursor or
            // sprite swaps from this class.
            if (this.gameObject.GetComponent<UnityEngine.UI.Image>() == null)
            {
                sRenderer = GetComponent<SpriteRenderer>();

                mEventSystem = this.gameObject.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>();
                // Turning on move capture lets the processor report ENTER and EXIT, which this
                // handler needs.
                MouseEventProccessor.Instance.captureMouseMouveEvents = true;
                mEventSystem.MouseEvent += HandleMouseEvent;
            }
        }

        private void HandleMouseEvent(GameObject target, MouseEventType type)
        {

            if (type == MouseEventType.ENTER)
            {
                if (handCursor != null)
                {
                    // The cursor is changed even when there is no SpriteRenderer, because the
                    // renderer check comes after it.
                    Cursor.SetCursor(handCursor, new Vector2(36f, 0f), CursorMode.Auto);
                }

                if (sRenderer == null)
                    return;

                if (overState != null)
                {
                    sRenderer.sprite = overState;
                }
            }

            if (type == MouseEventType.EXIT)
            {
                // Passing null restores the system default cursor.
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

                if (sRenderer == null)
                    return;

                if (normalState != null)
                {
                    sRenderer.sprite = normalState;
                }
            }
        }
    }
}
