// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with the lifecycle, Instantiate, Destroy, Find and SendMessage that
// the game's scripts use. Host.cs runs the frames that drive them. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        /// <summary>Copies a GameObject and its children into a new root at the given pose.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)Host.Copy(original as GameObject, position, rotation);

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.destroyQueue.Add(obj);
        /// <summary>Loading a level keeps every object.</summary>
        public static void DontDestroyOnLoad(Object obj) { }
        public static T FindObjectOfType<T>() where T : Object => Host.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public bool activeSelf => active;
        /// <summary>
        /// This is internal here, whereas Unity's GameObject has a public activeInHierarchy
        /// property that scripts can read.
        /// </summary>
        internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Host.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Host.SetSerializedDefaults(c);
            Attach(c);
            if (activeInHierarchy) Host.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Host.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>Calls the method on every component of this object; a null value calls it without argument.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in components.ToArray()) received |= Host.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
        }

        /// <summary>
        /// Matches the whole name only; Unity's GameObject.Find also takes a path with '/'
        /// separators and walks the hierarchy by it.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool awoken, started, live;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy) Host.SetLive(this, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the method after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => Host.invokes.Add(new Host.Invocation { target = this, method = methodName, time = Time.time + time, rate = repeatRate });

        public void CancelInvoke(string methodName)
        {
            foreach (var i in Host.invokes.Where(i => i.target == this && i.method == methodName)) i.cancelled = true;
            Host.invokes.RemoveAll(i => i.cancelled);
        }

        /// <summary>Runs the routine to its first yield now, then once a frame as its yields allow.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>A running coroutine; yielding one waits until it ends.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool done;

        internal bool Ready => wait is Coroutine c ? c.done : wait is WWW w ? w.isDone : Host.frame > frame;

        internal void Resume()
        {
            try { done = !routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); done = true; }
            wait = done ? null : routine.Current;
            frame = Host.frame;
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        internal Transform() { }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                bool was = gameObject.activeInHierarchy;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                if (was != gameObject.activeInHierarchy) Host.Activate(gameObject, !was);
            }
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = (worldPosition - position).normalized;
            rotation = Quaternion.Euler(-(float)Math.Asin(d.y) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    /// <summary>
    /// Takes one type only, whereas Unity's RequireComponent also has constructors for two or three
    /// required types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The text is dropped, whereas Unity's HeaderAttribute keeps it in a public header field.
    /// </summary>
    public sealed class Header : Attribute { public Header(string header) { } }
}
