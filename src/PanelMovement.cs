/*
 * Slides a UI panel into place along one of four directions by easing its RectTransform offsets
 * every frame. Start reads the parent CanvasScaler's reference resolution and displaces one offset
 * edge by a full canvas height or width, or for LeftRight by the width or givenPercent of it. It
 * also records in offsetY or offsetX the rest value that Update eases the edge toward. Fullscreen
 * rests at 0, while GivenPercent rests short of it except for LeftRight. The PixelQuantity mode
 * changes no offsets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelMovement : MonoBehaviour
{
    #region fields
    /// <summary>
    /// Chooses full-canvas or percent placement; PixelQuantity leaves the offsets as authored.
    /// </summary>
    public PanelFormat panel;
    /// <summary>
    /// Fraction of the canvas the panel covers at rest. For example, 0.4 on a 1080 reference height
    /// gives offsetY = 648 for BotTop.
    /// </summary>
    public float givenPercent;
    public int pixelQuantity;
    /// <summary>
    /// Used as a per-frame SmoothStep factor clamped to 0..1. A value of 0.1 covers 2.8% of the
    /// remaining gap each frame, so the approach slows near the end and depends on frame rate.
    /// </summary>
    public float movementSpeed;
    public float offsetY;
    public float offsetX;
    public bool triggerAnimation;
    public MovementDirection direction;

    RectTransform panelTransform;
    CanvasScaler canvasScaler;

    #endregion
    #region methods
    void Awake()
    {
    }

    void Start()
    {
        // The parent must carry a CanvasScaler; without one, the branches below throw when they
        // read referenceResolution.
        canvasScaler = transform.parent.GetComponent<CanvasScaler>();
        panelTransform = GetComponent<RectTransform>();

        if (direction == MovementDirection.BotTop)
        {
            if(panel == PanelFormat.Fullscreen)
            {
                offsetY = canvasScaler.referenceResolution.y;
                // The top edge is lowered by the whole canvas height; Update raises it back to 0.
                panelTransform.offsetMax = new Vector2(0, -offsetY);
            }
            else if (panel == PanelFormat.GivenPercent)
            {
                offsetY = canvasScaler.referenceResolution.y * (1 - givenPercent);
                Debug.Log("Offset Y = "+ offsetY);
                // Start displaces the panel by the full height and Update stops it at -offsetY,
                // leaving givenPercent of the height covered.
                panelTransform.offsetMax = new Vector2(0, -canvasScaler.referenceResolution.y);
            }
            else if(panel == PanelFormat.PixelQuantity)
            {

            }
        }
        else if (direction == MovementDirection.TopBot)
        {
            if(panel == PanelFormat.Fullscreen)
            {
                offsetY = canvasScaler.referenceResolution.y;
                // The bottom edge is raised by the full height; Update lowers it back to 0, or to
                // offsetY in percent mode.
                panelTransform.offsetMin = new Vector2(0, offsetY);
            }
            else if (panel == PanelFormat.GivenPercent)
            {
                offsetY = canvasScaler.referenceResolution.y * (1 - givenPercent);
                panelTransform.offsetMin = new Vector2(0, canvasScaler.referenceResolution.y);
            }
            else if(panel == PanelFormat.PixelQuantity)
            {

            }
        }
        else if (direction == MovementDirection.RightLeft)
        {
            if (panel == PanelFormat.Fullscreen)
            {
                offsetX = canvasScaler.referenceResolution.x;
                // The right edge is pulled in by the full width; Update eases it to 0, or to
                // -offsetX in percent mode.
                panelTransform.offsetMax = new Vector2(-offsetX, 0);
            }
            else if (panel == PanelFormat.GivenPercent)
            {
                offsetX = canvasScaler.referenceResolution.x * (1 - givenPercent);
                panelTransform.offsetMax = new Vector2(-canvasScaler.referenceResolution.x, 0);
            }
            else if (panel == PanelFormat.PixelQuantity)
            {

            }
        }
        else if (direction == MovementDirection.LeftRight)
        {
            if (panel == PanelFormat.Fullscreen)
            {
                offsetX = canvasScaler.referenceResolution.x;
                // The right edge is pushed out by the full width, or by givenPercent of it; in
                // both modes Update eases it back to 0.
                panelTransform.offsetMax = new Vector2( offsetX, 0);
            }
            else if (panel == PanelFormat.GivenPercent)
            {
                offsetX = canvasScaler.referenceResolution.x * (givenPercent);
                panelTransform.offsetMax = new Vector2(offsetX, 0);
            }
            else if (panel == PanelFormat.PixelQuantity)
            {

            }
        }
    }

    /// <summary>
    /// Has no end condition: the offsets keep being rewritten every frame after the panel settles.
    /// </summary>
    void Update()
    {
        if (direction == MovementDirection.BotTop)
        {
            if(panel == PanelFormat.Fullscreen)
            {
                // Example: from -1080 with movementSpeed 0.1, the first frame reaches about -1050.
                panelTransform.offsetMax = new Vector2(0, Mathf.SmoothStep(panelTransform.offsetMax.y, 0, movementSpeed));
            }
            else if(panel == PanelFormat.GivenPercent)
            {
                panelTransform.offsetMax = new Vector2(0, Mathf.SmoothStep(panelTransform.offsetMax.y, -offsetY, movementSpeed));
            }
            
        }
        else if (direction == MovementDirection.TopBot)
        {
            if(panel == PanelFormat.Fullscreen)
            {
                panelTransform.offsetMin = new Vector2(0, Mathf.SmoothStep(panelTransform.offsetMin.y, 0, movementSpeed));
            }
            else if (panel == PanelFormat.GivenPercent)
            {
                panelTransform.offsetMin = new Vector2(0, Mathf.SmoothStep(panelTransform.offsetMin.y, offsetY, movementSpeed));
            }
            
        }
        else if (direction == MovementDirection.RightLeft)
        {
            if (panel == PanelFormat.Fullscreen)
            {
                panelTransform.offsetMax = new Vector2(Mathf.SmoothStep(panelTransform.offsetMax.x, 0, movementSpeed), 0);
            }
            else if (panel == PanelFormat.GivenPercent)
            {
                panelTransform.offsetMax = new Vector2(Mathf.SmoothStep(panelTransform.offsetMax.x, -offsetX, movementSpeed), 0);
            }

        }
        else if (direction == MovementDirection.LeftRight)
        {
            if (panel == PanelFormat.Fullscreen)
            {
                panelTransform.offsetMax = new Vector2(Mathf.SmoothStep(panelTransform.offsetMax.x, 0, movementSpeed), 0);
            }
            else if (panel == PanelFormat.GivenPercent)
            {
                panelTransform.offsetMax = new Vector2(Mathf.SmoothStep(panelTransform.offsetMax.x, 0, movementSpeed), 0);
            }
        }
    }

    IEnumerator MovePanel(bool show)
    {
        if (show == true)
        {
            
        }


        yield return null;
    }
    #endregion
    /// <summary>
    /// Selects which offset edge Start displaces and Update eases back.
    /// </summary>
    public enum MovementDirection
    {
        BotTop, TopBot, RightLeft, LeftRight
    }

    public enum PanelFormat
    {
        Fullscreen, GivenPercent, PixelQuantity
    }
}
