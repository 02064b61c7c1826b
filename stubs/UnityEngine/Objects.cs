// Stand-in for the Unity engine: objects, components, the transform hierarchy and the serializer that
// Instantiate and AddComponent use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object tests false and compares equal to null
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (a is null || b is null) return (a is null || a.destroyed) && (b is null || b.destroyed);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static GameObject Instantiate(GameObject original)
        {
            return Serializer.Copy(original, null, original.name + "(Clone)");
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Takes effect at the end of the frame
        public static void Destroy(Object obj) => PlayerLoop.pending.Add(obj);

        // The most recently created live one on an active GameObject
        public static T FindObjectOfType<T>() where T : Object
        {
            for (int i = PlayerLoop.live.Count - 1; i >= 0; i--)
            {
                if (PlayerLoop.live[i] is T found && !PlayerLoop.live[i].destroyed && PlayerLoop.live[i].gameObject.activeInHierarchy)
                    return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T), null);

        internal Component AddComponent(Type type, Component original)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (original != null) Serializer.CopyFields(original, component, 0);
            Serializer.Fill(component, 0);
            components.Add(component);
            PlayerLoop.live.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    // A child keeps its world place when parented, then moves with its parent
    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// Internal fields here, whereas Unity exposes localPosition and localRotation as public
        /// properties.
        /// </summary>
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), Inverse(parent.lossyScale));
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        static Vector3 Inverse(Vector3 scale) => new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Keeps the world position and rotation but not the world scale, whereas Unity's
                // parent setter also adjusts localScale to keep the world scale.
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to its first yield now, then is resumed once a frame
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    // Perspective, looking along its local z
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Gives any active Camera, ignoring tag and enabled, whereas Unity returns an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        float Focal => Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + local.x / local.z * Focal, Screen.height / 2f + local.y / local.z * Focal, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width / 2f) / Focal, (position.y - Screen.height / 2f) / Focal, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    // Unity's serialized fields: public fields of primitive, string, enum, struct, Object, [Serializable] class, List and array
    static class Serializer
    {
        /// <summary>
        /// Unity's serializer nests [Serializable] classes up to a depth of 10, not 7.
        /// </summary>
        const int MaxDepth = 7;

        internal static GameObject Copy(GameObject original, Transform parent, string name)
        {
            GameObject copy = new GameObject(name);
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;

            foreach (Component component in original.components.Where(c => !(c is Transform)))
                copy.AddComponent(component.GetType(), component);
            foreach (Transform child in original.transform)
                Copy(child.gameObject, copy.transform, child.name);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(object target)
        {
            // Only public fields are copied here, whereas Unity also serializes private fields
            // marked [SerializeField], which Instantiate would then carry over.
            return target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                         .Where(f => !f.IsInitOnly && Serialized(f.FieldType));
        }

        static bool Serialized(Type type)
        {
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
                || IsList(type) || IsClass(type);
        }

        static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsClass(Type type) => type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && type.Assembly != typeof(object).Assembly;

        static object New(Type type)
        {
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void CopyFields(object from, object to, int depth)
        {
            foreach (FieldInfo field in Fields(from))
                field.SetValue(to, CopyValue(field.GetValue(from), field.FieldType, depth));
        }

        static object CopyValue(object value, Type type, int depth)
        {
            if (value == null || type.IsValueType || type == typeof(string) || value is Object) return value;
            if (depth >= MaxDepth) return null;

            if (type.IsArray)
            {
                Array from = (Array)value, to = Array.CreateInstance(type.GetElementType(), from.Length);
                for (int i = 0; i < from.Length; i++) to.SetValue(CopyValue(from.GetValue(i), type.GetElementType(), depth + 1), i);
                return to;
            }

            if (IsList(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, type.GetGenericArguments()[0], depth + 1));
                return list;
            }

            object copy = New(type);
            CopyFields(value, copy, depth + 1);
            return copy;
        }

        // A null string becomes "", a null class, List or array a new one
        internal static void Fill(object target, int depth)
        {
            if (depth >= MaxDepth) return;

            foreach (FieldInfo field in Fields(target))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (type == typeof(string) && value == null)
                    field.SetValue(target, string.Empty);
                else if (type.IsArray && value == null)
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if ((IsList(type) || IsClass(type)) && !typeof(Object).IsAssignableFrom(type))
                {
                    if (value == null) field.SetValue(target, value = New(type));
                    if (IsClass(type)) Fill(value, depth + 1);
                }
            }
        }
    }
}
