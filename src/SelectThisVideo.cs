using UnityEngine;

public class SelectThisVideo : MonoBehaviour
{
    [SerializeField] private MarkerEvents markerEvents;
    [SerializeField] private ShareCanvas shareCanvas;
    [SerializeField] private VideoPath videoScript;

    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject pauseButton;

    private void Start()
    {
        if (markerEvents == null)
            markerEvents = GetComponent<MarkerEvents>();

        if (videoScript == null)
            videoScript = GetComponent<VideoPath>();

        if (playButton == null)
            playButton = GameObject.Find("PlayButton");

        if (pauseButton == null)
            pauseButton = GameObject.Find("PauseButton");

        // Subscribes in Start, so state changes before that are missed.
        markerEvents.TrackingOn += MarkerFound;
        markerEvents.TrackingOff += MarkerLost;
    }

    private void MarkerFound()
    {
        // Handing over this video routes the shared play, pause and fullscreen buttons to it.
        shareCanvas.vidScript = videoScript;

        playButton.SetActive(false);
        pauseButton.SetActive(true);
    }

    private void MarkerLost()
    {
        // Only this marker's own video is taken back: another marker found since keeps the buttons.
        // With no video left, ShareCanvas's buttons throw until a marker is found again.
        if (shareCanvas.vidScript == videoScript)
            shareCanvas.vidScript = null;
    }
}
