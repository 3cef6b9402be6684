using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ScrollRectManager : MonoBehaviour
{
    ///<Summary>
    /// This script manages the horizontal scrollrect.
    ///</Summary>

    [SerializeField] private Button[] buttons;
    /// <summary>
    /// Index of the button the carousel tweens to at start; it must be less than buttons.Length.
    /// </summary>
    [SerializeField] private int startingButton;
    [SerializeField] private float distance;
    [SerializeField] private float tweenSpeed = 1;
    [SerializeField] private float zoomSpeed = 1;
    [SerializeField] private RectTransform content;
    [SerializeField] private List<int> zoomOutButtons = new List<int>();
    [SerializeField] private float minVelocity = 2;
    [SerializeField] private bool zoomOut;
    [SerializeField] private Vector2[] zoomOutValue;
    [SerializeField] private Vector2[] zoomInValue;
    /// <summary>
    /// Set by SetButtonNumber but not read anywhere in this class.
    /// </summary>
    private int currentNr = 3;
    private Canvas canvas;
    private ScrollRect scrollRect;
    private bool updateAllowed = false;

    /// <summary>
    /// Find the scrollRect, the canvas and set the correct size for the contens which the buttons are childeren of
    /// </summary>
    private void Start()
    {
        //Save the scrollRect and the canvas get the middle number of the buttons array and resize the contents rectTransform to fit all the buttons
        scrollRect = GetComponent<ScrollRect>();
        canvas = transform.parent.GetComponent<Canvas>();
        // Integer division happens before rounding, so for 5 buttons this is 2 and for 4 buttons
        // it is 2.
        int middleNumber = Mathf.RoundToInt(buttons.Length / 2);
        // Content is sized for all buttons plus 3.5 extra spacings, e.g. 5 buttons at 180 gives
        // 8.5 * 180 = 1530 wide.
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (buttons.Length + 3.5f) * distance);
        //Set the correct positions for the buttons
        SetPositionButtons(middleNumber);
    }

    /// <summary>
    /// The update loop
    /// </summary>
    private void Update()
    {
        //Check if the scrollrect is supposed to latch onto the nearest button
        if(updateAllowed)
        {
            //If the velocity drops too low or the scrollrect started moving the opposite way the scrollrect will latch onto the nearest button
            if (GetComponent<ScrollRect>().velocity.x < minVelocity && GetComponent<ScrollRect>().velocity.x > - minVelocity)
            {
                // Cleared before snapping so the snap happens only once per release.
                updateAllowed = false;
                SnapButton();
                
            }
        }
    }

    public void SetButtonNumber(int myNumber)
    {
        currentNr = myNumber;
    }

    /// <summary>
    /// Set the correct positions for the buttons, depending on it being a odd or even number these buttons will be positioned differently
    /// </summary>
    /// <param name="myNumber">The current number of the buttons array</param>
    private void SetPositionButtons(int myNumber)
    {
        //Go trough the whole buttons array
        for (int i = 0; i < buttons.Length; i++)
        {
            //Check if there is a odd or even number of buttons
            if (IsOdd(buttons.Length))
            {
                //Odd
                buttons[i].GetComponent<RectTransform>().localPosition = new Vector2(-1 * (distance * myNumber) + (i * distance), 0);
            }
            else
            {
                //Even
                buttons[i].GetComponent<RectTransform>().localPosition = new Vector2(-1 * (distance * myNumber) + (distance / 2) + (i * distance), 0);
            }
        }

        //Force the update of the canvasses
        Canvas.ForceUpdateCanvases();

        // Force-updating the canvases first makes the tween read the new button positions.
        MoveToPosition(startingButton);
    }

    /// <summary>
    /// Check the velocity and select the correct snapping method
    /// </summary>
    public void LatchingButton()
    {
        //If the velocity drops too low or the scrollrect started moving the opposite way the scrollrect will latch onto the nearest button
        if (GetComponent<ScrollRect>().velocity.x < minVelocity && GetComponent<ScrollRect>().velocity.x > -minVelocity)
        {
            SnapButton();
        }
        else
        {
            updateAllowed = true;
        }
    }

    /// <summary>
    /// Snap to the nearest button
    /// </summary>
    void SnapButton()
    {
        //Check if the content is on the edges
        if (content.localPosition.x < buttons[0].GetComponent<RectTransform>().localPosition.x)
        {
            buttons[buttons.Length - 1].onClick.Invoke();
        }
        else if (content.localPosition.x > buttons[buttons.Length - 1].GetComponent<RectTransform>().localPosition.x)
        {
            buttons[0].onClick.Invoke();
        }
        else
        {
            //Declare int i
            int i;
            //Check if there is a even or odd number buttons
            if (IsOdd(buttons.Length))
            {
                //Odd

                //Check if the content is either on the left or right
                if (content.localPosition.x > 0)
                {
                    //Left
                    i = Mathf.RoundToInt(content.localPosition.x / (distance));

                    // For 5 buttons at 180, content x 360 gives i = 2 and index 2 - 2 = 0.
                    i = Mathf.RoundToInt(buttons.Length / 2) - Mathf.Abs(i);

                    buttons[i].onClick.Invoke();
                }
                else
                {
                    //Right
                    i = Mathf.RoundToInt(content.localPosition.x / (distance));

                    i = Mathf.RoundToInt(buttons.Length / 2) + Mathf.Abs(i);

                    buttons[i].onClick.Invoke();
                }
            }
            else
            {
                //Even

                //Check if the content is either on the left or right
                if (content.localPosition.x > 0)
                {
                    //Left
                    i = Mathf.RoundToInt((content.localPosition.x - (distance / 2)) / (distance)) + 1;

                    i = Mathf.RoundToInt(buttons.Length / 2) - Mathf.Abs(i);

                    buttons[i].onClick.Invoke();
                }
                else
                {
                    //Right
                    i = Mathf.RoundToInt((content.localPosition.x - (distance / 2)) / (distance)) + 1;

                    i = Mathf.RoundToInt(buttons.Length / 2) + Mathf.Abs(i);

                    buttons[i].onClick.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Stop snapping, used when turning on and off buttons
    /// </summary>
    public void StopSnap()
    {
        updateAllowed = false;
        CancelInvoke("LatchingButton");
        CancelInvoke("SnapButton");
    }

    /// <summary>
    /// If the scrollrect is tweening, this method will stop the tween
    /// </summary>
    public void StopTween()
    {
        StopAllCoroutines();
    }

    //Move the scrollRect content to the selected button
    public void MoveToPosition(int myNumber)
    {
        StopAllCoroutines();
        // The target is the negated button x, so the chosen button ends up at the content's
        // centre.
        StartCoroutine(TweenToPosition(-1 * buttons[myNumber].GetComponent<RectTransform>().localPosition.x));
    }

    //Tween from one button to another
    IEnumerator TweenToPosition(float xValue)
    {
        if (xValue > content.localPosition.x)
        {
            // Stops within 0.05 units of the target instead of waiting for an exact match, which
            // SmoothStep might not reach.
            while (content.localPosition.x < xValue - 0.05f)
            {
                // The step fraction is tweenSpeed * Time.deltaTime; e.g. 20 at 60 fps is about
                // 0.33 per frame, so motion slows near the target.
                content.localPosition = new Vector2(Mathf.SmoothStep(content.localPosition.x, xValue, tweenSpeed * Time.deltaTime), 0);
                yield return 0;
            }
        }
        else
        {
            while (content.localPosition.x > xValue + 0.05f)
            {
                content.localPosition = new Vector2(Mathf.SmoothStep(content.localPosition.x, xValue, tweenSpeed * Time.deltaTime), 0);
                yield return 0;
            }
        }
    }

    //Check if the input value is odd or even
    bool IsOdd(int value)
    {
        if (value % 2 != 0)
        {
            return true;
        }
        return false;
    }

    //Set the standard values for the distance, tweenspeed and the zoomoutValue and zoomInValue arrays
    private void Reset()
    {
        // Defaults used when the component is added or reset in the editor.
        distance = 180;
        tweenSpeed = 20;

        zoomOutValue = new Vector2[3] { new Vector2(7.67f, 6.41f), new Vector2(2.5f, 9.13f), new Vector2(0.9f, 6.932f) };

        zoomInValue = new Vector2[3] { new Vector2(7f, 5.6f), new Vector2(2.5f, 7.25f), new Vector2(0.8f, 6.9f) };
    }
}
