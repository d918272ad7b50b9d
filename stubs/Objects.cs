// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and behaviours as
// src/ calls them. A destroyed object compares equal to null; messages are sent by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => (object)o == null || o.Dead();
        internal virtual bool Dead() => destroyed;

        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false here, unlike
        /// Unity, whose Equals follows the same null rule as == above.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, where Unity appends the object's type in brackets.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
    }

    public sealed class GameObject : Object
    {
        [SerializeField] internal bool active = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;

        public GameObject(string name)
        {
            this.name = name;
            // Every object made here starts with a RectTransform as its first component, where
            // Unity gives objects from this constructor a plain Transform.
            var rect = new RectTransform { gameObject = this };
            components.Add(rect);
            Engine.AddRoot(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Engine.DefaultSerialized(c);
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        internal static GameObject Of(Object o) => o as GameObject ?? (o as Component)?.gameObject;
    }

    public class Component : Object
    {
        internal GameObject gameObject_;
        /// <summary>
        /// The name is copied once, when the owner is set, so renaming the GameObject later leaves
        /// the component's name behind; in Unity a component's name is always its GameObject's
        /// name.
        /// </summary>
        public GameObject gameObject { get => gameObject_; internal set { gameObject_ = value; name = value.name; } }
        public Transform transform => gameObject_.transform;
        internal override bool Dead() => destroyed || gameObject_.destroyed;
        public T GetComponent<T>() => gameObject_.GetComponent<T>();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        [SerializeField] float angle;
        [SerializeField] Vector3 scale = Vector3.one;
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parent_;
            // Only the child lists and roots change and the local angle is kept, so the world
            // angle shifts with the new parent, whereas Unity's parent setter keeps the world
            // rotation.
            set
            {
                if (parent_ != null) parent_.children.Remove(this); else Engine.RemoveRoot(gameObject);
                parent_ = value;
                if (value != null) value.children.Add(this); else Engine.AddRoot(gameObject);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 localEulerAngles { get => new Vector3(0, 0, angle); set => angle = Normal(value.z); }
        public Vector3 eulerAngles { get => new Vector3(0, 0, Normal(angle + ParentAngle)); set => angle = Normal(value.z - ParentAngle); }
        public Quaternion rotation { get => new Quaternion { z = eulerAngles.z }; set => eulerAngles = new Vector3(0, 0, value.z); }
        public void Rotate(Vector3 eulers) => angle = Normal(angle + eulers.z);

        /// <summary>The local y axis in world space: (0,1) turned by the world angle.</summary>
        public Vector3 up
        {
            get
            {
                double r = eulerAngles.z * Math.PI / 180;
                return new Vector3((float)-Math.Sin(r), (float)Math.Cos(r), 0);
            }
        }

        float ParentAngle => parent_ == null ? 0 : parent_.eulerAngles.z;
        static float Normal(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 position;
        [SerializeField] Vector2 size;
        public Vector2 anchoredPosition { get => position; set => position = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waiting;
        internal long frame;
        internal double until;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
