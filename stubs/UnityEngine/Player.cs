// Stand-in for the Unity player loop: the one global player that holds every object, sends the
// scripts their messages frame by frame, resumes coroutines, and carries out destroys and scene
// loads at the end of the frame. The host (a test or the example) builds scenes, sets the device
// and runs frames through it. Time advances a fixed step a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;
    }

    public static class Player
    {
        public const float frameTime = 1f / 60f;
        public static int frameCount { get; private set; }
        public static readonly List<string> log = new List<string>();

        /// <summary>True when no coroutine runs and no Start, destroy or scene load waits.</summary>
        public static bool idle => coroutines.Count == 0 && toDestroy.Count == 0 && !SceneManager.loading && LiveComponents().All(c => c.started);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static List<GameObject> building;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Clears every object, scene and clock, as a fresh start of the app; PlayerPrefs are read
        /// from the device again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                Remove(go);
            }
            coroutines.Clear();
            toDestroy.Clear();
            log.Clear();
            building = null;
            frameCount = 0;
            Time.time = 0;
            PlayerPrefs.Forget();
            SceneManager.Clear();
            AssetBundles.AssetBundleManager.loaded.Clear();
            Input.mousePosition = Vector3.zero;
            Input.mouseHeld = Input.mouseWasHeld = false;
        }

        /// <summary>Sets the device's screen; a changed size or orientation reaches the active scripts.</summary>
        public static void SetScreen(int width, int height, float dpi, DeviceOrientation orientation)
        {
            bool changed = Screen.width != width || Screen.height != height || Input.deviceOrientation != orientation;
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
            Input.deviceOrientation = orientation;
            if (changed)
            {
                SendAll("OnRectTransformDimensionsChange");
            }
        }

        /// <summary>The mouse as the device reports it for the next frame.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            Input.mousePosition = position;
            Input.mouseHeld = held;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        public static void RunSeconds(float seconds) => RunFrames(Mathf.RoundToInt(seconds / frameTime));

        /// <summary>Runs frames until the condition holds; false when it still doesn't after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frame();
            }
            return condition();
        }

        public static void Frame()
        {
            // A download over the network takes real time: the frame gives it some.
            if (WWW.inFlight > 0)
            {
                System.Threading.Thread.Sleep(2);
            }
            frameCount++;
            Time.time += frameTime;
            foreach (Component c in LiveComponents().Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            // FixedUpdate is sent exactly once a frame, unlike Unity, which calls it zero or more
            // times a frame to keep pace with its fixed timestep.
            SendAll("FixedUpdate");
            // No LateUpdate or other per-frame message is sent, unlike Unity, which calls
            // LateUpdate on every active script after all Updates and coroutines.
            SendAll("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!(co.waitingFor is WaitForEndOfFrame) && Ready(co))
                {
                    Step(co);
                }
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.waitingFor is WaitForEndOfFrame)
                {
                    Step(co);
                }
            }
            Input.mouseWasHeld = Input.mouseHeld;
            foreach (Object obj in toDestroy.ToList())
            {
                toDestroy.Remove(obj);
                Remove(obj);
            }
            SceneManager.LoadPending();
        }

        internal static IEnumerable<Component> LiveComponents() =>
            objects.ToList().SelectMany(go => go.components.ToList()).Where(c => c.live && !c.destroyed);

        static void SendAll(string message)
        {
            foreach (Component c in LiveComponents())
            {
                Send(c, message);
            }
        }

        /// <summary>The script's parameterless method of that name, looked up once a type.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                if (found != null)
                {
                    break;
                }
            }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls the script's message; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Send(Component c, string message)
        {
            MethodInfo method = Method(c.GetType(), message);
            try
            {
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Wakes and enables, or disables, the object's components (and its children's) as its state asks.</summary>
        internal static void Refresh(GameObject go, bool children)
        {
            if (building != null && building.Contains(go))
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                bool active = go.activeInHierarchy && !go.destroyed;
                if (active && !c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                bool wanted = active && (!(c is Behaviour b) || b.enabled);
                if (wanted != c.live)
                {
                    c.live = wanted;
                    Send(c, wanted ? "OnEnable" : "OnDisable");
                }
            }
            if (children)
            {
                foreach (Transform child in go.transform)
                {
                    Refresh(child.gameObject, true);
                }
            }
        }

        /// <summary>Null serialized arrays and lists become empty, as Unity's serializer leaves them.</summary>
        internal static void FillSerialized(Component c)
        {
            for (Type type = c.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    bool collection = field.FieldType.IsArray || (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>));
                    if (serialized && collection && !field.IsStatic && field.GetValue(c) == null)
                    {
                        field.SetValue(c, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
                    }
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            IEnumerable<GameObject> active = objects.Where(go => go.activeInHierarchy && !go.destroyed);
            if (type == typeof(GameObject))
            {
                return active.ToList();
            }
            return active.SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToList();
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        internal static void Remove(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    Remove(child.gameObject);
                }
                foreach (Component c in go.components.ToList())
                {
                    Remove(c);
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c.live)
                {
                    c.live = false;
                    Send(c, "OnDisable");
                }
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == c);
            }
        }

        /// <summary>Builds a scene: its objects are woken in creation order once all of them are made.</summary>
        internal static void Build(Action build)
        {
            building = new List<GameObject>();
            int first = objects.Count;
            try
            {
                build();
            }
            finally
            {
                building = null;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                Refresh(go, false);
            }
        }

        internal static void Created(GameObject go) => building?.Add(go);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { owner = owner, name = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines.Where(co => co.owner == owner && (name == null || co.name == name)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingFor)
            {
                case WaitForSeconds _: return Time.time >= co.resumeTime;
                case WWW www: return www.isDone;
                case Coroutine inner: return inner.done;
                default: return co.yieldFrame < frameCount;
            }
        }

        /// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    break;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        break;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = current;
                co.yieldFrame = frameCount;
                if (current is WaitForSeconds wait)
                {
                    co.resumeTime = Time.time + wait.seconds;
                }
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
    }
}
