/*
 * Forwards UI button calls to whichever VideoPath is currently set in vidScript; SelectThisVideo
 * assigns it when its marker is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareCanvas : MonoBehaviour
{
    public VideoPath vidScript;

    public void PauseThisVideo()
    {
        vidScript.PauseVideo();
    }

    public void PlayThisVideo()
    {
        vidScript.PlayVideo();
    }

    public void FullScreenThisVideo()
    {
        vidScript.FullScreenVideo();
    }

    public void ReplayVideo()
    {
        vidScript.StopVideo();
        vidScript.PlayVideo();
    }
}
