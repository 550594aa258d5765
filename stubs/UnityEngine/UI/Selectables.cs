// Stand-in for UnityEngine.UI's controls (Unity is not available here): Selectable, Button, Toggle,
// Slider (value kept in minValue..maxValue), InputField and Dropdown (value kept to an option index).
// Changes fire the controls' events; instantiated controls get their own copies of the events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        static Selectable selected;

        public bool interactable { get; set; } = true;
        public virtual void Select() { selected = this; }
        internal bool IsSelected { get { return Object.IsAlive(this) && selected == this && isActiveAndEnabled; } }
        internal bool CanPress { get { return isActiveAndEnabled && interactable; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A click: onClick fires when the button is active, enabled and interactable.
        public virtual void OnPointerClick(PointerEventData eventData) { if (CanPress && onClick != null) onClick.Invoke(); }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            if (onClick != null) onClick = (ButtonClickedEvent)onClick.Copy();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on = true;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (onValueChanged != null) onValueChanged.Invoke(value);
            }
        }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            if (onValueChanged != null) onValueChanged = (ToggleEvent)onValueChanged.Copy();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float min, max = 1f, current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public virtual float value { get { return current; } set { Set(value); } }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (v == current) return;
            current = v;
            if (onValueChanged != null) onValueChanged.Invoke(v);
        }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            if (onValueChanged != null) onValueChanged = (SliderEvent)onValueChanged.Copy();
        }
    }

    public class InputField : Selectable
    {
        string value = "";
        /// <summary>
        /// Setting text here raises no event and applies no character limit or validation, whereas
        /// Unity's InputField fires onValueChanged when the text changes.
        /// </summary>
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        // True after Select() until another control is selected or this one is disabled.
        public bool isFocused { get { return IsSelected; } }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        int current;
        List<OptionData> list = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public List<OptionData> options { get { return list; } set { list = value ?? new List<OptionData>(); RefreshShownValue(); } }

        // The index of the chosen option, kept within the options; with no options a new value is ignored.
        public int value
        {
            get { return current; }
            set
            {
                if (list.Count == 0) return;
                int v = Mathf.Clamp(value, 0, list.Count - 1);
                // Comparing after the clamp differs from Unity, which compares the raw value
                // first: with three options at index 2, setting 5 invokes onValueChanged with 2
                // there but fires nothing here.
                if (v == current) return;
                current = v;
                RefreshShownValue();
                if (onValueChanged != null) onValueChanged.Invoke(v);
            }
        }

        // Shows the chosen option's text and image in the caption.
        public void RefreshShownValue()
        {
            // An index past the end, as after the options shrink, shows an empty caption here,
            // whereas Unity clamps the index and shows the last option.
            var option = current < list.Count ? list[current] : null;
            if (captionText != null) captionText.text = option != null ? option.text : "";
            if (captionImage != null)
            {
                captionImage.sprite = option != null ? option.image : null;
                captionImage.enabled = captionImage.sprite != null;
            }
        }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            if (onValueChanged != null) onValueChanged = (DropdownEvent)onValueChanged.Copy();
            list = list.ConvertAll(o => o == null ? null : new OptionData(o.text, o.image));
        }
    }
}
