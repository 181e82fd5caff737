// Stand-in for the Unity engine's UI controls (UnityEngine.UI): Selectable, Button and Slider. Stand-in simplification: UI objects stand in
// screen space (transform.position in pixels) and a Selectable's hit area is a hitSize rectangle centred on its position (no RectTransform).
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Selectable : MonoBehaviour {
        // The pointer's hit area in screen pixels, centred on transform.position.
        public Vector2 hitSize = new Vector2(160f, 60f);

        public bool interactable { get; set; } = true;

        internal bool HitTest(Vector3 screenPoint) {
            Vector3 p = transform.position;
            return Mathf.Abs(screenPoint.x - p.x) <= hitSize.x * 0.5f && Mathf.Abs(screenPoint.y - p.y) <= hitSize.y * 0.5f;
        }
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // The value stays within [minValue, maxValue] (rounded when wholeNumbers); each change raises onValueChanged.
    public class Slider : Selectable {
        public class SliderEvent : UnityEvent<float> {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        public float value {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input) {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) {
                v = Mathf.Round(v);
            }
            if (v == m_Value) {
                return;
            }
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
