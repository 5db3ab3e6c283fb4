// Stands in for Unity's UI components: they keep what the scripts set (text, sprite, colour,
// state) and raise their events when the host clicks, types or drags; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public bool IsInteractable() { return interactable && enabled; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public class SubmitEvent : UnityEvent<string> { }

        /// <summary>
        /// Assigning text raises nothing here, whereas setting Unity's InputField.text invokes
        /// onValueChanged.
        /// </summary>
        public string text { get; set; } = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }

    /// <summary>What Slider and Scrollbar share here: a value whose change is announced.</summary>
    public class ValueSelectable : Selectable
    {
        private float current;

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            // The value is stored as given here. Unity clamps a Slider's value to
            // minValue..maxValue (rounding it when wholeNumbers is set) and a Scrollbar's value to
            // 0..1 before announcing it.
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : ValueSelectable { }

    public class Scrollbar : ValueSelectable { }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth { get; set; } = -1;

        public float preferredHeight { get; set; } = -1;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public int constraintCount { get; set; } = 2;
    }
}
