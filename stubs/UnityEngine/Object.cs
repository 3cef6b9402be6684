// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform. Objects live in the one global Player, which sends them Unity's
// messages. Positions add up along the parents; rotation and scale don't move children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Player.Destroy(obj);
        public static Object FindObjectOfType(Type type) => Player.FindAll(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => Player.FindAll(type).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Player.objects.Add(this);
            Player.Created(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            // The name is copied once, when the component is added, so renaming the GameObject
            // later leaves this name as it was; in Unity a component's name always reads and
            // writes its GameObject's name.
            component.name = name;
            Player.FillSerialized(component);
            components.Add(component);
            Player.Refresh(this, false);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            Player.Refresh(this, true);
        }

        /// <summary>
        /// Only an exact match on the name is found here, unlike Unity's Find, which also follows a
        /// name containing '/' as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Player.FindAll(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(go => go.name == name);
        /// <summary>
        /// A tag that nobody uses gives null in this stub, unlike Unity, which throws when the tag
        /// is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Player.FindAll(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(go => go.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal bool awoken, live, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Player.Refresh(gameObject, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) =>
            Player.StartCoroutine(this, (IEnumerator)Player.Method(GetType(), methodName).Invoke(this, null), methodName);

        public void StopCoroutine(string methodName) => Player.StopCoroutines(this, methodName);

        public void StopAllCoroutines() => Player.StopCoroutines(this, null);

        // The stand-in has no Invoke, so there is never a pending call to cancel.
        public void CancelInvoke(string methodName) { }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting the parent keeps the world position, as Unity's setter does.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = world;
                Player.Refresh(gameObject, true);
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>
    /// A rect around its pivot, with no anchors: anchoredPosition is the local position and the
    /// rect is sizeDelta. Offsets are the edges, as in Unity.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;
        /// <summary>
        /// The pivot is internal here and stays at the centre, whereas Unity lets scripts read and
        /// set RectTransform.pivot.
        /// </summary>
        internal Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 move = value - offsetMin;
                sizeDelta -= move;
                anchoredPosition += Vector2.Scale(move, new Vector2(1, 1) - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, new Vector2(1, 1) - pivot);
            set
            {
                Vector2 move = value - offsetMax;
                sizeDelta += move;
                anchoredPosition += Vector2.Scale(move, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                sizeDelta.x = size;
            }
            else
            {
                sizeDelta.y = size;
            }
        }
    }
}
