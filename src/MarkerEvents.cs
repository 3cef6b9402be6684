using UnityEngine;

using Vuforia;

public class MarkerEvents : MonoBehaviour, ITrackableEventHandler
{
    public bool tracking;

    public delegate void MarkerFound();
    public event MarkerFound TrackingOn;

    public delegate void MarkerLost();
    public event MarkerLost TrackingOff;

    protected TrackableBehaviour mTrackableBehaviour;

    protected virtual void Start()
    {
        //Set the vuforia trackableBehaviour
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour on this object no events are ever raised.
        if (mTrackableBehaviour)
        {
            //Start tracking detection with the vuforia trackablebehaviour
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    // Implementation of the ITrackableEventHandler function called when the
    // tracking state changes.
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Any detected or tracked status counts as found, including extended tracking where the
        // marker may be out of view.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");

            // An event with no subscriber yet is skipped, and the flag is still set.
            TrackingOn?.Invoke();
            tracking = true;
        }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");

            TrackingOff?.Invoke();
            tracking = false;
        }
        else
        {
            TrackingOff?.Invoke();
            tracking = false;
        }
    }
}
