// Stand-in for the game engine's GameObject (UnityEngine): a named object holding components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool asset;
        internal bool keep;
        private Transform tr;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            this.components.Add(tr);
            EngineHost.objects.Add(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return tr; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which rejects a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored here, unlike Unity, which only accepts layers in the range 0 to 31 and
        /// reports an error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        // An asset (a prefab) and everything under it is never active in the hierarchy.
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag)
                {
                    return false;
                }
                return tr.parentTr == null ? !asset : tr.parentTr.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds what RequireComponent names first; an active object wakes the new part at once.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in require.Types)
                {
                    if (needed != type && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = AddBare(type);
            EngineHost.Awaken(new[] { c });
            return c;
        }

        internal Component AddBare(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == tr.GetType() ? tr : ReplaceTransform(type);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour b)
            {
                EngineHost.behaviours.Add(b);
            }
            return c;
        }

        // A RectTransform takes the place of the plain Transform, with its parent and children.
        private Transform ReplaceTransform(Type type)
        {
            Transform old = tr;
            tr = (Transform)Activator.CreateInstance(type, true);
            tr.go = this;
            tr.localPosition = old.localPosition;
            tr.localRotation = old.localRotation;
            tr.localScale = old.localScale;
            tr.parentTr = old.parentTr;
            tr.children = old.children;
            foreach (Transform child in tr.children)
            {
                child.parentTr = tr;
            }
            if (old.parentTr != null)
            {
                old.parentTr.children[old.parentTr.children.IndexOf(old)] = tr;
            }
            components[components.IndexOf(old)] = tr;
            old.destroyed = true;
            return tr;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    results.Add(t);
                }
            }
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> results = new List<T>();
            CollectInChildren(results, includeInactive);
            return results.ToArray();
        }

        private void CollectInChildren<T>(List<T> results, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    results.Add(t);
                }
            }
            foreach (Transform child in tr.children)
            {
                child.gameObject.CollectInChildren(results, includeInactive);
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineHost.Send(this, methodName, false, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineHost.Send(this, methodName, true, value, options);
        }

        // Finds an active object by name, or by an "a/b" path below an active object named a.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.tr.parentTr != null))
                {
                    continue;
                }
                Transform found = parts.Length == 1 ? go.tr : go.tr.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that no active object carries, defined or not, gives null in this stub, unlike
        /// Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
