using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RotationManager : MonoBehaviour
{
    public enum Rotation
    {
        Landscape,
        Portrait
    }

    //Script to check if it should be in portrait or landscape mode, and change the ui accordingly

    [SerializeField] private ScreenRotation screenRotation;

    /// <summary>
    /// Only these scalers get their reference resolution swapped on rotation; the ones destroyed in
    /// Awake are also removed here so the loops never touch a destroyed scaler.
    /// </summary>
    [SerializeField] private List<CanvasScaler> canvases = new List<CanvasScaler>();

    //GameObjects that need to be turned on or off in Landscape mode and Portrait mode
    [SerializeField] private GameObject[] landscapeOn;
    [SerializeField] private GameObject[] portraitOn;

    //These canvasses will be turned off if they don't suit a tablet or phone
    [SerializeField] private CanvasScaler[] phoneCanvases;
    [SerializeField] private CanvasScaler[] tabletCanvases;

    public static Rotation rotation; //Current rotation

    /// <summary>
    /// Runs the device-size check first, so SetUI.deviceSize must already be set, which means
    /// SetUI's Awake has to run earlier.
    /// </summary>
    private void Awake()
    {
        //Delete the canvasses that don't suit the device size
        if (SetUI.deviceSize == SetUI.DeviceSize.TabletL || SetUI.deviceSize == SetUI.DeviceSize.TabletM)
        {
            //Tablet
            foreach (CanvasScaler item in phoneCanvases)
            {
                // Removing before Destroy keeps the list free of dead entries, because Destroy
                // only takes effect at the end of the frame.
                canvases.Remove(item);
                Destroy(item.gameObject);
            }
            canvases.TrimExcess();
        }
        else
        {
            //Phone
            foreach (CanvasScaler item in tabletCanvases)
            {
                canvases.Remove(item);
                Destroy(item.gameObject);
            }
            canvases.TrimExcess();
        }

        //Standard start mode is Portrait
        PortraitModus();

        //Check for screenrotation
        if (screenRotation == null)
            screenRotation = (ScreenRotation)FindObjectOfType(typeof(ScreenRotation));

        // Start the correct mode
        if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            Debug.Log("Portrait MODUS");
            PortraitModus();
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            Debug.Log("Landscape MODUS");
            LandscapeModus();
        }
    }

    /// <summary>
    /// Subscribes after Awake has looked up screenRotation; if no ScreenRotation exists in the
    /// scene this throws.
    /// </summary>
    private void OnEnable()
    {
        // ScreenRotation raises these on every rect resize, so both handlers must be safe to call
        // again and again.
        screenRotation.LandscapeTrigger += LandscapeModus;
        screenRotation.PortraitTrigger += PortraitModus;
    }

    private void OnDisable()
    {
        screenRotation.LandscapeTrigger -= LandscapeModus;
        screenRotation.PortraitTrigger -= PortraitModus;
    }

    //Change in Landscape mode
    public void LandscapeModus()
    {
        Debug.Log("LANDSCAPE modus rotationManager.");

        if (portraitOn.Length != 0)
        {
            foreach (GameObject item in portraitOn)
            {
                item.SetActive(false);
            }
        }

        if (landscapeOn.Length != 0)
        {
            foreach (GameObject item in landscapeOn)
            {
                item.SetActive(true);
            }
        }

        if (canvases.Count != 0)
        {
            foreach (CanvasScaler canvas in canvases)
            {
                // Width is the larger side here, 1920 by 1080, and the portrait mode swaps them,
                // so each canvas scales against the current orientation.
                canvas.referenceResolution = new Vector2(1920, 1080);
            }
        }
    }

    //Change in Portrait mode
    public void PortraitModus()
    {
        Debug.Log("Portrait modus rotationManager.");
        if (landscapeOn.Length != 0)
        {
            foreach (GameObject item in landscapeOn)
            {
                item.SetActive(false);
            }
        }

        if (portraitOn.Length != 0)
        {
            foreach (GameObject item in portraitOn)
            {
                item.SetActive(true);
            }
        }

        if (canvases.Count != 0)
        {
            foreach (CanvasScaler canvas in canvases)
            {
                canvas.referenceResolution = new Vector2(1080, 1920);
            }
        }
    }

    private void Reset()
    {
        if (screenRotation == null)
            screenRotation = (ScreenRotation)FindObjectOfType(typeof(ScreenRotation));
    }
}
