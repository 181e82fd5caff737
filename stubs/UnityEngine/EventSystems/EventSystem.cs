// Stand-in for the Unity engine's EventSystem (UnityEngine.EventSystems): the current system, the selected object, and the pointer's
// press and click on UI controls (the Selectable hit rule of UnityEngine.UI's stand-in; the one made last is on top).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        // Enabled systems in the order they were enabled; the first is current, as in the engine.
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private static Selectable s_Pressed;

        private GameObject m_Selected;

        public static EventSystem current { get { return s_Systems.Count > 0 ? s_Systems[0] : null; } }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        public void SetSelectedGameObject(GameObject selected) {
            m_Selected = selected;
        }

        // Button 0 down selects the control under the pointer (or nothing); up over the pressed Button clicks it.
        internal static void ProcessPointer() {
            EventSystem system = current;
            if ((object)system == null) {
                return;
            }
            Vector3 pointer = Input.mousePosition;
            if (Input.GetMouseButtonDown(0)) {
                Selectable top = null;
                foreach (Selectable s in FindObjectsOfType<Selectable>()) {
                    if (s.isActiveAndEnabled && s.interactable && s.HitTest(pointer) && ((object)top == null || s.GetInstanceID() > top.GetInstanceID())) {
                        top = s;
                    }
                }
                s_Pressed = top;
                system.SetSelectedGameObject((object)top != null ? top.gameObject : null);
            }
            if (Input.GetMouseButtonUp(0)) {
                Button button = s_Pressed as Button;
                s_Pressed = null;
                if (button != null && button.isActiveAndEnabled && button.interactable && button.HitTest(pointer)) {
                    try {
                        button.onClick.Invoke();
                    } catch (Exception e) {
                        Debug.LogException(e);
                    }
                }
            }
        }

        internal override void EngineOnEnable() {
            s_Systems.Add(this);
            base.EngineOnEnable();
        }

        internal override void EngineOnDisable() {
            World.RemoveRef(s_Systems, this);
            base.EngineOnDisable();
        }

        internal static void ResetState() {
            s_Systems.Clear();
            s_Pressed = null;
        }
    }
}
