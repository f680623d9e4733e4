// Stand-in for the Unity engine: the player loop. The host builds objects, then calls Step once a
// frame with a fixed unscaled length; Clear unloads the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroys = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        /// <summary>
        /// The objects at the scene's root, for the host to walk.
        /// </summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>
        /// One frame: Start where due, FixedUpdate, the built-in components' movement, 2D triggers,
        /// Update, coroutines, then the destroys asked for during the frame.
        /// </summary>
        public static void Step(float unscaledDeltaTime)
        {
            frame++;
            Time.Advance(unscaledDeltaTime);

            List<MonoBehaviour> unstarted;

            while ((unstarted = Running().Where(b => !b.started).ToList()).Count > 0) {
                foreach (MonoBehaviour behaviour in unstarted) {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }

            // One walk of the scene serves the rest of the frame; what a script deactivates on the
            // way is skipped.
            List<Component> active = ActiveObjects().SelectMany(o => o.components).ToList();
            List<MonoBehaviour> running = active.OfType<MonoBehaviour>().Where(b => b.enabledSelf).ToList();
            // FixedUpdate runs exactly once per Step here, with the frame's time, whereas Unity
            // runs it zero or more times a frame on its own fixed timestep.
            Call(running, "FixedUpdate");

            foreach (Component component in active) {
                if (component.gameObject.activeInHierarchy && (!(component is Behaviour behaviour) || behaviour.enabledSelf)) {
                    component.Tick(Time.deltaTime);
                }
            }

            Triggers(active.OfType<Collider2D>().Where(c => c.enabledSelf && c.gameObject.activeInHierarchy).ToList());
            Call(running, "Update");

            foreach (Coroutine coroutine in coroutines.ToList()) {
                double now = coroutine.scaled ? Time.scaledTime : Time.realTime;

                if (coroutine.yieldedFrame < frame && now >= coroutine.resumeAt && coroutines.Contains(coroutine)) {
                    Resume(coroutine);
                }
            }

            while (pendingDestroys.Count > 0) {
                GameObject gameObject = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(gameObject);
            }
        }

        /// <summary>
        /// Unloads the scene at once, and sets time and input back to their start.
        /// </summary>
        public static void Clear()
        {
            roots.ToList().ForEach(DestroyNow);
            pendingDestroys.Clear();
            coroutines.Clear();
            touching.Clear();
            frame = 0;
            Time.Reset();
            Input.Reset();
        }

        internal static List<GameObject> ActiveObjects()
        {
            var found = new List<GameObject>();
            roots.Where(o => o.activeInHierarchy).ToList().ForEach(o => AddActive(o, found));
            return found;
        }

        private static void AddActive(GameObject gameObject, List<GameObject> found)
        {
            found.Add(gameObject);

            foreach (Transform child in gameObject.transform) {
                if (child.gameObject.activeInHierarchy) {
                    AddActive(child.gameObject, found);
                }
            }
        }

        private static List<MonoBehaviour> Running() => ActiveObjects().SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabledSelf).ToList();

        private static void Call(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours) {
                if (behaviour.enabledSelf && behaviour.gameObject.activeInHierarchy) {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Calls a script's message by name, public or not; what it throws is printed and the
        /// frame goes on.
        /// </summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            var key = (component.GetType(), message);

            if (!messages.TryGetValue(key, out MethodInfo method)) {
                method = messages[key] = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }

            if (method != null) {
                Try(() => method.Invoke(component, args));
            }
        }

        internal static void Try(Action action)
        {
            try {
                action();
            } catch (Exception e) {
                Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static void Wake(Component component)
        {
            if (!(component is Behaviour behaviour)) {
                return;
            }

            if (!behaviour.awake) {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }

            if (behaviour.enabledSelf && !behaviour.onEnableCalled && behaviour.gameObject.activeInHierarchy) {
                behaviour.onEnableCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>
        /// OnDisable; an object's deactivation also ends its coroutines, a disabled script's don't.
        /// </summary>
        internal static void Sleep(Component component, bool deactivated)
        {
            if (component is Behaviour behaviour && behaviour.onEnableCalled) {
                behaviour.onEnableCalled = false;
                Send(behaviour, "OnDisable");
            }

            if (deactivated && component is MonoBehaviour script) {
                script.StopAllCoroutines();
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield, and notes when that yield lets it go on.
        /// </summary>
        internal static void Resume(Coroutine coroutine)
        {
            bool more = false;
            Try(() => more = coroutine.routine.MoveNext());

            if (!more) {
                coroutines.Remove(coroutine);
                return;
            }

            object wait = coroutine.routine.Current;
            coroutine.yieldedFrame = frame;
            coroutine.scaled = !(wait is WaitForSecondsRealtime);
            // Any other yielded value, a Coroutine included, resumes on the next frame here,
            // whereas Unity waits for a yielded coroutine to finish.
            coroutine.resumeAt = wait is WaitForSeconds scaledWait ? Time.scaledTime + scaledWait.seconds
                : wait is WaitForSecondsRealtime realWait ? Time.realTime + realWait.seconds : 0;
        }

        private static void Triggers(List<Collider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();

            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 distance = a.transform.position - b.transform.position;

                    // Boxes are compared by size alone. Rotation and scale are ignored, as is
                    // whether either collider is a trigger or has a Rigidbody2D, all of which
                    // Unity checks before sending trigger messages.
                    if (Math.Abs(distance.x) < (a.size.x + b.size.x) / 2 && Math.Abs(distance.y) < (a.size.y + b.size.y) / 2) {
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }

            SendTriggers(now.Except(touching).ToList(), "OnTriggerEnter2D");
            SendTriggers(touching.Except(now).ToList(), "OnTriggerExit2D");
            touching = now;
        }

        private static void SendTriggers(List<(Collider2D, Collider2D)> pairs, string message)
        {
            foreach ((Collider2D a, Collider2D b) in pairs) {
                SendToScripts(a.gameObject, message, b);
                SendToScripts(b.gameObject, message, a);
            }
        }

        private static void SendToScripts(GameObject gameObject, string message, Collider2D other)
        {
            if (gameObject.destroyed) {
                return;
            }

            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Send(behaviour, message, other);
            }
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed) {
                return;
            }

            Transform parent = gameObject.transform.parentTransform;

            if (parent is null) {
                roots.Remove(gameObject);
            } else {
                parent.children.Remove(gameObject.transform);
            }

            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObject.Refresh();

            foreach (Transform child in gameObject.transform) {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
