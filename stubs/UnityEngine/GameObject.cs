// Stands in for UnityEngine.GameObject: a named object in the scene holding a Transform and components.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private Transform ownTransform;
        private bool active = true;
        internal bool isPrefab;
        internal bool dontDestroyOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(System.Type componentType)
        {
            Component c = (Component)System.Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed) return (T)(object)c;
            }
            return default(T);
        }

        internal T GetComponentInChildren<T>()
        {
            foreach (GameObject go in Hierarchy(false))
            {
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Hierarchy(includeInactive))
            {
                foreach (Component c in go.components)
                {
                    if (c is T && !c.destroyed) found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        // This object and its descendants, depth first; inactive branches only when asked.
        internal List<GameObject> Hierarchy(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            if (includeInactive || activeInHierarchy) Collect(this, list, includeInactive);
            return list;
        }

        private static void Collect(GameObject go, List<GameObject> list, bool includeInactive)
        {
            list.Add(go);
            foreach (Transform child in go.ownTransform.children)
            {
                if (includeInactive || child.gameObject.active) Collect(child.gameObject, list, includeInactive);
            }
        }

        /// <summary>
        /// Names are compared whole here, so a name containing '/' matches only an object with that
        /// literal name; Unity's GameObject.Find reads such a name as a path through the hierarchy.
        /// </summary>
        internal static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, 1);
                if (m != null && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                {
                    Engine.Invoke(c, m, new object[] { value });
                    continue;
                }
                m = Engine.FindMethod(c.GetType(), methodName, 0);
                // If no component has a matching method, nothing happens here, whereas Unity's
                // SendMessage requires a receiver by default and logs an error when none is found.
                if (m != null) Engine.Invoke(c, m, null);
            }
        }
    }
}
