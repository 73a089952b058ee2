// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the message order.
// A plain engine written from the way the game and its host call it; see Engine.cs for the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj) { Engine.GameObjectOf(obj).Root().keep = true; }
        public static T FindObjectOfType<T>() where T : Object { return Engine.FindObjectOfType<T>(); }
        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return Engine.Instantiate(original, position, rotation);
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keep;
        internal bool inScene;

        public GameObject(string name = "GameObject") {
            this.name = name;
            // Every new object gets a RectTransform here, whereas Unity gives a plain Transform
            // and keeps RectTransform for UI objects.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public Transform transform { get; internal set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy {
            get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (value == activeSelfValue) return;
            List<Component> before = Engine.ActiveComponents(this);
            activeSelfValue = value;
            Engine.ActiveChanged(this, before);
        }

        public T GetComponent<T>() where T : class {
            foreach (Component c in components) {
                if (c is T found) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class {
            List<T> found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive) where T : class {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components) {
                if (c is T item) found.Add(item);
            }
            foreach (Transform child in t.children) Collect(child, found, includeInactive);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        internal GameObject Root() {
            Transform t = transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        // Called once when the component is first active in the scene (particles start playing then).
        internal virtual void Activate() { }
    }

    public class Behaviour : Component {
        bool enabledValue = true;
        public bool enabled {
            get { return enabledValue; }
            set {
                if (value == enabledValue) return;
                enabledValue = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName));
        }
        public static void print(object message) { Console.WriteLine(message); }
    }

    public class Coroutine {
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentValue; } }

        public Vector3 lossyScale {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 position {
            // Only the parent's position and scale are applied, so a rotated parent does not turn
            // its children as it would in Unity.
            get { return parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition); }
            set { localPosition = parentValue == null ? value : Vector3.Unscale(value - parentValue.position, parentValue.lossyScale); }
        }

        /// <summary>
        /// The rotation is the local rotation and ignores every parent, unlike Unity, which
        /// combines it with the parents' rotations.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 world = position;
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = newParent;
            if (newParent != null) newParent.children.Add(this);
            // Only the world position is kept; Unity also keeps the world rotation and scale when
            // worldPositionStays is true.
            if (worldPositionStays) position = world;
        }

        public Transform FindChild(string childName) {
            foreach (Transform child in children) {
                if (child.gameObject.name == childName) return child;
            }
            return null;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(sizeDelta.x, sizeDelta.y); } }
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class Font : Object { }

    public class Animator : Behaviour {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// An unknown name is added silently here, where Unity warns that the parameter does not
        /// exist and changes nothing.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
    }

    public class ParticleSystem : Component {
        public Color startColor = Color.white;
        public float duration = 1f;
        float startTime;
        internal override void Activate() { startTime = Time.time; }
        /// <summary>
        /// This is true only for duration seconds after activation, while Unity reports whether any
        /// particles are still live or still being emitted.
        /// </summary>
        public bool IsAlive() { return Time.time < startTime + duration; }
    }

    public class Camera : Behaviour {
        /// <summary>
        /// Any camera found qualifies, whereas Unity returns only an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    // The engine sends OnTriggerEnter to both objects when two colliders come within reach.
    public class Collider : Component {
        public float reach = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum TextAnchor { MiddleCenter }
    public enum KeyCode { F1 }
}

namespace UnityEngine.SceneManagement {
    internal static class SceneManagementNamespace { }
}
