// Stand-in for the Unity engine: Object, with Unity's null semantics, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, position, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, position, parent);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Active().SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
                Engine.ScheduleDestroy(obj, t);
        }

        static T Clone<T>(T original, Vector3? position, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, c.GetType(), map);
            if (parent != null)
                copy.transform.parent = parent;
            if (position.HasValue)
                copy.transform.position = position.Value;
            Engine.Activated(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.activeSelf);
            go.layer = source.layer;
            Transform s = source.transform, t = go.transform;
            t.localPosition = s.localPosition;
            t.localEulerAngles = s.localEulerAngles;
            t.localScale = s.localScale;
            t.forward = s.forward;
            if (parent != null)
                t.Attach(parent);
            map[source] = go;
            map[s] = t;
            foreach (Component c in source.components)
                if (!(c is Transform))
                    map[c] = go.Add((Component)Activator.CreateInstance(c.GetType()), false);
            foreach (Transform child in s)
                CopyTree(child.gameObject, t, map);
            return go;
        }

        // Serialized fields (public, not [NonSerialized]) are copied as Unity does: references into
        // the cloned hierarchy point at the clone, lists and [Serializable] classes are deep copied.
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly)
                    {
                        object v = CopyValue(f.GetValue(from), map, out bool keep);
                        if (keep)
                            f.SetValue(to, v);
                    }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, out bool keep)
        {
            keep = true;
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out Object m) ? m : o;
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list)
                {
                    object x = CopyValue(e, map, out bool k);
                    copy.Add(k ? x : e);
                }
                return copy;
            }
            keep = v.GetType().IsSerializable && !(v is IDictionary);
            if (!keep)
                return null;
            object c = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, c, v.GetType(), map);
            return c;
        }
    }

    public class Texture : Object
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
