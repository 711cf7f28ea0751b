// Stand-in for the Unity engine (no registry serves it): the player loop that runs one frame at a
// time at a fixed step, the lifecycle calls, coroutines, deferred destroys, scenes and time, with
// the few hooks a host needs to build scenes and step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Frames run on a fixed step: each loads any pending scene, calls Start then Update, advances
    /// tweens, resumes due coroutines, applies due destroys and then resumes end-of-frame
    /// coroutines; unlike Unity, only Awake, Start and Update are called by name, so OnEnable,
    /// LateUpdate, FixedUpdate, OnDestroy and the like never run.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int readyFrame = int.MaxValue;
        internal double readyTime = double.MaxValue;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal CustomYieldInstruction instruction;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public static class Time
    {
        public static float time => (float)PlayerLoop.time;
        /// <summary>
        /// Time moves on by this fixed step each frame, not by measured real time as in Unity.
        /// </summary>
        public static float deltaTime => PlayerLoop.Step;
    }

    public static class PlayerLoop
    {
        internal static double time;
        internal static int frame;
        internal static bool buildingPrefab, loading;
        static readonly List<GameObject> roots = new List<GameObject>(), kept = new List<GameObject>();
        static readonly List<Behaviour> awakeQueue = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        static string pendingScene;
        public static string ActiveScene { get; private set; }

        /// <summary>
        /// A targetFrameRate of zero or below gives 60 frames a second here, where Unity falls back
        /// on a platform default.
        /// </summary>
        internal static float Step => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        // ---- hooks for the host ----
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterResource(string path, Func<Object> load) => resources[path] = load;

        /// <summary>Builds a prefab: kept by the host, outside the running scene, never updated.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { return build(); } finally { buildingPrefab = was; }
        }

        /// <summary>Forgets every object, scene and resource and rewinds time, for a fresh start.</summary>
        public static void Reset()
        {
            roots.Clear(); kept.Clear(); awakeQueue.Clear(); coroutines.Clear(); destroys.Clear();
            scenes.Clear(); resources.Clear(); Resources.cache.Clear(); Tweens.all.Clear();
            time = 0; frame = 0; pendingScene = null; ActiveScene = null;
            Application.targetFrameRate = -1; Input.Clear();
        }

        public static void RunFrame()
        {
            if (pendingScene != null) LoadPending();
            var behaviours = Walk().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
                if (b.awoken && !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            // LeanTween is itself updated in the Update phase, so coroutines waiting on a tween's
            // completion see it in the same frame, as in Unity.
            Tweens.Advance(Step);
            foreach (var c in coroutines.ToList())
                if (!c.done && (frame >= c.readyFrame || time + 1e-6 >= c.readyTime || c.instruction != null && !c.instruction.keepWaiting)) Resume(c);
            DestroyDue();
            foreach (var c in coroutines.Where(c => c.endOfFrame).ToList()) Resume(c);
            Input.Clear();
            time += Step;
            frame++;
        }

        public static void RunFor(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end) RunFrame();
        }

        /// <summary>The renderer's stand-in: the active scene as text, one line an active GameObject.</summary>
        public static string Dump()
        {
            var camera = Walk().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            var text = new StringBuilder();
            foreach (var root in kept.Concat(roots).ToList()) Dump(root, 0, camera, text);
            return text.ToString();
        }

        static void Dump(GameObject go, int depth, Camera camera, StringBuilder text)
        {
            if (go.destroyed || !go.activeSelf) return;
            text.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.components)
                switch (c)
                {
                    case Text t: text.Append(" text \"").Append(t.text.Replace("\n", "\\n")).Append('"'); break;
                    case Image i: text.Append(" sprite ").Append(i.sprite ? i.sprite.name : "none"); break;
                    case CanvasGroup g: text.Append($" alpha {g.alpha:0.##}"); break;
                    case AudioSource a: text.Append($" audio {(a.clip ? a.clip.name : "none")} {(a.isPlaying ? "playing" : "stopped")} volume {a.volume:0.##}{(a.lastOneShot ? " oneShot " + a.lastOneShot.name : "")}"); break;
                    case Collider col when col.enabled && camera != null:
                        var (x0, y0, x1, y1) = col.ScreenRect(camera);
                        text.Append($" [{LayerMask.LayerToName(go.layer)} {go.tag} {x0:0},{y0:0}-{x1:0},{y1:0}]");
                        break;
                }
            text.AppendLine();
            foreach (var child in go.transform.children.ToList()) Dump(child.gameObject, depth + 1, camera, text);
        }

        // ---- scenes ----
        internal static void Load(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene registered as " + name);
            pendingScene = name;
        }

        /// <summary>
        /// Scenes come from the host's registered builder rather than from scene assets, and each
        /// object the builder makes waits for Awake until the builder returns.
        /// </summary>
        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var root in roots.ToList()) DestroyNow(root);
            ActiveScene = name;
            loading = true;
            try { scenes[name](); } finally { loading = false; }
            foreach (var b in awakeQueue.ToList()) if (b.gameObject.inScene && b.gameObject.activeInHierarchy) Awake(b);
            awakeQueue.Clear();
            // What the loaded scene destroyed in Awake is gone before anything of it starts.
            DestroyDue();
        }

        internal static void AddRoot(GameObject go) { if (!go.prefab && !roots.Contains(go) && !kept.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); kept.Remove(go); }
        internal static bool IsRoot(GameObject go) => roots.Contains(go) || kept.Contains(go);
        internal static void KeepOnLoad(GameObject go) { if (roots.Remove(go)) kept.Add(go); }

        /// <summary>Active objects in hierarchy order, the ones kept across loads first.</summary>
        public static IEnumerable<GameObject> Walk()
        {
            foreach (var root in kept.Concat(roots).ToList())
                foreach (var g in Walk(root)) yield return g;
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.destroyed || !go.activeSelf) yield break;
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Walk(child.gameObject)) yield return g;
        }

        // ---- lifecycle ----
        internal static void Awake(Behaviour b)
        {
            if (loading) { awakeQueue.Add(b); return; }
            if (b is MonoBehaviour m && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.inScene) return;
            foreach (var g in Walk(go))
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) if (!m.awoken) Awake(m);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static void Call(MonoBehaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out var method))
            {
                for (var t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(b.GetType(), name)] = method;
            }
            if (method == null || b.destroyed) return;
            try
            {
                var result = method.Invoke(b, null);
                if (result is IEnumerator routine) Start(b, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // ---- coroutines ----
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            owner.coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            c.endOfFrame = false; c.readyFrame = int.MaxValue; c.readyTime = double.MaxValue; c.instruction = null;
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(c); return; }
                if (!more) { Finish(c); return; }
                switch (c.routine.Current)
                {
                    case WaitForSeconds w: c.readyTime = time + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine other:
                        if (other.done) continue;
                        other.waiters.Add(c); return;
                    // Checked by the loop's coroutine step only, never in the call that yielded it.
                    case CustomYieldInstruction y: c.instruction = y; return;
                    case IEnumerator nested:
                        var child = Start(c.owner, nested);
                        if (child.done) continue;
                        child.waiters.Add(c); return;
                    default: c.readyFrame = frame + 1; return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (var w in c.waiters.ToList()) if (!w.done) Resume(w);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            c.owner.coroutines.Remove(c);
        }

        // ---- destroy ----
        static void DestroyDue()
        {
            foreach (var d in destroys.Where(d => d.at <= time + 1e-6).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        internal static void DestroyAt(Object obj, float delay) => destroys.Add((obj, time + delay));

        /// <summary>
        /// Destroying here calls no OnDestroy or OnDisable, which Unity would call on each
        /// destroyed behaviour.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                var parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                RemoveRoot(go);
                return;
            }
            obj.destroyed = true;
            if (obj is MonoBehaviour m) foreach (var c in m.coroutines.ToList()) Stop(c);
            if (obj is Component comp && !(obj is Transform) && !comp.gameObject.destroyed) comp.gameObject.components.Remove(comp);
        }
    }
}
