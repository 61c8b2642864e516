// Stands in for the Unity player loop: the host (or a test) registers scenes, loads them and steps frames.
// Not a Unity API; only the host and the tests call the public members.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<string> Events = new List<string>();

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        private static readonly Dictionary<(System.Type, string, int), MethodInfo> methods = new Dictionary<(System.Type, string, int), MethodInfo>();
        private static bool building;
        private static string pendingLoad;
        internal static string activeScene = "";
        // Scaled game time in seconds (Time.fixedTime).
        internal static double time;

        private static int FrameCount { get; set; }

        public static IEnumerable<GameObject> SceneObjects
        {
            get { return scene.ToArray(); }
        }

        public static void Record(string kind, string text)
        {
            Events.Add(kind + ": " + text);
        }

        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray())
            {
                DestroyNow(go);
            }
            scene.Clear();
            scenes.Clear();
            pendingAwake.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            operations.Clear();
            building = false;
            pendingLoad = null;
            activeScene = "";
            time = 0;
            FrameCount = 0;
            Events.Clear();
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Input.Clear();
            Input.mousePosition = Vector3.zero;
            Input.touchCount = 0;
            PlayerPrefs.Load(null);
            Random.InitState(0);
        }

        public static void RegisterScene(string name, System.Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (!KeptOnLoad(go)) DestroyNow(go);
            }
            activeScene = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            MonoBehaviour[] awake = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (MonoBehaviour b in awake)
            {
                if (!b.awoken && !b.destroyed && !b.gameObject.isPrefab && b.gameObject.activeInHierarchy) Awake(b);
            }
        }

        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in go.Hierarchy(true))
            {
                g.isPrefab = true;
                scene.Remove(g);
                pendingAwake.RemoveAll(b => b.gameObject == g);
            }
            return go;
        }

        public static void Step()
        {
            FrameCount++;
            // Every frame advances a fixed 1/30 s times Time.timeScale, where Unity measures real
            // frame time; with timeScale 0, frames still run but game time stands still.
            Time.deltaTime = 1f / 30f * Time.timeScale;
            time += Time.deltaTime;
            // An async load reaches 0.9 on the first Step after its request, however long Unity
            // would take; the activation check further down then finishes it in that same Step if
            // allowSceneActivation is set, at most one operation per Step.
            foreach (AsyncOperation op in operations)
            {
                if (op.frame < FrameCount && op.progress < 0.9f) op.progress = 0.9f;
            }

            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Live(b)) Call(b, "Update");
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done) Advance(co, false);
            }
            coroutines.RemoveAll(co => co.done);

            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in doomed)
            {
                DestroyNow(o);
            }

            foreach (AsyncOperation op in operations)
            {
                if (op.allowSceneActivation && op.progress >= 0.9f)
                {
                    op.progress = 1f;
                    op.isDone = true;
                    pendingLoad = op.sceneName;
                    break;
                }
            }
            operations.RemoveAll(op => op.isDone);
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                operations.Clear();
                LoadScene(name);
            }
            Input.Clear();
        }

        // ---- scene objects ----

        internal static void Register(GameObject go)
        {
            scene.Add(go);
        }

        private static bool KeptOnLoad(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.dontDestroyOnLoad) return true;
            }
            return false;
        }

        internal static IEnumerable<Object> FindAll(System.Type type)
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in scene)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b) list.Add(b);
                }
            }
            return list;
        }

        private static bool Live(MonoBehaviour b)
        {
            return b.awoken && b.enabled && !b.destroyed && !b.gameObject.destroyed && !b.gameObject.isPrefab && b.gameObject.activeInHierarchy;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || c.gameObject.isPrefab || !c.gameObject.activeInHierarchy) return;
            AwakeOrDefer(b);
        }

        // Called when go's own active flag or its parent changed; was = its activeInHierarchy before.
        internal static void ActiveChanged(GameObject go, bool was)
        {
            // Deactivation only stops coroutines, and activation only wakes behaviours that were
            // never woken; unlike Unity, no OnEnable or OnDisable is sent.
            bool now = go.activeInHierarchy;
            if (was == now || go.isPrefab) return;
            if (!now)
            {
                foreach (GameObject g in go.Hierarchy(true))
                {
                    foreach (Component c in g.components)
                    {
                        if (c is MonoBehaviour b) StopCoroutines(b);
                    }
                }
                return;
            }
            foreach (GameObject g in go.Hierarchy(false))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b && !b.awoken) AwakeOrDefer(b);
                }
            }
        }

        // Awake at once, or, during a scene build, once the builder has wired the fields (LoadScene
        // wakes each pending behaviour once).
        private static void AwakeOrDefer(MonoBehaviour b)
        {
            if (building) pendingAwake.Add(b);
            else Awake(b);
        }

        private static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void QueueDestroy(Object o)
        {
            if ((object)o != null && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        /// <summary>
        /// Marks objects destroyed, detaches them and stops their coroutines without sending
        /// OnDisable or OnDestroy, which Unity would send.
        /// </summary>
        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (GameObject g in go.Hierarchy(true))
                {
                    g.destroyed = true;
                    scene.Remove(g);
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour b) StopCoroutines(b);
                    }
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                if (comp is Transform) return;
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                if (comp is MonoBehaviour mb) StopCoroutines(mb);
                return;
            }
            o.destroyed = true;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(System.Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        private static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            if (m == null) return;
            object result = Invoke(b, m, null);
            if (result is IEnumerator routine) StartCoroutine(b, routine);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Fault(e.InnerException ?? e);
                return null;
            }
        }

        private static void Fault(System.Exception e)
        {
            Record("log", "exception " + e);
            System.Console.Error.WriteLine(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.isPrefab)
            {
                Record("log", "Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            coroutines.Add(co);
            Advance(co, true);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner) co.done = true;
            }
        }

        private static void Advance(Coroutine co, bool first)
        {
            if (!first)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
                if (FrameCount < co.resumeFrame) return;
                if (time < co.resumeTime - 1e-6) return;
            }
            co.resumeFrame = 0;
            co.resumeTime = 0;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (System.Exception e)
            {
                co.done = true;
                Fault(e);
                return;
            }
            if (co.done) return;
            object y = co.routine.Current;
            if (y is WaitForSeconds wait)
            {
                co.resumeTime = time + wait.seconds;
                co.resumeFrame = FrameCount + 1;
            }
            else
            {
                // Any other yielded value resumes on the next frame, including a nested
                // IEnumerator, a Coroutine or WaitForEndOfFrame; Unity would wait for those to
                // finish or for the frame to end.
                co.resumeFrame = FrameCount + 1;
            }
        }

        // ---- scene management ----

        internal static void RequestLoad(string name)
        {
            pendingLoad = name;
        }

        internal static AsyncOperation RequestLoadAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            op.sceneName = name;
            op.frame = FrameCount;
            operations.Add(op);
            return op;
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return (T)original.ShallowCopy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> sources = source.Hierarchy(true);
            List<GameObject> copies = new List<GameObject>();
            foreach (GameObject go in sources)
            {
                GameObject copy = (GameObject)go.ShallowCopy();
                map[go] = copy;
                copies.Add(copy);
                foreach (Component c in go.components)
                {
                    map[c] = c.ShallowCopy();
                }
            }
            foreach (Object copy in new List<Object>(map.Values))
            {
                Repoint(copy, map, 0);
                copy.destroyed = false;
                if (copy is GameObject g)
                {
                    g.isPrefab = false;
                    g.dontDestroyOnLoad = false;
                }
                if (copy is MonoBehaviour b)
                {
                    b.awoken = false;
                    b.started = false;
                }
            }
            GameObject root = (GameObject)map[source];
            root.transform.parentTransform = null;
            root.name = source.name + "(Clone)";
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            else
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            foreach (GameObject copy in copies)
            {
                Register(copy);
            }
            foreach (GameObject copy in copies)
            {
                if (!copy.activeInHierarchy) continue;
                foreach (Component c in copy.components.ToArray())
                {
                    if (c is MonoBehaviour b && !b.awoken) AwakeOrDefer(b);
                }
            }
            return (T)map[original];
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Points the fields of a copied object at the copies inside the cloned hierarchy and gives it its
        // own collections, as Unity's serialized copy does.
        private static void Repoint(object target, Dictionary<Object, Object> map, int depth)
        {
            for (System.Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
                    object value = f.GetValue(target);
                    object copied = CopyValue(value, map, depth);
                    if (!ReferenceEquals(value, copied)) f.SetValue(target, copied);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (depth > 7) return value;
            if (value is Events.UnityEvent ev) return ev.CloneFor(map);
            if (value is System.Array valueArray && valueArray.Rank != 1) return valueArray.Clone();
            if (value is System.Array array)
            {
                System.Array copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            System.Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)System.Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            // Only a [Serializable] class with no namespace gets its own copy, where Unity copies
            // serializable classes in any namespace; any other class instance stays shared between
            // the original and the clone.
            if (type.IsDefined(typeof(System.SerializableAttribute), false) && type.Namespace == null)
            {
                object copy = memberwiseClone.Invoke(value, null);
                Repoint(copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
