// Stand-in for Unity's UI, events and event system (not Unity itself): the controls Rio4's
// scripts use, with their values and events. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Clone();
    }

    // A listener that throws is logged and the others still run, as in Unity.
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                try { call(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal override UnityEventBase Clone() { return new UnityEvent { calls = new List<UnityAction>(calls) }; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                try { call(arg0); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal override UnityEventBase Clone() { return new UnityEvent<T0> { calls = new List<UnityAction<T0>>(calls) }; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// An instance exists from the start here, where Unity's is null until the scene has an
        /// EventSystem.
        /// </summary>
        public static EventSystem current { get; set; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture2D texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public bool IsInteractable() { return interactable && enabled; }

        public void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class Toggle : Selectable
    {
        bool on;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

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
        string current = string.Empty;

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        public bool readOnly;

        public string text
        {
            get { return current; }
            set
            {
                string v = value ?? string.Empty;
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public bool isFocused { get { return EventSystem.current.currentSelectedGameObject == gameObject; } }

        /// <summary>
        /// Only selects the field, unlike Unity, which also starts editing it.
        /// </summary>
        public void ActivateInputField() { Select(); }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData() { }

            public OptionData(string text) { this.text = text; }
        }

        int selected;

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // Clamped to the options; raises onValueChanged when it changes.
        public int value
        {
            get { return selected; }
            set
            {
                if (options.Count == 0) return;
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == selected) return;
                selected = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = selected < options.Count ? options[selected].text : string.Empty;
        }
    }
}

// Namespaces the scripts import and don't use: a namespace needs a type to exist.
namespace UnityEngine.Networking { internal static class Imported { } }

namespace UnityEngine.SceneManagement { internal static class Imported { } }

namespace UnityEngine.Assertions { internal static class Imported { } }

namespace UnityEngine.Scripting { internal static class Imported { } }
