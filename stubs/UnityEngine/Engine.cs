// Stand-in for Unity's player loop (Unity is not available here): one small loop that the example and
// the tests drive. Each frame: deferred Awake/OnEnable, Start, FixedUpdate steps of fixedDeltaTime
// (0.02 s, scaled time), Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, Destroy, scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Unscaled length of one frame of the loop.</summary>
        public const float FrameTime = 0.02f;

        internal sealed class PendingInvoke
        {
            public readonly string method;
            public float due;
            public readonly float repeat;
            public PendingInvoke(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
        }

        enum Phase { Update, Fixed, EndOfFrame }

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static bool inFrame;
        static int building;
        static bool dirty;
        internal static int fixedSteps;
        static float fixedAccumulator;

        /// <summary>Raised by Application.Quit; the host ends its run.</summary>
        public static event Action QuitRequested;
        internal static void RaiseQuit() { QuitRequested?.Invoke(); }

        public static bool InFrame { get { return inFrame; } }
        static bool Deferring { get { return !inFrame || building > 0; } }

        internal static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToArray(); }

        /// <summary>Every live root object, for the host's inspection.</summary>
        public static GameObject[] Roots() { return live.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); }

        // ---- registration ----
        internal static void Created(GameObject go)
        {
            Register(go);
            HierarchyChanged(go);
        }

        static void Register(GameObject go)
        {
            go.sceneHandle = SceneRegistry.ActiveHandle;
            if (!live.Contains(go)) live.Add(go);
            foreach (Transform child in go.transform.ChildrenRaw) Register(child.gameObject);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.isAsset) HierarchyChanged(c.gameObject);
        }

        /// <summary>Marks an object and its children as an asset (a prefab): out of the scene, no lifecycle.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.isAsset = true;
            live.Remove(go);
            foreach (Transform child in go.transform.ChildrenRaw) MakeAsset(child.gameObject);
            return go;
        }

        internal static void HierarchyChanged(GameObject go)
        {
            if (go.isAsset || go.destroyed) return;
            // Outside Step, and while a build is open, Awake and OnEnable wait for Flush; Unity
            // runs Awake and OnEnable as soon as an active object gets the component.
            if (Deferring) { dirty = true; return; }
            Refresh(go);
        }

        internal static void BeginBuild() { building++; }
        internal static void EndBuild() { building--; Flush(); }

        /// <summary>Runs the Awake/OnEnable/OnDisable calls that objects placed from outside a frame are owed.</summary>
        public static void Flush()
        {
            if (building > 0) return;
            while (dirty)
            {
                dirty = false;
                bool was = inFrame;
                inFrame = true;
                try { foreach (var go in LiveObjects()) if (go.transform.parent == null) Refresh(go); }
                finally { inFrame = was; }
            }
        }

        static void Refresh(GameObject go)
        {
            if (go.destroyed || go.isAsset) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.ComponentsRaw.ToArray())
            {
                if (c.destroyed || go.destroyed) continue;
                if (active && !c.awoken)
                {
                    c.awoken = true;
                    c.EngineAwake();
                    CallLifecycle(c, "Awake");
                }
                bool on = active && (!(c is Behaviour b) || b.enabled) && c.awoken;
                if (on && !c.enabledCalled) { c.enabledCalled = true; c.EngineEnabled(true); CallLifecycle(c, "OnEnable"); }
                else if (!on && c.enabledCalled) { c.enabledCalled = false; c.EngineEnabled(false); CallLifecycle(c, "OnDisable"); }
                if (!active && c is MonoBehaviour mb) StopAll(mb);
            }
            foreach (var child in go.transform.ChildrenRaw.ToArray()) Refresh(child.gameObject);
        }

        static void StopAll(MonoBehaviour mb)
        {
            foreach (var co in mb.routines.ToArray()) co.Stop();
        }

        // ---- method lookup and calls ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethod);
            methodCache[key] = m;
            return m;
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            var one = FindMethod(type, name, 1);
            bool fits = one != null && (value == null || one.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (fits && value != null) return one;
            return FindMethod(type, name, 0) ?? (fits ? one : null);
        }

        static void CallLifecycle(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            var m = FindMethod(c.GetType(), name, 0);
            if (m != null) Call((MonoBehaviour)c, m, null);
        }

        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator e && target.gameObject.activeInHierarchy) target.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (Exception ex) { Debug.LogException(ex); }
            return null;
        }

        /// <summary>Calls the named method on every behaviour of the object (the host's trigger and collision messages).</summary>
        public static void Message(GameObject go, string method, object arg)
        {
            go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }

        // ---- the loop ----
        public static void Run(float seconds)
        {
            // Run rounds seconds to whole frames of FrameTime with at least one, so Run(0.1f)
            // steps 5 frames and Run(0f) still steps 1; each Step advances the clock by that fixed
            // amount, whereas Unity's frames last as long as they really take.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.quitting; i++) Step();
        }

        public static void Step()
        {
            Flush();
            inFrame = true;
            try
            {
                Input.BeginFrame();
                Time.Advance(FrameTime);
                foreach (var mb in Behaviours(false)) if (!mb.started && mb.enabledCalled) { mb.started = true; CallLifecycle(mb, "Start"); }

                fixedAccumulator += Time.deltaTimeRaw;
                // Fixed steps catch up here with no cap, while Unity bounds the catch-up through
                // Time.maximumDeltaTime.
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    foreach (var go in LiveObjects())
                        if (go.activeInHierarchy) foreach (var c in go.ComponentsRaw.ToArray()) if (!c.destroyed) c.EngineFixedStep(Time.fixedDeltaTime);
                    foreach (var mb in Behaviours(true)) Dispatch(mb, "FixedUpdate");
                    Time.inFixedStep = false;
                    fixedSteps++;
                    RunRoutines(Phase.Fixed);
                }

                foreach (var go in LiveObjects())
                    if (go.activeInHierarchy) foreach (var c in go.ComponentsRaw.ToArray()) if (!c.destroyed) c.EngineFrame(Time.deltaTime);
                foreach (var mb in Behaviours(true)) Dispatch(mb, "Update");
                RunInvokes();
                RunRoutines(Phase.Update);
                SceneRegistry.AdvanceAsync();
                foreach (var mb in Behaviours(true)) Dispatch(mb, "LateUpdate");
                GUI.BeginFrame();
                // OnGUI runs once per frame here; Unity calls it at least twice per frame, for the
                // layout and repaint events, and again for each input event.
                foreach (var mb in Behaviours(true)) Dispatch(mb, "OnGUI");
                GUI.EndFrame();
                RunRoutines(Phase.EndOfFrame);
                RunDestroys();
                SceneRegistry.ProcessPending();
            }
            finally { inFrame = false; }
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool startedOnly)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.ComponentsRaw.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.awoken && (!startedOnly || mb.started)) yield return mb;
            }
        }

        static void Dispatch(MonoBehaviour mb, string name)
        {
            if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) return;
            var m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Call(mb, m, null);
        }

        static void RunInvokes()
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.ComponentsRaw.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    foreach (var inv in mb.invokes.ToArray())
                    {
                        if (inv.due > Time.time + 1e-5f || !mb.invokes.Contains(inv)) continue;
                        if (inv.repeat > 0f) inv.due += inv.repeat; else mb.invokes.Remove(inv);
                        var m = FindMethod(mb.GetType(), inv.method, 0);
                        if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
                        else Call(mb, m, null);
                    }
                }
            }
        }

        // ---- coroutines ----
        internal static void Advance(Coroutine co)
        {
            if (!routines.Contains(co)) routines.Add(co);
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.Stop(); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is Coroutine)) { co.stack.Push(nested); continue; }
                co.wait = current;
                co.waitStart = Time.time;
                co.waitRealStart = Time.realtimeSinceStartup;
                co.yieldFrame = Time.frameCount;
                co.yieldFixed = fixedSteps;
                return;
            }
        }

        static void RunRoutines(Phase phase)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) { routines.Remove(co); continue; }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                if (Ready(co, phase)) Advance(co);
                if (co.done) routines.Remove(co);
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && fixedSteps > co.yieldFixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update || Time.frameCount <= co.yieldFrame) return false;
            switch (co.wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time + 1e-5f >= co.waitStart + w.seconds;
                // A WaitForSecondsRealtime is timed here from the moment it was yielded, and its
                // own keepWaiting deadline is never consulted; Unity asks the instruction's
                // keepWaiting each frame.
                case WaitForSecondsRealtime w: return Time.realtimeSinceStartup + 1e-5f >= co.waitRealStart + w.waitTime;
                case Coroutine other: return other.done;
                case AsyncOperation op: op.WaitForPending(); return op.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return true;
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var pair in pendingDestroy.ToArray())
            {
                if (pair.Value > Time.time + 1e-5f) continue;
                pendingDestroy.Remove(pair);
                if (Object.IsAlive(pair.Key)) DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                TearDown(go);
                go.transform.DetachFromParent();
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.ComponentsRaw.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void TearDown(GameObject go)
        {
            foreach (var c in go.ComponentsRaw.ToArray()) DestroyComponent(c);
            foreach (var child in go.transform.ChildrenRaw.ToArray()) TearDown(child.gameObject);
            go.destroyed = true;
            live.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledCalled) { c.enabledCalled = false; c.EngineEnabled(false); CallLifecycle(c, "OnDisable"); }
            if (c.awoken) CallLifecycle(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopAll(mb); mb.invokes.Clear(); }
            c.destroyed = true;
        }

        /// <summary>Destroys every object of a scene load, keeping those marked DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in LiveObjects())
                if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) { TearDown(go); }
            pendingDestroy.RemoveAll(p => !Object.IsAlive(p.Key));
        }

        /// <summary>Clears every object, routine, time and input: a fresh player, for tests.</summary>
        public static void Reset()
        {
            foreach (var go in LiveObjects()) if (go.transform.parent == null) TearDown(go);
            live.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            dirty = false;
            building = 0;
            fixedAccumulator = 0f;
            fixedSteps = 0;
            Time.Reset();
            Input.Reset();
            GUI.EndFrame();
            SceneRegistry.Reset();
            Application.quitting = false;
        }
    }
}
