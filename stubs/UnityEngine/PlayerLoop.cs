// Stand-in for the Unity engine: the frame, time, input, screen, physics and the few attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The engine's own part: one call runs one frame, phase by phase, as Unity does
    public static class PlayerLoop
    {
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly HashSet<Object> pending = new HashSet<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        // What the last frame drew, for the host to print
        public static readonly List<Drawing> drawn = new List<Drawing>();

        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int startFrame;
            public float resumeTime;
        }

        public static void Reset()
        {
            live.Clear();
            pending.Clear();
            coroutines.Clear();
            drawn.Clear();
            Time.time = 0;
            Input.mousePosition = Vector3.zero;
            Input.mouseScrollDelta = Vector2.zero;
            Input.mouseHeld = Input.mouseWasHeld = false;
            Input.keysHeld.Clear();
            Application.quitting = false;
        }

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            drawn.Clear();

            foreach (MonoBehaviour behaviour in Running(false))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times per frame according to fixedDeltaTime.
            foreach (MonoBehaviour behaviour in Running(true)) Send(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in Running(true)) Send(behaviour, "Update");
            ResumeCoroutines();
            foreach (MonoBehaviour behaviour in Running(true)) Send(behaviour, "LateUpdate");

            Camera camera = Camera.main;
            foreach (Renderer renderer in live.OfType<Renderer>().Where(r => r.enabled && r.gameObject.activeInHierarchy && camera))
            {
                drawn.Add(new Drawing { kind = "world", source = renderer.gameObject, point = camera.WorldToScreenPoint(renderer.transform.position), scale = renderer.transform.lossyScale });
            }
            foreach (MonoBehaviour behaviour in Running(true)) Send(behaviour, "OnGUI");

            Input.mouseWasHeld = Input.mouseHeld;
            Input.mouseScrollDelta = Vector2.zero;
            DestroyPending();
        }

        static List<MonoBehaviour> Running(bool started)
        {
            return live.OfType<MonoBehaviour>().Where(b => b.started == started && b.enabled && b.gameObject.activeInHierarchy).ToList();
        }

        // Found by name, public or private; an exception is printed and the frame goes on
        static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = Message(behaviour.GetType(), message);
            if (method == null) return;

            try { method.Invoke(behaviour, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        static MethodInfo Message(Type type, string message)
        {
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            return method;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, startFrame = frame };
            if (Step(coroutine)) coroutines.Add(coroutine);
        }

        // After yield return null or a WaitForSeconds; a destroyed owner's coroutines stop
        static void ResumeCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.owner) coroutines.Remove(coroutine);
                else if (coroutine.startFrame < frame && Time.time >= coroutine.resumeTime && !Step(coroutine))
                    coroutines.Remove(coroutine);
            }
        }

        static bool Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }

            // Any yielded value other than WaitForSeconds waits one frame, unlike Unity, where
            // yielding a nested coroutine waits for it to finish.
            coroutine.resumeTime = Time.time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        // Children included
        static void DestroyPending()
        {
            foreach (Object obj in pending.ToList())
            {
                if (obj is GameObject gameObject) Destroy(gameObject);
                else if (obj is Component component && !(component is Transform))
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            pending.Clear();
            live.RemoveAll(c => c.destroyed);
        }

        static void Destroy(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform) Destroy(child.gameObject);
            foreach (Component component in gameObject.components) component.destroyed = true;
            gameObject.destroyed = true;
            gameObject.transform.parent?.children.Remove(gameObject.transform);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 in this stub, unlike Unity, where deltaTime is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    // Set by the host for each frame
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool mouseHeld;
        internal static bool mouseWasHeld;
        public static readonly HashSet<string> keysHeld = new HashSet<string>();

        public static bool GetKey(string name) => keysHeld.Contains(name);
        /// <summary>
        /// Only button 0 can ever read as held, unlike Unity, which also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseWasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseWasHeld;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size, unlike Unity, which reports the current window or display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        /// <summary>
        /// A flag set by Quit here; in a Unity build Quit ends the player, and Application.quitting
        /// is an event, not a bool.
        /// </summary>
        public static bool quitting { get; internal set; }

        public static void Quit() => quitting = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
    }

    // The grid's collider: the ray meets the ground plane y = 0
    public static class Physics
    {
        /// <summary>
        /// The layerMask argument is ignored and no colliders are tested, unlike Unity, which
        /// filters hits by layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (Math.Abs(ray.direction.y) < 1e-6f) return false;

            float distance = -ray.origin.y / ray.direction.y;
            if (distance < 0 || distance > maxDistance) return false;

            hitInfo.point = ray.origin + ray.direction * distance;
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
