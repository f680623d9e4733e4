// Stand-in for the Unity engine: the UI components the scripts use, without drawing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            // Focus comes at once here, while in Unity the field takes focus on its next update,
            // so isFocused is still false right after the call.
            isFocused = true;
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 normalizedPosition;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners run in the order added; what one throws is printed and the rest still run.
    /// </summary>
    public abstract class UnityEventBase
    {
        private readonly System.Collections.Generic.List<System.Delegate> calls = new System.Collections.Generic.List<System.Delegate>();

        protected void Add(System.Delegate call)
        {
            calls.Add(call);
        }

        protected void Remove(System.Delegate call)
        {
            calls.Remove(call);
        }

        protected void Call(params object[] args)
        {
            foreach (System.Delegate call in calls.ToArray()) {
                Engine.Try(() => call.DynamicInvoke(args));
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Call();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }
}
