// Stands in for Unity's Resources, TextAsset and ScriptableObject. Assets are read from
// Application.dataPath + "/Resources": a TextAsset from a file of that path with any extension, a
// ScriptableObject from <path>.json (LitJson). Art, sounds and prefabs that are not there are
// blank placeholders (see Placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object asset) && asset != null) return asset;
            asset = Read(path, type);
            if (asset != null) asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        private static Object Read(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            string found = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault()
                : null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return File.Exists(file + ".json") ? (Object)JsonMapper.ToObject(File.ReadAllText(file + ".json"), type) : null;
            if (type == typeof(TextAsset) || (type == typeof(Object) && found != null))
                return found == null ? null : new TextAsset(File.ReadAllBytes(found));
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1);
            if (type == typeof(GameObject) || type == typeof(Object)) return Placeholder.Prefab(Path.GetFileName(path));
            return (Object)Activator.CreateInstance(type, true);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(byte[] data) { this.data = data; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return data; } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
    }

    /// <summary>Blank placeholders for prefab content that is not here: a prefab is a GameObject
    /// named after its path's last segment, carrying the component of that name if the scripts
    /// have one; null serialized Component or GameObject fields are filled as the prefab would have
    /// wired them (see Fill); a missing component or child asked of a placeholder is made blank.</summary>
    public static class Placeholder
    {
        private const int MaxDepth = 6;
        private static int depth;

        internal static GameObject Prefab(string name)
        {
            using (EngineLoop.AssetScope())
            {
                var go = new GameObject(name) { placeholder = true };
                Type type = ScriptType(name);
                if (type != null) go.AddComponent(type);
                return go;
            }
        }

        /// <summary>Makes a scene root that carries the given components, as a scene file would.</summary>
        public static GameObject Root(string name, params Type[] components)
        {
            var go = new GameObject(name) { placeholder = true };
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>The scripts' MonoBehaviour class of that name (its first letter either case).</summary>
        private static Type ScriptType(string name)
        {
            if (name.Length == 0) return null;
            string className = char.ToUpperInvariant(name[0]) + name.Substring(1);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false) ?? a.GetType(className, false);
                if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) return t;
            }
            return null;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        /// <summary>A blank child; <paramref name="inner"/> is the views' content below it, which
        /// the Fill of its script takes.</summary>
        internal static GameObject Child(Transform parent, string name, Type component, JsonData inner = null)
        {
            GameObject child;
            using (parent.gameObject.isAsset ? EngineLoop.AssetScope() : null)
                child = new GameObject(name) { placeholder = true };
            child.transform.SetParentRaw(parent);
            EngineLoop.roots.Remove(child);
            if (component == typeof(GameObject)) component = ScriptType(name);
            handedDown = inner;
            if (component != null) child.AddComponent(component);
            handedDown = null;
            return child;
        }

        /// <summary>The views' content (Resources/Views.json): per script class, what its prefab
        /// holds beyond a blank object, by field path ("listView/listView/template"). A value is
        /// the field's serialized value (an enum by its member), null a field the prefab leaves
        /// unset, {"prefab": NAME} a prefab of that name that it points at, {"name": NAME} a part
        /// named so, {"count": N} a list of N blank parts.</summary>
        private static JsonData views;
        private static string viewsFile;
        private static JsonData handedDown;

        private static Dictionary<string, JsonData> Content(Type type, JsonData below)
        {
            string file = Path.Combine(Application.dataPath ?? "", "Resources", "Views.json");
            if (file != viewsFile)
            {
                viewsFile = file;
                views = File.Exists(file) ? JsonMapper.ToObject(File.ReadAllText(file)) : null;
            }
            var content = new Dictionary<string, JsonData>();
            var found = new List<JsonData> { below };
            for (Type t = type; t != null; t = t.BaseType)
                if (views != null && views.ContainsKey(t.Name)) found.Add(views[t.Name]);
            foreach (JsonData entries in found.Where(e => e != null))
                foreach (string key in entries.Keys) content[key] = entries[key];
            return content;
        }

        /// <summary>The content below a field, its paths relative to that field's part.</summary>
        private static JsonData Inner(Dictionary<string, JsonData> content, string field)
        {
            JsonData inner = null;
            foreach (KeyValuePair<string, JsonData> e in content.Where(e => e.Key.StartsWith(field + "/")))
            {
                if (inner == null) { inner = new JsonData(); inner.SetJsonType(JsonType.Object); }
                inner[e.Key.Substring(field.Length + 1)] = e.Value;
            }
            return inner;
        }

        private static void Describe(Component c, FieldInfo f, JsonData d)
        {
            Type ft = f.FieldType;
            if (d == null) f.SetValue(c, null);
            else if (!d.IsObject) f.SetValue(c, Value(d, ft));
            else if (d.ContainsKey("prefab")) f.SetValue(c, Part(Prefab((string)d["prefab"]), ft));
            else if (d.ContainsKey("name")) f.SetValue(c, Part(Child(c.transform, (string)d["name"], Carried(c.GetType(), ft)), ft));
            else
            {
                Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                SetParts(c, f, Enumerable.Range(0, (int)d["count"]).Select(i => Part(Child(c.transform, f.Name + i, et), et)).ToList());
            }
        }

        /// <summary>Sets a list or array field to hold the given parts.</summary>
        private static void SetParts(Component c, FieldInfo f, List<object> parts)
        {
            Type ft = f.FieldType;
            if (ft.IsArray)
            {
                Array array = Array.CreateInstance(ft.GetElementType(), parts.Count);
                for (int i = 0; i < parts.Count; i++) array.SetValue(parts[i], i);
                f.SetValue(c, array);
            }
            else
            {
                var list = (System.Collections.IList)Activator.CreateInstance(ft);
                foreach (object part in parts) list.Add(part);
                f.SetValue(c, list);
            }
        }

        private static object Value(JsonData d, Type t)
        {
            if (t.IsArray)
            {
                Array array = Array.CreateInstance(t.GetElementType(), d.Count);
                for (int i = 0; i < d.Count; i++) array.SetValue(Value(d[i], t.GetElementType()), i);
                return array;
            }
            return t.IsEnum ? Enum.Parse(t, (string)d) : Convert.ChangeType(d.ToString(), t);
        }

        /// <summary>Fills a component's null serialized fields as a prefab would have wired them: a
        /// field of a script type that a parent object carries points at that parent's component (or
        /// at the one a parent's own field of that type holds: a sibling panel); a screen (a BaseView opened through a context: a prefab of its own) is never part of another prefab, so such a field
        /// without that parent stays null; any other Component or GameObject field (or a list or
        /// array of one) gets a blank child named after the field, carrying the script of that name
        /// if there is one; an array the script sized itself gets a blank child per empty slot.</summary>
        internal static void Fill(Component c)
        {
            JsonData below = handedDown;
            handedDown = null;
            Type type = c.GetType();
            Dictionary<string, JsonData> content = Content(type, below);
            bool engine = type.Assembly == typeof(Component).Assembly;
            if ((engine && content.Count == 0) || depth >= MaxDepth) return;
            depth++;
            try
            {
                for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector))) continue;
                        if (content.TryGetValue(f.Name, out JsonData described)) { Describe(c, f, described); continue; }
                        if (engine) continue;
                        Type ft = f.FieldType;
                        if (f.GetValue(c) is Array sized && Blank(ft.GetElementType()))
                        {
                            for (int i = 0; i < sized.Length; i++)
                                if (sized.GetValue(i) == null) sized.SetValue(Part(Child(c.transform, f.Name + i, ft.GetElementType()), ft.GetElementType()), i);
                            continue;
                        }
                        if (f.GetValue(c) != null) continue;
                        Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                        if (Blank(ft))
                        {
                            object part = Linked(c, ft, out bool linked);
                            if (linked) f.SetValue(c, part);
                            else if (!IsScreen(ft)) f.SetValue(c, Part(Child(c.transform, f.Name, Carried(type, ft), Inner(content, f.Name)), ft));
                        }
                        else if (et != null && Blank(et))
                            SetParts(c, f, new List<object> { Part(Child(c.transform, f.Name, et), et) });
                    }
                }
            }
            finally { depth--; }
        }

        /// <summary>The script a blank part carries: the field's type, or for a script class that
        /// others derive from, its one subclass that no other field of the component is typed as
        /// (a screen with a model part and "the other" part holds that other one).</summary>
        private static Type Carried(Type owner, Type t)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(t) || t.Assembly == typeof(Component).Assembly) return t;
            var taken = owner.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.FieldType).ToList();
            Type[] others = t.Assembly.GetTypes().Where(s => s.IsSubclassOf(t) && !s.IsAbstract && !taken.Contains(s)).ToArray();
            return others.Length == 1 ? others[0] : t;
        }

        /// <summary>The component that a field of a script type points at: the parent's, or else the
        /// one a parent's own field of that type holds (a panel wired to its sibling panel), made
        /// there first if that field is still empty.</summary>
        private static object Linked(Component c, Type t, out bool linked)
        {
            linked = false;
            if (!typeof(MonoBehaviour).IsAssignableFrom(t) || t.Assembly == typeof(Component).Assembly) return null;
            for (Transform p = c.transform; p != null; p = p.parent)
                foreach (Component other in p.gameObject.components)
                    if (other != c && t.IsInstanceOfType(other)) { linked = true; return other; }
            if (IsScreen(t)) return null;
            for (Transform p = c.transform.parent; p != null; p = p.parent)
                foreach (Component other in p.gameObject.components)
                    foreach (FieldInfo f in other.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (f.FieldType != t || !IsSerialized(f)) continue;
                        if (f.GetValue(other) == null) f.SetValue(other, Part(Child(other.transform, f.Name, Carried(other.GetType(), t)), t));
                        linked = true;
                        return f.GetValue(other);
                    }
            return null;
        }

        /// <summary>A BaseView that it or a subclass opens through a context of its own; a BaseView
        /// without one (a tab of a screen) is a part of its screen's prefab.</summary>
        private static bool IsScreen(Type t)
        {
            return Is(t, "BaseView") && t.Assembly.GetTypes().Any(n => n.DeclaringType != null && t.IsAssignableFrom(n.DeclaringType) && Is(n, "BaseContext"));
        }

        private static bool Is(Type t, string baseName)
        {
            for (; t != null; t = t.BaseType) if (t.Name == baseName) return true;
            return false;
        }

        private static bool Blank(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        private static object Part(GameObject child, Type t)
        {
            return t == typeof(GameObject) ? (object)child : child.GetComponent(t);
        }
    }
}
