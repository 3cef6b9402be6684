using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The marker's video: plays the downloaded file named by videoFile (below InfoHub.localPath)
/// through the VideoPlayer on this object.
/// </summary>
public class VideoPath : MonoBehaviour
{
    [SerializeField] private string videoFile;

    private VideoPlayer videoPlayer;

    private void Awake()
    {
        videoPlayer = GetComponent<VideoPlayer>();
        videoPlayer.url = InfoHub.localPath + videoFile;
    }

    public void PlayVideo()
    {
        videoPlayer.Play();
    }

    public void PauseVideo()
    {
        videoPlayer.Pause();
    }

    public void StopVideo()
    {
        videoPlayer.Stop();
    }

    public void FullScreenVideo()
    {
        // Switches between drawing on the object and drawing over the whole screen.
        if (videoPlayer.renderMode == VideoRenderMode.CameraNearPlane)
        {
            videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
        }
        else
        {
            videoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
        }
    }
}
