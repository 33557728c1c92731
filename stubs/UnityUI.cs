// Stand-in for Unity's UI, events and event systems (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// graphics, texts, buttons, toggles, scrollbars, input fields and the UnityEvents that a scene binds to its handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>A call bound in the scene: a method of an object, with fixed arguments or the event's own.</summary>
        internal class Call { public Object target; public string method; public object[] args; public Delegate action; }
        internal List<Call> calls = new List<Call>();

        /// <summary>Binds the event to target.method, as a scene file does (its copies call their own copy of target).</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) =>
            calls.Add(new Call { target = target, method = method, args = args });

        internal UnityEventBase Remapped(Func<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(c => new Call { target = c.target == null ? null : map(c.target), method = c.method, args = c.args, action = c.action }).ToList();
            return copy;
        }

        protected void Run(object[] eventArgs)
        {
            foreach (Call c in calls.ToList())
            {
                if (c.action != null) { c.action.DynamicInvoke(eventArgs); continue; }
                if (!c.target) continue;
                object[] args = c.args.Length > 0 ? c.args : eventArgs;
                MethodInfo m = c.target.GetType().GetMethods().Where(x => x.Name == c.method).OrderBy(x => x.GetParameters().Length == args.Length ? 0 : 1).First();
                if (m.GetParameters().Length == 0) args = null;
                try { m.Invoke(c.target, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
        protected void Remove(Delegate d) => calls.RemoveAll(c => c.action != null && c.action.Equals(d));
        public void RemoveAllListeners() => calls.RemoveAll(c => c.action != null);
        public int Count => calls.Count;
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(new Call { action = call });
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Run(new object[0]);
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(new Call { action = call });
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Run(new object[] { arg0 });
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Empty here, unlike Unity's EventTrigger, which holds a list of trigger entries and runs
    /// their callbacks on pointer and other events.
    /// </summary>
    public class EventTrigger : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        /// <summary>
        /// Sizes the image to the whole texture, unlike Unity's Image, which takes the sprite's own
        /// rect divided by its pixels per unit.
        /// </summary>
        public void SetNativeSize()
        {
            if (sprite && sprite.texture) ((RectTransform)transform).sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        /// <summary>Width of the longest line at half the font size a character, height of the lines.</summary>
        public float preferredWidth => (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f;
        public float preferredHeight => (text ?? "").Split('\n').Length * fontSize * 1.2f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        /// <summary>
        /// Nothing here invokes onClick, so only a direct Invoke runs it, unlike Unity's Button,
        /// which invokes it on a pointer click or submit while interactable.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Scrollbar : Behaviour
    {
        float v;
        public float value { get => v; set => v = Mathf.Clamp01(value); }
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public bool isFocused;
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class Mask : Behaviour { }
    public class Canvas : Behaviour { }
    public class CanvasScaler : Behaviour { }
}

namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : Graphic
    {
        public Vector2[] Points = new Vector2[0];
    }
}
