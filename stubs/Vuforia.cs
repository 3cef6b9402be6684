// Stand-in for Vuforia's trackable: the camera (the host) changes its status, and every
// registered handler gets the previous and the new status.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

        [SerializeField] string trackableName = "";
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName => trackableName;
        Status status = Status.NO_POSE;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>The camera finds, tracks or loses the marker.</summary>
        public void SetStatus(Status newStatus)
        {
            Status previous = status;
            status = newStatus;
            foreach (ITrackableEventHandler handler in handlers.ToArray())
            {
                handler.OnTrackableStateChanged(previous, newStatus);
            }
        }
    }
}
