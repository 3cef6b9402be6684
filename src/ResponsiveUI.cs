/*
 * Adapts a UI piece to the screen that CameraMovementSnapV2 on the MainCamera reports. Start
 * stores the piece's local position and its direct children's world positions. Each fixed step
 * shifts the piece along local x by an aspect-based correction, and with setPosition on, TopLeft
 * and TopRight pieces also move each child by a per-child multiple of that correction. It then
 * scales either each child or the whole piece by the factor for the current size class. Positions
 * are recomputed from the stored start values, so they follow the aspect without drifting.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ResponsiveUI : MonoBehaviour
{
    private CameraMovementSnapV2 mainCamScr;
    public string responsiveBreakPoint = "s";
    /// <summary>
    /// Gives factors of 1/m² for xl, 1/m for l, 1 for m and m for s. With 1.05 and
    /// scalvarMultiplyer 1 these are about 0.907, 0.952, 1 and 1.05.
    /// </summary>
    public float multiplyer = 1.05f;
    public float scalvarMultiplyer = 1f;
    float[] scaleval;
    public float aspect;
    Vector3 startPos;
    public float aspectCorrection;
    public bool lockCanvasScale;
    public int[] mainAppAspectRes = {1920,1080};
    public PieceType pieceType;
    /// <summary>
    /// Per-child factors in child order; children beyond the end of the list are not moved.
    /// </summary>
    public List<float> zMultiplyerFix;
    /// <summary>
    /// Added weight on the aspect excess when the aspect is wider than about 16:9; the default of
    /// -200 damps the shift.
    /// </summary>
    public float widefixmultiply = -200;
    public bool setPosition = true;

    Dictionary<GameObject, Vector3> childObjects = new Dictionary<GameObject, Vector3>();

    private void Start()
    {
        mainCamScr = GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<CameraMovementSnapV2>();
        foreach (Transform child in GetComponent<RectTransform>())
        {
            // World positions are stored here, and the TopLeft and TopRight branches reassign world
            // position from them.
            childObjects.Add(child.gameObject, child.position);
        }
        startPos = GetComponent<RectTransform>().localPosition;
    }
    void FixedUpdate()
    {
        if(mainCamScr)
        {
        scaleval = new float[]
        {
            (1 / (multiplyer * multiplyer) * scalvarMultiplyer), (1 / multiplyer * scalvarMultiplyer), 1, 1 * multiplyer * scalvarMultiplyer
        };
        
        aspect = mainCamScr.screenAspect;

        float widefix = 0;

        // Aspects at or below 1.779 use no wide fix.
        if(aspect > 1.779)
        {
            widefix = (aspect - 1.778f) * widefixmultiply;
        }
        else
        {
            Debug.Log("Smaller than 16/9");
        }

        // Example: an aspect of 2.0 gives 0.222 × 2.2 × 116 ≈ 56.7 plus a widefix of -44.4, about
        // 12.3. An aspect of 1.333 gives about -113.6, which moves the piece the other way.
        aspectCorrection = (((aspect - 1.778f) * 2.2f) * 116) + widefix;

        if(setPosition)
        {
        int childIndex = 0;
        // The correction is subtracted from the start position, so a positive value moves the
        // piece toward negative local x.
        transform.localPosition = startPos- new Vector3(aspectCorrection, 0, 0);
        if (pieceType == PieceType.TopLeft)
        {
            foreach (var child in childObjects)
            {
                if (zMultiplyerFix.Count > childIndex)
                {
                    // Each child returns to its stored world position, offset by its own factor
                    // times the correction.
                    child.Key.GetComponent<RectTransform>().position = child.Value + new Vector3((zMultiplyerFix[childIndex] * aspectCorrection), 0, 0);
                }
                childIndex++;

            }
        }
        else if (pieceType == PieceType.TopRight)
        {
            foreach (var child in childObjects)
            {
                if (zMultiplyerFix.Count > childIndex)
                {
                    child.Key.GetComponent<RectTransform>().position = child.Value + new Vector3((zMultiplyerFix[childIndex] * aspectCorrection), 0, 0);
                }
                childIndex++;

            }
        }
        }
        responsiveBreakPoint = mainCamScr.responsiveBreakPoint;
        // When locked, each child is scaled instead of the piece itself. In either mode an
        // unmatched class leaves the scale unchanged.
        if (lockCanvasScale)
        {
            if (responsiveBreakPoint == "xl")
            {
                foreach (KeyValuePair<GameObject, Vector3> child in childObjects)
                {
                    child.Key.GetComponent<RectTransform>().localScale = new Vector3((scaleval[0]), (scaleval[0]), (scaleval[0]));
                }
            }
            else if (responsiveBreakPoint == "l")
            {
                foreach (KeyValuePair<GameObject, Vector3> child in childObjects)
                {
                    child.Key.GetComponent<RectTransform>().localScale = new Vector3((scaleval[1]), (scaleval[1]), (scaleval[1]));
                }
            }
            else if (responsiveBreakPoint == "m")
            {
                foreach (KeyValuePair<GameObject, Vector3> child in childObjects)
                {
                    child.Key.GetComponent<RectTransform>().localScale = new Vector3((scaleval[2]), (scaleval[2]), (scaleval[2]));
                }
            }
            else if (responsiveBreakPoint == "s")
            {
                foreach (KeyValuePair<GameObject, Vector3> child in childObjects)
                {
                    child.Key.GetComponent<RectTransform>().localScale = new Vector3((scaleval[3]), (scaleval[3]), (scaleval[3]));
                }
            }
        }
        else
        {
            if (responsiveBreakPoint == "xl")
            {
                    GetComponent<RectTransform>().localScale = new Vector3((scaleval[0]), (scaleval[0]), (scaleval[0]));
            }
            else if (responsiveBreakPoint == "l")
                {
                    GetComponent<RectTransform>().localScale = new Vector3((scaleval[1]), (scaleval[1]), (scaleval[1]));
                }
            else if (responsiveBreakPoint == "m")
                {
                    GetComponent<RectTransform>().localScale = new Vector3((scaleval[2]), (scaleval[2]), (scaleval[2]));
                }
            else if (responsiveBreakPoint == "s")
                {
                    GetComponent<RectTransform>().localScale = new Vector3((scaleval[3]), (scaleval[3]), (scaleval[3]));
                }
        }
        }
    }

    [System.Serializable]
    public enum PieceType
    {
        TopLeft,
        TopRight,
        TopCenter
    }
}
