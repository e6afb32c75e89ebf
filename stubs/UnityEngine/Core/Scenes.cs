// Stand-in for UnityEngine.SceneManagement, Resources, ScriptableObject and TextAsset (the engine is not on
// this machine). A scene is built by the host's sceneBuilder; Resources reads 002_Renvetra/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static string _active = "", _pending;

        /// <summary>The host's part: puts the named scene's root objects into the world.</summary>
        public static Action<string> sceneBuilder;

        public static Scene GetActiveScene() { return new Scene { name = _active }; }
        public static void LoadScene(string sceneName) { _pending = sceneName; }

        internal static void LoadPending()
        {
            if (_pending == null) return;
            string name = _pending;
            _pending = null;
            foreach (GameObject go in EngineLoop.LiveObjects())
                if (go.transform.parent == null && !go.kept && !go.isAsset) EngineLoop.DoDestroy(go);
            _active = name;
            using (EngineLoop.Defer())
            {
                var before = new HashSet<GameObject>(EngineLoop.LiveObjects());
                sceneBuilder?.Invoke(name);
                var share = EngineLoop.LiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
                // In Unity, a field that the scene file leaves empty stays null. Here each null
                // serialized GameObject or Component field of a new object gets the single live
                // MonoBehaviour of its type or, failing that, a new child object named after the
                // field.
                foreach (Component c in EngineLoop.LiveObjects().Where(g => !before.Contains(g)).SelectMany(g => g.components).ToList())
                    Filler.Fill(c, share, 0);
            }
        }

        internal static void Reset() { _active = ""; _pending = null; }
    }
}

namespace UnityEngine
{
    /// <summary>Fills a component's serialized GameObject/Component fields that are still null, as a scene file would.</summary>
    internal static class Filler
    {
        internal static IEnumerable<System.Reflection.FieldInfo> SerializedFields(Type type)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            // Readonly instance fields are included here, though Unity never serializes them.
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                    if ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
        }

        internal static void Fill(Component c, List<MonoBehaviour> share, int depth)
        {
            foreach (var f in SerializedFields(c.GetType()).ToList())
            {
                Type ft = f.FieldType;
                if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                if (f.IsDefined(typeof(HideInInspector), true) || (Object)f.GetValue(c)) continue;
                if (share != null && typeof(MonoBehaviour).IsAssignableFrom(ft))
                {
                    var found = share.Where(m => !m.destroyed && ft.IsInstanceOfType(m)).ToList();
                    if (found.Count == 1) { f.SetValue(c, found[0]); continue; }
                }
                if (depth >= 6 || ft.IsAbstract) continue;
                var child = new GameObject(f.Name);
                child.transform.SetParent(c.transform, false);
                if (ft == typeof(GameObject)) { f.SetValue(c, child); continue; }
                Component nc = ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
                f.SetValue(c, nc);
                Fill(nc, share, depth + 1);
            }
        }
    }

    /// <summary>Instantiate: clones a hierarchy; references that pointed inside the original point inside the clone.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Component c, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            CloneRoot(c.gameObject, parent, map);
            return map[c];
        }

        internal static GameObject Clone(GameObject go, Transform parent) { return CloneRoot(go, parent, new Dictionary<Object, Object>()); }

        private static GameObject CloneRoot(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject root;
            using (EngineLoop.Defer())
            {
                root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                        foreach (var f in Filler.SerializedFields(from.GetType()))
                            f.SetValue(pair.Value, Remap(f.GetValue(from), map, 0));
                if (parent != null) root.transform.SetParent(parent, false);
            }
            return root;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.SetActiveRaw(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.eulerAngles = src.transform.eulerAngles;
            foreach (Component c in src.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).SetEnabledRaw(b.enabled);
                go.Attach(nc);
                map[c] = nc;
                EngineLoop.ComponentAdded(nc);
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        private static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map, depth), i);
                    return arr;
                case System.Collections.IList list when value.GetType().IsGenericType:
                    var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Remap(item, map, depth));
                    return copy;
            }
            Type t = value.GetType();
            // Beyond four nested levels, and for classes not marked Serializable, the clone shares
            // the original instance; Unity copies serializable data to a depth of ten and leaves
            // unserializable classes out of the copy.
            if (t.IsValueType || !t.IsSerializable || depth > 4 || t.GetConstructor(Type.EmptyTypes) == null) return value;
            object clone = Activator.CreateInstance(t);
            foreach (var f in Filler.SerializedFields(t)) f.SetValue(clone, Remap(f.GetValue(value), map, depth + 1));
            return clone;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
        public byte[] bytes { get { return _bytes; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static string _root;

        /// <summary>The folder Resources reads: UNITY_RESOURCES_PATH, else 002_Renvetra/Resources above the program.</summary>
        private static string Root
        {
            get
            {
                if (_root != null) return _root;
                _root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                foreach (string start in new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory })
                    for (var dir = new DirectoryInfo(start); _root == null && dir != null; dir = dir.Parent)
                        if (Directory.Exists(Path.Combine(dir.FullName, "002_Renvetra", "Resources")))
                            _root = Path.Combine(dir.FullName, "002_Renvetra", "Resources");
                return _root ?? "";
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (_cache.TryGetValue(key, out Object cached) && cached) return cached;
            string file = Path.Combine(Root, path);
            Object result = null;
            // The .asset file is read as JSON through JsonUtility.
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && File.Exists(file + ".asset"))
            {
                var so = ScriptableObject.CreateInstance(systemTypeInstance);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".asset"), so);
                result = so;
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
                result = LoadPrefab(path, File.ReadAllLines(file + ".prefab"));
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string dir = Path.GetDirectoryName(file);
                // The first file with this name and any extension becomes the TextAsset, whereas
                // Unity imports only certain text and binary extensions as TextAssets.
                string found = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault() : null;
                if (found != null) result = new TextAsset(File.ReadAllBytes(found)) { name = Path.GetFileName(path) };
            }
            if (result != null) _cache[key] = result;
            return result;
        }

        /// <summary>
        /// The prefab file is a plain list of component type names, not Unity's YAML, and each null
        /// reference field on those components is then filled by Filler.
        /// </summary>
        private static GameObject LoadPrefab(string path, string[] lines)
        {
            var go = new GameObject(Path.GetFileName(path)) { isAsset = true };
            var lineTypes = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(line =>
            {
                string name = line.Substring(line.IndexOf(':') + 1).Trim();
                Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
                if (t == null) throw new TypeLoadException("Resources/" + path + ".prefab names an unknown component " + line);
                return new { line, t };
            }).ToList();
            foreach (var lt in lineTypes.Where(x => !x.line.Contains(':'))) go.AddComponent(lt.t);
            foreach (Component c in go.components.ToList()) Filler.Fill(c, null, 0);
            // "Field.Path: TypeName": the GameObject field at that path becomes an inactive object carrying that component.
            foreach (var lt in lineTypes.Where(x => x.line.Contains(':')))
            {
                string[] names = lt.line.Substring(0, lt.line.IndexOf(':')).Trim().Split('.');
                object owner = go.components.First(c => c.GetType().GetField(names[0]) != null);
                foreach (string n in names) owner = owner.GetType().GetField(n).GetValue(owner);
                var target = (GameObject)owner;
                target.SetActiveRaw(false);
                Filler.Fill(target.AddComponent(lt.t), null, 0);
            }
            return go;
        }

        /// <summary>
        /// Nothing is unloaded, the cache keeps every loaded object, and the operation is done at
        /// once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Reset() { _cache.Clear(); _root = null; }
    }
}
