/*
 * Caches this object's CanvasScaler in a private field when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResponsiveCanvas : MonoBehaviour
{
    CanvasScaler canvasScaler;
    // Use this for initialization
    void Start()
    {
        canvasScaler = GetComponent<CanvasScaler>();
    }
}
