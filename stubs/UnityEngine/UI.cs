// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): plain components whose
// values the host shows, and events that the host's scene wiring fills and its taps invoke.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic {
        public Sprite sprite;
        /// <summary>
        /// The body is empty, so the size never changes; Unity resizes the image to its sprite's
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic {
        public string text = string.Empty;
        public Font font;
        public TextAnchor alignment;
    }

    public class Outline : Behaviour { }

    public class Button : Behaviour {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Toggle : Behaviour {
        bool value;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        public bool isOn {
            get { return value; }
            set {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase {
        protected List<Delegate> listeners = new List<Delegate>();

        // A copy whose listeners on objects of a copied tree point at the copies.
        internal UnityEventBase Copy(Func<object, object> remap) {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = listeners.Select(d => d.Target == null ? d
                : Delegate.CreateDelegate(d.GetType(), remap(d.Target), d.Method)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) {
            foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.Analytics {
    // Stand-in for Unity Analytics: the event is printed.
    public static class Analytics {
        public static void CustomEvent(string eventName, IDictionary<string, object> eventData) {
            Console.WriteLine("[analytics] " + eventName + (eventData == null ? string.Empty
                : " " + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value))));
        }
    }
}
