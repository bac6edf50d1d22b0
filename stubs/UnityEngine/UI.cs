// Stand-in for Unity's UI (Image, Text, Button, InputField), its events and the EventSystem. Nothing
// is drawn; the host's `screen` command prints what each graphic holds. There is no UI raycast:
// buttons are pressed by the host's `click` command.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
                Engine.Guard(() => a());
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray())
                Engine.Guard(() => a(arg0));
        }
    }
}

namespace UnityEngine
{
    /// <summary>Marks the root of a screen-space canvas: the world position of the objects under
    /// it is in screen pixels.</summary>
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }
        public enum FillMethod { Horizontal, Vertical }

        float fill = 1;

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = new Vector2(sprite.width, sprite.height);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string> { }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem currentSystem;

        public int pixelDragThreshold = 10;

        public static EventSystem current
        {
            get
            {
                if (currentSystem == null)
                    currentSystem = (EventSystem)Object.FindObjectOfType(typeof(EventSystem));
                return currentSystem;
            }
            set { currentSystem = value; }
        }

        /// <summary>There is no UI raycast here, so no pointer is ever over a UI object.</summary>
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}
