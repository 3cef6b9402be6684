/*
 * Shows a chosen object's renderers only while a marker is tracked, moving that object under this
 * one when found.
 */
using UnityEngine;
using Vuforia;

public class SwichParentDynamic : MonoBehaviour
{
    [SerializeField] private GameObject unwantedChild;
    [SerializeField] private MarkerEvents markerEvents;
    private Renderer[] allRenderers;

    private void Start()
    {
        markerEvents.TrackingOn += MarkerFound;
        markerEvents.TrackingOff += MarkerLost;

        // Gathered once, so renderers added later are never toggled.
        allRenderers = unwantedChild.GetComponentsInChildren<Renderer>();
        // Hidden from the start until tracking begins.
        MarkerLost();
    }

    private void MarkerFound()
    {
        if (unwantedChild.transform.parent != this.transform)
        {
            unwantedChild.transform.parent = this.transform;
        }

        foreach (Renderer renderer in allRenderers)
        {
            renderer.enabled = true;
        }
    }

    private void MarkerLost()
    {
        foreach (Renderer renderer in allRenderers)
        {
            renderer.enabled = false;
        }
    }
}
