// Stand-in for the Unity player around the scripts: not part of Unity's API. It lays out scenes by
// name, runs frames (messages, invokes, coroutines, the UI event system, the main thread's
// SynchronizationContext) and moves and presses the pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due, repeat;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool endOfFrame;
            public int frame;
        }

        private class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                lock (posted)
                    posted.Enqueue(() => d(state));
            }
        }

        /// <summary>Scene layouts by name: each makes the scene's objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private const float FrameSeconds = 0.05f;
        public static Vector2 Pointer = new Vector2(-1000, -1000);
        public static bool PointerHeld;
        public static bool Quit { get; internal set; }
        public static string DataPath { set => Application.dataFolder = value; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Routine> routines = new List<Routine>();
        private static readonly Queue<Action> posted = new Queue<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static Scene scene;
        internal static string pendingScene;
        internal static bool pressed, released;
        private static bool loading, wasHeld;
        private static GameObject hovered, pressedUI;

        /// <summary>
        /// Clears any earlier run, calls the scripts' RuntimeInitializeOnLoadMethod methods and
        /// loads the first scene.
        /// </summary>
        public static void Start(string firstScene, Assembly scripts)
        {
            foreach (var go in Roots)
                Object.Destroy(go);
            invokes.Clear();
            routines.Clear();
            Quit = false;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            // Every such method runs here before the first scene is laid out, whatever load type
            // its attribute names; Unity runs the default AfterSceneLoad ones after the first
            // scene's Awake calls.
            foreach (var m in scripts.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                    m.Invoke(null, null);
            SceneManager.LoadScene(firstScene);
            Frame();
        }

        /// <summary>Runs frames for the given seconds, paced in real time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds && !Quit; t += FrameSeconds)
            {
                Frame();
                Thread.Sleep(TimeSpan.FromSeconds(FrameSeconds));
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameSeconds;
            Time.time += FrameSeconds;
            pressed = PointerHeld && !wasHeld;
            released = !PointerHeld && wasHeld;
            wasHeld = PointerHeld;
            while (true)
            {
                Action work;
                lock (posted)
                    if (!posted.TryDequeue(out work))
                        break;
                Guard(work);
            }
            PointerEvents();

            var behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToArray();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy))
                Send(b, "Update");

            foreach (var i in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                if (i.repeat > 0)
                    i.due += i.repeat;
                else
                    invokes.Remove(i);
                if (!i.target.destroyed)
                    Send(i.target, i.method);
            }
            foreach (var r in routines.Where(r => !r.endOfFrame && r.frame < Time.frameCount).ToArray())
                Resume(r);
            foreach (var r in routines.Where(r => r.endOfFrame && r.frame <= Time.frameCount).ToArray())
                Resume(r);

            if (pendingScene != null)
                LoadPending();
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        /// <summary>The roots of the live objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(go => go.transform.parent == null).ToArray();

        public static IEnumerable<GameObject> Children(GameObject go) => go.transform.children.Select(t => t.gameObject).ToArray();

        private static void LoadPending()
        {
            var name = pendingScene;
            pendingScene = null;
            if (!Scenes.TryGetValue(name, out var layout))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not known to the host.");
                return;
            }
            foreach (var go in Roots.Where(go => !go.kept))
                Object.Destroy(go);
            loading = true;
            try
            {
                layout();
            }
            finally
            {
                loading = false;
            }
            scene = new Scene(name);
            foreach (var go in Roots)
                Wake(go);
            SceneManager.Loaded(scene);
        }

        /// <summary>Sends Awake to components of the object and its children once they are active.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var child in Children(go))
                Wake(child);
        }

        internal static void Destroyed(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
                Send(b, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Calls the most derived method of that name, as Unity sends a message.</summary>
        internal static void Send(MonoBehaviour target, string message)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                methods[key] = method;
            }
            // The return value is dropped, so an IEnumerator Start or another message written as a
            // coroutine never runs as one here, unlike Unity, which starts it as a coroutine.
            if (method != null)
                Guard(() => method.Invoke(target, null));
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more)
                return;
            // Any yielded value other than WaitForEndOfFrame, such as a WaitForSeconds or a nested
            // Coroutine, resumes on the next frame; Unity waits out the seconds or the nested
            // coroutine.
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.frame = Time.frameCount;
            routines.Add(r);
        }

        private static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.owner.destroyed && r.owner.gameObject.activeInHierarchy)
                Step(r);
        }

        /// <summary>As Unity does, an exception in a script is logged and the frame goes on.</summary>
        private static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        /// <summary>The UI event system: enter, exit and click on the topmost UI object under the pointer.</summary>
        private static void PointerEvents()
        {
            var data = new PointerEventData { position = Pointer };
            // The target is the last-made active object that has an event handler and whose own
            // rect holds the pointer; Unity raycasts graphics by sort order and sends each event
            // to the nearest handler up the hierarchy.
            var over = objects.LastOrDefault(go => go.activeInHierarchy && go.components.OfType<IEventSystemHandler>().Any()
                && ((RectTransform)go.transform).Contains(Pointer));
            if (over != hovered)
            {
                if (hovered)
                    foreach (var h in hovered.components.OfType<IPointerExitHandler>().ToArray())
                        Guard(() => h.OnPointerExit(data));
                hovered = over;
                if (over)
                    foreach (var h in over.components.OfType<IPointerEnterHandler>().ToArray())
                        Guard(() => h.OnPointerEnter(data));
            }
            if (pressed)
                pressedUI = over;
            if (released && over && over == pressedUI)
                foreach (var h in over.components.OfType<IPointerClickHandler>().ToArray())
                    Guard(() => h.OnPointerClick(data));
        }
    }
}
