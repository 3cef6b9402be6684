using UnityEngine;
using UnityEngine.UI;

public class ScrollViewManager : MonoBehaviour
{
    //Rotate the ScrollrectScrollBar

    private ScrollRect scrollRect;

    //Check what device rotation is used and rotate the scrollrect dependend on that
    private void Start()
    {
        scrollRect = GetComponent<ScrollRect>();

        //Check the devices rotation
        if (SetUI.currentRotation == SetUI.DeviceRotation.Landscape)
        {
            //Landscape
            scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent; 
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide; 
        }
        else if (SetUI.currentRotation == SetUI.DeviceRotation.Portrait)
        {
            //Portrait
            scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent; 
        }
    }

    private void Update()
    {
        
    }
}
