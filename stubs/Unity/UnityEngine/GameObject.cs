// Stands in for Unity's GameObject: a node of the scene graph holding components, with
// activation, tags, lookups and SendMessage. No rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        /// <summary>Part of a blank placeholder prefab: missing parts are made on demand.</summary>
        internal bool placeholder;
        /// <summary>An asset (a loaded prefab): never in the scene, its components never run.</summary>
        internal bool isAsset;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new Transform();
            Attach(t);
            if (!EngineLoop.MakingAsset) AttachAsRoot();
            else isAsset = true;
            foreach (Type c in components) AddComponent(c);
        }

        public Transform transform { get { return components.Count > 0 ? (Transform)components[0] : null; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is accepted here; Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) RunAwakeAndEnable();
            else if (was && !now) RunDisable();
        }

        internal void AttachAsRoot()
        {
            if (!isAsset && !EngineLoop.roots.Contains(this)) EngineLoop.roots.Add(this);
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.TakeOver(transform);
                rect.gameObject = this;
                components[0] = rect;
                return rect;
            }
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (placeholder) Placeholder.Fill(c);
            if (activeInHierarchy) c.RunAwakeAndEnable();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder a missing concrete component is added and returned, with Awake and
            // OnEnable run if the object is active; Unity's GetComponent just returns null.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                // Inactive parents are searched too; Unity's GetComponentInParent skips inactive
                // objects unless told to include them.
                T c = t.gameObject.GetComponents<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                EngineLoop.Call(c, m, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) return m;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineLoop.roots.ToArray())
            {
                GameObject found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.transform.Matches(name)) return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that no object carries gives an empty array here, and FindGameObjectWithTag gives
        /// null, even if the tag is undefined; Unity throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject root in EngineLoop.roots.ToArray())
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                    if (t.gameObject.tag == tag) found.Add(t.gameObject);
            return found.ToArray();
        }

        internal GameObject CloneTree(Dictionary<object, object> map)
        {
            GameObject copy;
            using (EngineLoop.AssetScope()) copy = new GameObject(name);
            copy.isAsset = false;
            copy.active = active;
            copy.tag = tag;
            copy.layer = layer;
            copy.placeholder = placeholder;
            map[this] = copy;
            if (transform is RectTransform) copy.AddComponent<RectTransform>();
            map[transform] = copy.transform;
            foreach (Component c in components.Skip(1))
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.CloneTree(map);
                childCopy.transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        internal void RunAwakeAndEnable()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) c.RunAwakeAndEnable();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.RunAwakeAndEnable();
        }

        internal void RunDisable()
        {
            foreach (Component c in components.ToArray()) c.RunDisable();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.RunDisable();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) RunDisable();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.Skip(1).ToArray()) c.DestroyNow();
            if (transform.parent != null) transform.parent.children.Remove(transform);
            EngineLoop.roots.Remove(this);
            transform.destroyed = true;
            destroyed = true;
        }
    }
}
