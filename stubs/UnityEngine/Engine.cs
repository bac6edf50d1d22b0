// Stand-in for Unity's player loop: scene loading by registered builders, the script life cycle
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, Invoke, object cloning and
// destruction, and the tween step. The host drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Scene builders by scene name; each creates and wires that scene's objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public const int KeptScene = 0;
        internal static int ActiveScene = 1;
        internal static string activeSceneName;
        internal static bool building;
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        static string sceneToLoad;
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        public static string SceneName { get { return activeSceneName; } }

        /// <summary>Every live scene object (not prefab assets), in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get
            {
                foreach (GameObject go in live.ToArray())
                    if (!go.asset && !go.destroyed)
                        yield return go;
            }
        }

        /// <summary>Clears every object, scene, pending load and tween, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in live.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            live.Clear();
            invokes.Clear();
            nextFrame.Clear();
            loading.Clear();
            sceneToLoad = null;
            activeSceneName = null;
            building = false;
            Time.Reset();
            Input.Reset();
            DG.Tweening.DOTween.KillAll();
            PlayerPrefs.Reload();
            EventSystems.EventSystem.current = null;
            Application.quitRequested = false;
        }

        /// <summary>Marks a host-built object as a prefab asset: it gets no life cycle calls and
        /// no raycast hits, and serves only as an original for Instantiate.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                g.asset = true;
                g.pending = true;
            }
            return go;
        }

        /// <summary>Unloads the current scene (kept objects stay) and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in live.ToArray())
                if (go.scene != KeptScene && !go.destroyed && go.transform.parentT == null)
                    DestroyObject(go);
            foreach (AsyncOperation op in loading)
                op.cancelled = true;
            loading.Clear();
            ActiveScene++;
            activeSceneName = name;
            int first = live.Count;
            building = true;
            try
            {
                Scenes[name]();
            }
            finally
            {
                building = false;
            }
            // As after a scene file is loaded: the whole scene is wired before Awake and OnEnable.
            List<GameObject> built = live.GetRange(first, live.Count - first);
            foreach (GameObject go in built)
                if (!go.asset)
                    go.pending = false;
            foreach (GameObject go in built)
                if (!go.asset && !go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour m)
                            Wake(m);
        }

        /// <summary>Runs the action in the next frame, after Start and Update, where the event
        /// system handles a press.</summary>
        public static void NextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        internal static void RequestScene(string name)
        {
            sceneToLoad = name;
        }

        /// <summary>Runs one frame of Time.deltaTime: Start, Update, coroutines, Invoke, tweens, then any
        /// scene change that was asked for.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (MonoBehaviour m in Behaviours())
                if (!m.started && Runs(m))
                {
                    m.started = true;
                    object r = Call(m, "Start");
                    if (r is IEnumerator e)
                        m.StartCoroutine(e);
                }
            foreach (MonoBehaviour m in Behaviours())
                if (m.started && Runs(m))
                    Call(m, "Update");
            foreach (Action a in nextFrame.ToArray())
            {
                nextFrame.Remove(a);
                Guard(a);
            }
            foreach (MonoBehaviour m in Behaviours())
                foreach (Coroutine c in m.routines.ToArray())
                    if (!c.done && m.gameObject.activeInHierarchy && c.Ready())
                        c.Step();
            foreach (Invocation i in invokes.ToArray())
                if (Time.time >= i.at)
                {
                    invokes.Remove(i);
                    if (i.owner)
                        Call(i.owner, i.method);
                }
            DG.Tweening.DOTween.Update(Time.deltaTime);
            Input.EndFrame();
            foreach (AsyncOperation op in loading.ToArray())
                if (op.allowSceneActivation && !op.cancelled)
                {
                    loading.Remove(op);
                    LoadScene(op.sceneName);
                    op.isDone = true;
                    return;
                }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in live.ToArray())
                if (!go.asset && !go.pending && !go.destroyed)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour m)
                            list.Add(m);
            return list;
        }

        static bool Runs(MonoBehaviour m)
        {
            return !m.destroyed && m.awoken && m.enabled && m.gameObject.activeInHierarchy;
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy)
                Call(m, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Subtree(go))
            {
                if (g.pending || g.asset || g.destroyed)
                    continue;
                if (nowActive && !g.activeInHierarchy)
                    continue;
                if (!nowActive && !g.active)
                    continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour m) || m.destroyed)
                        continue;
                    if (nowActive)
                        Wake(m);
                    else
                    {
                        m.StopAllCoroutines();
                        if (m.awoken && m.enabled)
                            Call(m, "OnDisable");
                    }
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform t in list[i].transform.children)
                    list.Add(t.gameObject);
            return list;
        }

        internal static void SetScene(GameObject go, int scene)
        {
            foreach (GameObject g in Subtree(go))
                g.scene = scene;
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go is null || go.destroyed)
                return;
            List<GameObject> all = Subtree(go);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour m && !g.pending && m.awoken)
                    {
                        m.StopAllCoroutines();
                        if (m.enabled && g.activeInHierarchy)
                            Call(m, "OnDisable");
                        Call(m, "OnDestroy");
                    }
            if (go.transform.parentT != null)
                go.transform.parentT.children.Remove(go.transform);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                    c.destroyed = true;
                live.Remove(g);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                // Only OnDestroy is called here, whereas Unity first calls OnDisable on an enabled
                // component of an active object that is destroyed.
                if (m.awoken)
                    Call(m, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        /// <summary>Clones a hierarchy as Instantiate does: field values are copied, and references to
        /// objects inside the original point at the clone's own parts.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(original, null, map, pairs);
            root.name = original.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
                CopyFields(from, to, map);
            foreach (GameObject g in Subtree(root))
                g.pending = false;
            if (!building && root.activeInHierarchy)
                foreach (GameObject g in Subtree(root))
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour m)
                                Wake(m);
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.pending = true;
            go.layer = src.layer;
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // User scripts get only their public fields copied, so a private field marked
                    // SerializeField starts at its default on the clone, unlike Unity's
                    // Instantiate, which copies it.
                    if (f.Name == "children" || f.Name == "parentT" || f.Name == "routines" || f.IsInitOnly)
                        continue;
                    if (!engine && !f.IsPublic)
                        continue;
                    // A List or any other non-array, non-Object value is passed on as the same
                    // reference, so the original and the clone share it, where Unity gives the
                    // clone its own copy of a serialized list.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is Array v)
                return v.Clone();
            return value;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static object Call(MonoBehaviour m, string name)
        {
            Type type = m.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            if (method == null)
                return null;
            object result = null;
            Guard(() => result = method.Invoke(m, null));
            return result;
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Debug.LogException(e);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        int frame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (Time.frameCount <= frame)
                return false;
            if (waitFor is WaitForSeconds)
                return Time.now >= until - 1e-6;
            if (waitFor is Coroutine c)
                return c.done;
            if (waitFor is AsyncOperation op)
                return op.isDone;
            // Every other yielded value, null included, resumes on the next frame; a
            // WaitForEndOfFrame, which Unity resumes late in the same frame, would also wait a
            // frame here.
            return true;
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more = false;
                Engine.Guard(() => more = top.MoveNext());
                if (done)
                    return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        owner.routines.Remove(this);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                waitFor = y;
                frame = Time.frameCount;
                if (y is WaitForSeconds w)
                    until = Time.now + w.seconds;
                return;
            }
        }
    }

    /// <summary>
    /// There is no progress, priority or completed event, unlike Unity's AsyncOperation; isDone
    /// only turns true once Step has built the scene.
    /// </summary>
    public class AsyncOperation
    {
        internal string sceneName;
        internal bool cancelled;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}
