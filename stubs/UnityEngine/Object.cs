// Stand-in for the game engine's Object (UnityEngine): identity, fake-null, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Destroys at the end of the frame, or t seconds of game time from now.
        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj != null)
            {
                EngineHost.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : -1f));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
            else if (go != null)
            {
                go.keep = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Copy(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Copy(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Copy(original, parent, true, position, rotation);
        }

        // Copies the whole hierarchy of the original: new components whose serialized fields are
        // copied, with references inside the copy pointing at the copy. The copy wakes as a whole.
        private static T Copy<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            EngineHost.holding++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                Transform tr = copy.transform;
                tr.SetParent(parent, false);
                if (placed)
                {
                    tr.position = position;
                    tr.rotation = rotation;
                }
            }
            finally
            {
                EngineHost.holding--;
            }
            List<Component> parts = new List<Component>();
            foreach (Object o in map.Values)
            {
                if (o is Component c)
                {
                    parts.Add(c);
                }
            }
            EngineHost.Awaken(parts);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                Component added = c is Transform ? copy.AddComponent(c.GetType()) : copy.AddBare(c.GetType());
                map[c] = added;
                if (c is Transform t)
                {
                    Transform ct = (Transform)added;
                    ct.localPosition = t.localPosition;
                    ct.localRotation = t.localRotation;
                    ct.localScale = t.localScale;
                    if (t is RectTransform rt)
                    {
                        ((RectTransform)ct).sizeDelta = rt.sizeDelta;
                    }
                }
            }
            foreach (Transform child in source.transform.children)
            {
                if (!child.destroyed)
                {
                    CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
                }
            }
            return copy;
        }

        // Game scripts copy their serialized fields; engine components copy all their fields but
        // the links that tie them to their object.
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        object value = CopyValue(f.GetValue(from), map, engine);
                        if (value != Skip)
                        {
                            f.SetValue(to, value);
                        }
                    }
                }
            }
        }

        private static readonly object Skip = new object();

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
        {
            // A null stays null here, unlike Unity's cloning, which gives a null field of a
            // Serializable class a new instance in the copy.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            // Values from UnityEngine.Events are replaced by a new empty instance, so the copy
            // keeps none of the original's listeners, unlike Unity's Instantiate, which carries
            // persistent listeners over.
            if (type.Namespace == "UnityEngine.Events")
            {
                return Activator.CreateInstance(type);
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = CopyValue(array.GetValue(i), map, engine);
                    if (item == Skip)
                    {
                        return Skip;
                    }
                    copy.SetValue(item, i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    object itemCopy = CopyValue(item, map, engine);
                    if (itemCopy == Skip)
                    {
                        return Skip;
                    }
                    copy.Add(itemCopy);
                }
                return copy;
            }
            if (engine && value is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict)
                {
                    copy[e.Key] = CopyValue(e.Value, map, engine);
                }
                return copy;
            }
            if (type.Assembly == typeof(object).Assembly)
            {
                return engine ? value : Skip;
            }
            if (engine || type.IsDefined(typeof(SerializableAttribute), false))
            {
                // The copy keeps the runtime type of the value. Unity's serializer would store a
                // derived object as the field's declared type unless the field is marked
                // SerializeReference.
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return Skip;
        }
    }
}
