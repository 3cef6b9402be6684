/*
 * Shows the orientation as the word Portrait or Landscape in a Text, first from SetUI's static
 * rotation on waking, then on each ScreenRotation event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialRotationBehaviour : MonoBehaviour
{
    [SerializeField] private ScreenRotation screenRotation;
    [SerializeField] private Text text;

    private void Awake()
    {
        // Awake runs before OnEnable, so this scene lookup is done before the subscription needs a
        // ScreenRotation.
        if (screenRotation == null)
            screenRotation = (ScreenRotation)FindObjectOfType(typeof(ScreenRotation));

        if(SetUI.currentRotation == SetUI.DeviceRotation.Portrait)
        {
            PortraitModus();
        }
        else if(SetUI.currentRotation == SetUI.DeviceRotation.Landscape)
        {
            LandscapeModus();
        }
    }

    /// Turn on and off the rotation triggers of the rotation manager
    private void OnEnable()
    {
        screenRotation.LandscapeTrigger += LandscapeModus;
        screenRotation.PortraitTrigger += PortraitModus;
    }

    /// <summary>
    /// Unsubscribing stops the events from calling this component after it is disabled.
    /// </summary>
    private void OnDisable()
    {
        screenRotation.LandscapeTrigger -= LandscapeModus;
        screenRotation.PortraitTrigger -= PortraitModus;
    }
    private void PortraitModus()
    {
        text.text = "Portrait";
    }
    
    private void LandscapeModus()
    {
        text.text = "Landscape";
    }
}
