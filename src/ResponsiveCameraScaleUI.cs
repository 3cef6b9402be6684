/*
 * Rescales this canvas's CanvasScaler reference resolution and its direct children's anchored
 * positions. It follows the size class and aspect published by CameraMovementSnapV2 on the
 * MainCamera. Start records the authored reference resolution and each child's anchored position.
 * Each fixed step rebuilds four scale factors and picks the one for the current class, then writes
 * the resolution and positions as multiples of the recorded values, so repeated steps do not
 * compound.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ResponsiveCameraScaleUI : MonoBehaviour
{
    private CameraMovementSnapV2 mainCamScr;
    public string responsiveBreakPoint = "s";
    /// <summary>
    /// Base scales for xl, l, m and s in that order; at least four entries are required.
    /// </summary>
    public List<float> Breakpoints = new List<float>()
    {
        1f,
        1f,
        1f,
        1f
    };


    public float multiplyer = 1.05f;
    public float scalvarMultiplyer = 1f;
    public float posvarMultiplyer = 1f;
    float[] scaleval;
    public float aspect;
    private int[] mainAppAspectRes = { 1920, 1080 };
    Vector3 startPos;
    public float aspectCorrection;
    public PieceType pieceType;
    List<float> zMultiplyerFix;

    Dictionary<GameObject, Vector3> childObjects = new Dictionary<GameObject, Vector3>();

    private void Start()
    {
        mainAppAspectRes[0] = Mathf.RoundToInt(GetComponent<CanvasScaler>().referenceResolution[0]);
        mainAppAspectRes[1] = Mathf.RoundToInt(GetComponent<CanvasScaler>().referenceResolution[1]);
        // Throws if no object is tagged MainCamera. If that object has no CameraMovementSnapV2,
        // mainCamScr stays null and FixedUpdate does nothing.
        mainCamScr = GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<CameraMovementSnapV2>();
        foreach (Transform child in GetComponent<RectTransform>())
        {
            // Only the direct children present at start are recorded.
            childObjects.Add(child.gameObject, child.GetComponent<RectTransform>().anchoredPosition);
        }
        startPos = GetComponent<RectTransform>().localPosition;
    }
    void FixedUpdate()
    {
        if(mainCamScr)
        {
            aspect = mainCamScr.screenAspect;
            // Half the aspect's excess over 16:9 is added to every factor. Example: an aspect of
            // 2.0 adds about 0.111.
            aspectCorrection = ((aspect - 1.778302f) / 2);
            // With multiplyer 1.05 and all multipliers and breakpoints at 1, the factors for xl,
            // l, m and s are about 0.907, 0.952, 1 and 1.05 before correction. Note that
            // scalvarMultiplyer does not apply to m.
            scaleval = new float[]
            {
                (Breakpoints[0] / (multiplyer * multiplyer) * scalvarMultiplyer) + aspectCorrection, (Breakpoints[1] / multiplyer * scalvarMultiplyer) + aspectCorrection, Breakpoints[2] + aspectCorrection, Breakpoints[3] * multiplyer * scalvarMultiplyer + aspectCorrection
            };
            responsiveBreakPoint = mainCamScr.responsiveBreakPoint;

            // If the class matches none of the four, the resolution is left alone and the children
            // use the xl factor.
            int selectedval = 0;

            if (responsiveBreakPoint == "xl")
            {
                GetComponent<CanvasScaler>().referenceResolution = new Vector2(mainAppAspectRes[0] * scaleval[0], mainAppAspectRes[1] * scaleval[0]);
                selectedval = 0;
            }
            else if (responsiveBreakPoint == "l")
            {
                GetComponent<CanvasScaler>().referenceResolution = new Vector2(mainAppAspectRes[0] * scaleval[1], mainAppAspectRes[1] * scaleval[1]);
                selectedval = 1;
            }
            else if (responsiveBreakPoint == "m")
            {
                GetComponent<CanvasScaler>().referenceResolution = new Vector2(mainAppAspectRes[0] * scaleval[2], mainAppAspectRes[1] * scaleval[2]);
                selectedval = 2;
            }
            else if (responsiveBreakPoint == "s")
            {
                GetComponent<CanvasScaler>().referenceResolution = new Vector2(mainAppAspectRes[0] * scaleval[3], mainAppAspectRes[1] * scaleval[3]);
                selectedval = 3;
            }

            foreach (var child in childObjects)
            {
                // Only x and y are scaled from the recorded values; z is kept.
                child.Key.GetComponent<RectTransform>().anchoredPosition = new Vector3(child.Value.x * (scaleval[selectedval] * posvarMultiplyer), child.Value.y * (scaleval[selectedval] * posvarMultiplyer), child.Value.z);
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
