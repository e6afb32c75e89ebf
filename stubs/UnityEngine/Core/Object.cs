// Stand-in for UnityEngine.Object (the engine is not on this machine): identity, the destroyed-equals-null
// rule, Destroy at the end of the frame, DontDestroyOnLoad, Instantiate and FindObjectOfType.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private int _id = ++_nextId;
        private string _name = "";
        internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value; }

        public int GetInstanceID() { return _id; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here the root of any object's hierarchy is kept; Unity accepts only root GameObjects
            // and warns when given a child.
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static Object Instantiate(Object original) { return Instantiate(original, null); }
        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go, parent);
            if (original is Component c) return Cloner.Clone(c, parent);
            // Other objects, such as a ScriptableObject, get a shallow member copy that shares
            // reference-type fields with the original, while Unity copies their serialized data.
            Object copy = (Object)original.MemberwiseClone();
            copy._id = ++_nextId;
            copy.SetName(original.name + "(Clone)");
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            return EngineLoop.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
        }
    }
}
