// Stand-in for the Unity engine's InputField (UnityEngine.UI): text set by the code or the host; nothing is typed in.
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class InputField : Selectable {
        public class OnChangeEvent : UnityEvent<string> {
        }

        private string m_Text = "";
        private int m_CaretPosition;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // A new text raises onValueChanged with it; setting the same text does nothing.
        public string text {
            get { return m_Text; }
            set {
                string v = value ?? "";
                if (v == m_Text) {
                    return;
                }
                m_Text = v;
                m_CaretPosition = Mathf.Min(m_CaretPosition, v.Length);
                onValueChanged.Invoke(v);
            }
        }

        public void MoveTextEnd(bool shift) {
            m_CaretPosition = m_Text.Length;
        }
    }
}
