using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Raises events only for the four upright orientations; flat or unknown orientations raise
/// nothing.
/// </summary>
public class ScreenRotation : MonoBehaviour
{
    //A script that ivokes events when the screen switches from portrait to landscape and reverse

    public delegate void Portrait();
    public event Portrait PortraitTrigger;

    public delegate void Landscape();
    public event Landscape LandscapeTrigger;

    private void Awake()
    {
        // Waits a frame so subscribers that hook up in their OnEnable are attached before the
        // first event fires.
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        //Wait a frame
        yield return new WaitForEndOfFrame();

        // Start the correct mode
        OnRectTransformDimensionsChange();
    }

    private void OnRectTransformDimensionsChange()
    {
        Debug.Log("Checkpoint");

        if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            Debug.Log("Portrait MODUS");
            // An event with no subscriber is skipped.
            PortraitTrigger?.Invoke();
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            Debug.Log("Landscape MODUS");
            LandscapeTrigger?.Invoke();
        }
    }
}
