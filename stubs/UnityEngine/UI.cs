// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the
// components keep the values that the scripts set and read; the host sets what the user does.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Text : UIBehaviour
    {
        public string text = "";
    }

    public class Button : UIBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class ScrollRect : UIBehaviour
    {
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        /// <summary>Set by the host as the user's drag moves the content.</summary>
        public Vector2 velocity;
        public ScrollbarVisibility horizontalScrollbarVisibility;
        public ScrollbarVisibility verticalScrollbarVisibility;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
