// Stand-in for the Unity engine's player loop: scenes built by the host, frames, messages found by name,
// coroutines, destruction, copies of object trees and trigger contacts. The host (example/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        public const int FramesPerSecond = 30;
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Action> posted = new List<Action>();
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool building;
        static string pendingScene;
        static int frameCount;

        public static string CurrentScene { get; private set; }

        // SCENES //

        public static void AddScene(string name, int buildIndex, Action build) {
            builders[name] = build;
            if (buildIndex >= 0) {
                while (buildOrder.Count <= buildIndex) buildOrder.Add(null);
                buildOrder[buildIndex] = name;
            }
        }

        internal static string SceneName(int buildIndex) { return buildOrder[buildIndex]; }
        internal static void RequestLoad(string name) { pendingScene = name; }

        public static void LoadScene(string name) {
            pendingScene = null;
            foreach (GameObject go in objects.ToList()) {
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
            }
            ProcessDestroyQueue();
            CurrentScene = name;
            int first = objects.Count;
            building = true;
            try { builders[name](); } finally { building = false; }
            foreach (GameObject go in objects.Skip(first).ToList()) {
                if (go.inScene && !go.destroyed && go.activeInHierarchy) {
                    foreach (Component c in go.components.ToList()) Awaken(c);
                }
            }
            SendToAll("OnLevelWasLoaded", buildOrder.IndexOf(name));
            ProcessDestroyQueue();
        }

        // A prefab is kept out of the scene: it gets no messages.
        public static GameObject Prefab(GameObject go) {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
            }
            return go;
        }

        public static IEnumerable<GameObject> SceneObjects() {
            return objects.Where(go => !go.destroyed).ToList();
        }

        // FRAMES //

        public static void PressKey(KeyCode key) { keysPressed.Add(key); }
        public static void Post(Action action) { posted.Add(action); }

        public static void Frame() {
            frameCount++;
            // Every frame lasts exactly 1/30 second in this stub, so Time.deltaTime and Time.time
            // advance by fixed steps, unlike Unity, where they follow the measured frame time;
            // after frame 45, for example, Time.time is 45 / 30 = 1.5.
            Time.deltaTime = 1f / FramesPerSecond;
            Time.time = frameCount / (float)FramesPerSecond;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();

            // A frame here calls Start, posted actions, Update and due coroutine steps, and makes
            // no FixedUpdate or LateUpdate calls, which Unity also makes.
            foreach (MonoBehaviour mb in LiveBehaviours()) {
                if (!mb.started && mb.enabled && Live(mb)) {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (Action action in posted.ToList()) {
                posted.Remove(action);
                Guard(action);
            }
            foreach (MonoBehaviour mb in LiveBehaviours()) {
                if (mb.started && mb.enabled && Live(mb)) Call(mb, "Update");
            }
            foreach (MonoBehaviour mb in LiveBehaviours()) {
                foreach (Coroutine co in mb.coroutines.ToList()) {
                    if (Live(mb) && mb.coroutines.Contains(co) && Time.time + 0.0001f >= co.resumeAt && !Step(co)) {
                        mb.coroutines.Remove(co);
                    }
                }
            }
            CheckTriggers();
            foreach (KeyValuePair<float, Object> due in delayedDestroys.Where(d => Time.time + 0.0001f >= d.Key).ToList()) {
                delayedDestroys.Remove(due);
                destroyQueue.Add(due.Value);
            }
            ProcessDestroyQueue();
            keysDown.Clear();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        public static void SendToAll(string message, params object[] args) {
            foreach (MonoBehaviour mb in LiveBehaviours()) {
                if (Live(mb) && Find(mb.GetType(), message) != null) Call(mb, message, args);
            }
        }

        public static void Quit() {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // Clears every object, scene and saved value: the tests start each game from nothing.
        public static void Reset() {
            foreach (GameObject go in objects.ToList()) {
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            }
            objects.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            posted.Clear();
            touching.Clear();
            keysPressed.Clear();
            keysDown.Clear();
            Errors.Clear();
            pendingScene = null;
            CurrentScene = null;
            frameCount = 0;
            Time.time = 0;
            PlayerPrefs.DeleteAll();
            DarkTonic.MasterAudio.MasterAudio.Reset();
            Facebook.Unity.FB.Reset();
            Advertisements.Advertisement.Reset();
        }

        // MESSAGES //

        internal static void Register(GameObject go) {
            go.inScene = true;
            objects.Add(go);
        }

        internal static void Added(Component c) {
            if (!building && c.gameObject.inScene && c.gameObject.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c) {
            if (c.destroyed) return;
            c.Activate();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && Live(mb)) Call(mb, "OnEnable");
        }

        internal static List<Component> ActiveComponents(GameObject go) {
            if (!go.inScene || !go.activeInHierarchy) return new List<Component>();
            return go.GetComponentsInChildren<Component>().ToList();
        }

        internal static void ActiveChanged(GameObject go, List<Component> before) {
            if (!go.inScene || building) return;
            List<Component> after = ActiveComponents(go);
            foreach (Component c in before.Except(after)) {
                if (c is MonoBehaviour mb && mb.awoken) {
                    mb.coroutines.Clear();
                    if (mb.enabled) Call(mb, "OnDisable");
                }
            }
            foreach (Component c in after.Except(before)) {
                if (c is MonoBehaviour mb && mb.awoken) {
                    c.Activate();
                    if (mb.enabled) Call(mb, "OnEnable");
                } else {
                    Awaken(c);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b) {
            if (b is MonoBehaviour mb && mb.awoken && Live(mb)) Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        static bool Live(MonoBehaviour mb) {
            return !mb.destroyed && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> LiveBehaviours() {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList()) {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    if (c is MonoBehaviour mb && mb.awoken) live.Add(mb);
                }
            }
            return live;
        }

        static MethodInfo Find(Type type, string name) {
            Tuple<Type, string> key = Tuple.Create(type, name);
            if (!methods.TryGetValue(key, out MethodInfo method)) {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[key] = method;
            }
            return method;
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args) {
            MethodInfo method = Find(mb.GetType(), name);
            if (method == null) return null;
            try {
                return method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
            } catch (TargetInvocationException e) {
                Report(e.InnerException);
                return null;
            }
        }

        public static void Guard(Action action) {
            try { action(); } catch (Exception e) { Report(e); }
        }

        public static void Report(Exception e) {
            Errors.Add(e);
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
        }

        // COROUTINES //

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine) {
            Coroutine co = new Coroutine { routine = routine };
            if (Step(co)) mb.coroutines.Add(co);
            return co;
        }

        static bool Step(Coroutine co) {
            try {
                if (!co.routine.MoveNext()) return false;
            } catch (Exception e) {
                Report(e);
                return false;
            }
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            // Any yielded value other than WaitForSeconds, such as null, a yielded Coroutine or
            // WaitForEndOfFrame, only waits until the next frame in this stub, while Unity waits
            // for a yielded Coroutine to finish and for the frame's end on WaitForEndOfFrame.
            co.resumeAt = Time.time + (wait != null ? wait.seconds : 0.5f / FramesPerSecond);
            return true;
        }

        // DESTRUCTION //

        internal static GameObject GameObjectOf(Object obj) {
            return obj as GameObject ?? ((Component)obj).gameObject;
        }

        internal static void Destroy(Object obj, float t) {
            if (ReferenceEquals(obj, null)) return;
            if (t > 0) delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue() {
            while (destroyQueue.Count > 0) {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj.destroyed) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj) {
            if (obj is Component c && !(obj is Transform)) {
                Ending(c);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject go = GameObjectOf(obj);
            List<Component> all = go.GetComponentsInChildren<Component>(true).ToList();
            foreach (Component each in all) Ending(each);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (Component each in all) {
                each.destroyed = true;
                each.gameObject.destroyed = true;
                objects.Remove(each.gameObject);
            }
        }

        static void Ending(Component c) {
            if (!(c is MonoBehaviour mb) || !mb.awoken || mb.destroyed) return;
            if (mb.enabled && Live(mb)) Call(mb, "OnDisable");
            mb.coroutines.Clear();
            Call(mb, "OnDestroy");
        }

        // FINDING AND COPYING //

        internal static T FindObjectOfType<T>() where T : Object {
            foreach (GameObject go in objects) {
                if (go.destroyed || !go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        // Copies the object tree with its components, and points the copies' references that lead
        // inside the original tree (fields, arrays, lists, event listeners) at the copies.
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(GameObjectOf(original), null, map);
            foreach (Object made in map.Values.ToList()) {
                if (made is Component c && !(made is Transform)) RemapFields(c, map);
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!building && copy.activeInHierarchy) {
                foreach (Component c in copy.GetComponentsInChildren<Component>()) Awaken(c);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            Transform from = source.transform;
            Transform to = go.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
            map[from] = to;
            if (parent != null) {
                to.parentValue = parent;
                parent.children.Add(to);
            }
            foreach (Component c in source.components.Skip(1)) {
                Component made = (Component)c.Copy();
                made.gameObject = go;
                if (made is MonoBehaviour mb) {
                    mb.awoken = false;
                    mb.started = false;
                    mb.coroutines = new List<Coroutine>();
                }
                go.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in from.children.ToList()) CloneTree(child.gameObject, to, map);
            return go;
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map) {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = f.GetValue(c);
                    object remapped = Remap(value, map);
                    if (!ReferenceEquals(value, remapped)) f.SetValue(c, remapped);
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : value;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
                Array copies = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copies.SetValue(Remap(array.GetValue(i), map), i);
                return copies;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0])) {
                IList copies = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copies.Add(Remap(item, map));
                return copies;
            }
            if (value is Events.UnityEventBase unityEvent) return unityEvent.Copy(target => Remap(target, map));
            return value;
        }

        // TRIGGERS //

        static void CheckTriggers() {
            // Only the first Collider on each object counts, and contact means the transform
            // positions are within the two reach values added together. Only OnTriggerEnter is
            // sent. Unity uses the collider shapes, needs a Rigidbody on one side and also sends
            // OnTriggerStay and OnTriggerExit.
            List<Collider> colliders = objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .Select(go => go.GetComponent<Collider>()).Where(c => c != null).ToList();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    Tuple<Collider, Collider> pair = Tuple.Create(a, b);
                    if (Vector3.Distance(a.transform.position, b.transform.position) > a.reach + b.reach) {
                        touching.Remove(pair);
                    } else if (touching.Add(pair)) {
                        SendTo(a.gameObject, "OnTriggerEnter", b);
                        SendTo(b.gameObject, "OnTriggerEnter", a);
                    }
                }
            }
        }

        static void SendTo(GameObject go, string message, params object[] args) {
            foreach (Component c in go.components.ToList()) {
                if (c is MonoBehaviour mb && mb.awoken && Live(mb)) Call(mb, message, args);
            }
        }
    }
}
