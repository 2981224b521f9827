// Stand-in for the game engine's player loop (UnityEngine): the host's handle to load scenes and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static int holding;

        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static int pendingScene = -1;
        private static string dataFolder;

        public static string DataFolder
        {
            get
            {
                if (dataFolder == null)
                {
                    dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "data");
                }
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set { dataFolder = value; }
        }

        public static TextWriter Out { get; set; } = Console.Out;

        public static bool QuitRequested { get; internal set; }

        public static int FrameCount { get; private set; }

        public static string CurrentSceneName { get; private set; }

        public static int CurrentSceneIndex { get; private set; } = -1;

        public static void Print(string line)
        {
            Out.WriteLine(line);
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static void LoadScene(int buildIndex)
        {
            pendingScene = -1;
            if (!scenes.TryGetValue(buildIndex, out KeyValuePair<string, Action> scene))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.asset && !go.keep && go.transform.parentTr == null)
                {
                    DestroyNow(go);
                }
            }
            Compact();
            CurrentSceneIndex = buildIndex;
            CurrentSceneName = scene.Key;
            holding++;
            try
            {
                scene.Value();
            }
            finally
            {
                holding--;
            }
            Awaken(behaviours);
            Print("scene loaded: " + buildIndex + " " + scene.Key);
        }

        // A script's scene load happens at the end of the frame, or at the start of the next one.
        internal static void RequestScene(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> scene in scenes)
            {
                if (scene.Value.Key == name)
                {
                    pendingScene = scene.Key;
                    return;
                }
            }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        internal static void RequestScene(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        public static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            if (pendingScene >= 0)
            {
                LoadScene(pendingScene);
            }
            foreach (KeyValuePair<int, Action> entry in later.ToArray())
            {
                if (entry.Key <= FrameCount)
                {
                    later.Remove(entry);
                    Guard(entry.Value);
                }
            }
            CallAll("Start");
            // FixedUpdate and the physics step run exactly once per frame with this frame's delta,
            // whereas Unity runs its fixed-timestep loop zero or more times a frame at a fixed
            // interval.
            CallAll("FixedUpdate");
            Physics2D.Step();
            CallAll("Update");
            RunInvokes();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                if (!c.done && c.Ready)
                {
                    c.Step();
                }
            }
            DG.Tweening.TweenRunner.Update(Time.deltaTime, Time.unscaledDeltaTime);
            CallAll("LateUpdate");
            RunDestroys();
            if (pendingScene >= 0)
            {
                LoadScene(pendingScene);
            }
            Input.EndFrame();
        }

        public static void Later(Action action, int frames = 1)
        {
            later.Add(new KeyValuePair<int, Action>(FrameCount + Math.Max(1, frames), action));
        }

        // An asset object: it stays inactive in the hierarchy, so it is never awakened, updated,
        // found or touched by physics; Instantiate makes live copies of it.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.Release(key);
        }

        public static void Swipe(float dy)
        {
            Input.Swipe(dy);
        }

        // Forgets everything, without callbacks, as a fresh boot would.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            later.Clear();
            scenes.Clear();
            pendingScene = -1;
            holding = 0;
            FrameCount = 0;
            CurrentSceneIndex = -1;
            CurrentSceneName = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            DG.Tweening.TweenRunner.Reset();
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Print("error: " + e);
        }

        // The method a message names on a script, public or private, taking at most one argument;
        // one that takes the argument given is preferred.
        private static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found))
            {
                return found;
            }
            MethodInfo other = null;
            for (Type t = type; found == null && t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && count <= 1 && !m.IsGenericMethod)
                    {
                        if ((count == 1) == withArg)
                        {
                            found = m;
                            break;
                        }
                        other = other ?? m;
                    }
                }
            }
            found = found ?? other;
            methods[(type, name, withArg)] = found;
            return found;
        }

        internal static bool Call(Behaviour b, string name, bool withArg = false, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name, withArg);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { withArg ? arg : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try
            {
                if (m.Invoke(b, args) is IEnumerator routine && b is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return true;
        }

        internal static void Send(GameObject go, string name, bool withArg, object arg, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        received |= Call(mb, name, withArg, arg);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        // Start runs once before the first update; the per-frame messages reach started,
        // enabled parts on active objects, in creation order.
        private static void CallAll(string name)
        {
            bool start = name == "Start";
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started == start || !b.awakened || !b.enabledSelf || b.destroyed || !b.go.activeInHierarchy)
                {
                    continue;
                }
                b.started = true;
                Call(b, name);
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner == null)
                {
                    invokes.Remove(i);
                }
                else if (Time.time >= i.due && invokes.Contains(i))
                {
                    if (i.rate < 0f)
                    {
                        invokes.Remove(i);
                    }
                    else
                    {
                        i.due += Math.Max(i.rate, 0.001f);
                    }
                    if (!Call(i.owner, i.method))
                    {
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    }
                }
            }
        }

        private static void RunDestroys()
        {
            List<Object> due = new List<Object>();
            do
            {
                due.Clear();
                foreach (KeyValuePair<Object, float> entry in pendingDestroys.ToArray())
                {
                    if (entry.Value < 0f || Time.time >= entry.Value)
                    {
                        pendingDestroys.Remove(entry);
                        due.Add(entry.Key);
                    }
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
            while (due.Count > 0);
            Compact();
        }

        private static void Compact()
        {
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.owner == null);
            pendingDestroys.RemoveAll(entry => entry.Key == null);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                CallOnDestroy(go);
                Transform parent = go.transform.parentTr;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.enabledCalled)
                    {
                        b.enabledCalled = false;
                        Call(b, "OnDisable");
                    }
                    if (b.awakened)
                    {
                        Call(b, "OnDestroy");
                    }
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awakened && !b.destroyed)
                {
                    Call(b, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                CallOnDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // Wakes the given parts that are on active objects and have not woken yet, in order; a
        // scene builder or a copy in the making holds this back until it is done.
        internal static void Awaken(IEnumerable<Component> parts)
        {
            if (holding > 0)
            {
                return;
            }
            foreach (Behaviour b in new List<Behaviour>(OfType<Behaviour>(parts)))
            {
                if (!b.awakened && !b.destroyed && b.go.activeInHierarchy)
                {
                    b.awakened = true;
                    Call(b, "Awake");
                    EnabledChanged(b);
                }
            }
        }

        private static IEnumerable<T> OfType<T>(IEnumerable<Component> parts)
        {
            foreach (Component c in parts)
            {
                if (c is T t)
                {
                    yield return t;
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed && go.activeInHierarchy && (b.awakened || holding == 0))
                {
                    if (!b.awakened)
                    {
                        b.awakened = true;
                        Call(b, "Awake");
                    }
                    EnabledChanged(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
            }
            foreach (Coroutine routine in coroutines)
            {
                if (routine.owner.go == go)
                {
                    routine.done = true;
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awakened)
            {
                return;
            }
            if (b.enabledSelf && !b.enabledCalled && b.go.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabledSelf && b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
            }
        }
    }
}
