// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, MonoBehaviour,
// Transform): not Unity, only the plain behaviour that the scripts call. Host runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        private static bool dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => dead(a) || dead(b) ? dead(a) && dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !dead(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction here is immediate, so the object leaves every lookup within the same frame;
        /// Unity defers Destroy until after the current Update loop and sends OnDisable before
        /// OnDestroy.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (dead(o))
                return;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                Host.Destroyed(c);
                return;
            }
            var go = (GameObject)o;
            foreach (var child in go.transform.children.ToArray())
                Destroy(child.gameObject);
            foreach (var component in go.components.ToArray())
                Host.Destroyed(component);
            go.transform.SetParent(null);
            go.destroyed = true;
            Host.objects.Remove(go);
        }

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        public static T FindFirstObjectByType<T>() where T : Object =>
            Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            Host.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// No OnEnable or OnDisable is sent when the active state changes, as Unity would send; a
        /// newly active object only gets any Awake still pending.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Wake(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Transform parent { get; private set; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, anchoredPosition;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(1, 1);

        internal bool Contains(Vector2 p) =>
            p.x >= position.x - sizeDelta.x * pivot.x && p.x <= position.x + sizeDelta.x * (1 - pivot.x)
            && p.y >= position.y - sizeDelta.y * pivot.y && p.y <= position.y + sizeDelta.y * (1 - pivot.y);
    }

    public class Coroutine
    {
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });

        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.target == this);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.Step(new Host.Routine { owner = this, body = routine });
            return new Coroutine();
        }

        public void StopAllCoroutines() => Host.routines.RemoveAll(r => r.owner == this);
    }
}
