/*
 * Checks the AR flow from the menu: a LoadAssetBundle tap, the chain of scenes that follows, and
 * what a marker found or lost does to the bundle scene's model, car, hint, sound and shared video
 * buttons. The constructor gives every test a served and fully downloaded first start. Open is the
 * common entry: it runs until the player is idle while recording each scene change and the last
 * seen progress bar width, so the tests can check the whole path afterwards. Markers are driven by
 * TrackableBehaviour.SetStatus and time by Player frames.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;
using Xunit;

public class ArTests : AppTest
{
    /// <summary>
    /// Scenes in the order seen during Open; a scene is added only when it differs from the last
    /// entry, so one that stays loaded for many frames counts once, but a reload after another
    /// scene counts again.
    /// </summary>
    readonly List<string> scenes = new List<string>();
    /// <summary>
    /// Width of the object named ProgressBar, kept from the previous frame whenever the bar is not
    /// in the scene, so it holds the value from just before the loading scene was left.
    /// </summary>
    float barWidth;

    public ArTests()
    {
        // Every test opens on the menu after a first start, with the bundle and video already on
        // the device.
        ServeContent();
        StartApp();
    }

    /// <summary>Taps LoadAssetBundle and runs until the app rests, noting each scene and the bar's width.</summary>
    void Open(string bundle, string scene)
    {
        View.Load("uniwebview://LoadAssetBundle?bundleName=" + bundle + "&bundleScene=" + scene);
        Assert.True(Player.RunUntil(() =>
        {
            if (scenes.Count == 0 || scenes[^1] != SceneManager.loadedScene)
            {
                scenes.Add(SceneManager.loadedScene);
            }
            GameObject bar = GameObject.Find("ProgressBar");
            barWidth = bar != null ? bar.GetComponent<RectTransform>().sizeDelta.x : barWidth;
            return Player.idle;
        }));
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void LoadAssetBundleOpensTheBundlesScene()
    {
        Open("carsbundle", "carsScene");

        // The in-between scene, the loading scene and the bundle's scene come twice after the
        // first loading scene; ten more frames then show that carsScene stays loaded.
        Assert.Equal(new[] { "01_NewLoadingScene", "ArInBetweenScene", "AR_LoadingScene", "carsScene", "ArInBetweenScene", "AR_LoadingScene", "carsScene" }, scenes);
        Player.RunFrames(10);
        Assert.Equal("carsScene", SceneManager.loadedScene);
    }

    [Fact]
    public void TheBarFills_AndABundleWithNoFileIsLoggedAndNoSceneLoads()
    {
        // With startedAr already set and a scene name the bundle lacks, the app rests on the
        // loading scene with the bar at its full 800.
        StartedAr.startedAr = true;
        Open("carsbundle", "noScene");
        Assert.Equal("AR_LoadingScene", SceneManager.loadedScene);
        Assert.Equal(800, barWidth);

        // A bundle name with no downloaded file, put straight into PlayerPrefs, must give a log
        // line starting with Error and naming it, while the loading scene stays.
        PlayerPrefs.SetString("AssetBundleName", "nobundle");
        PlayerPrefs.SetString("AssetBundleScene", "carsScene");
        SceneManager.LoadScene("AR_LoadingScene");
        Assert.True(AppScenes.Settle());
        Assert.Equal("AR_LoadingScene", SceneManager.loadedScene);
        Assert.Contains(Player.log, line => line.StartsWith("Error: ") && line.Contains("nobundle"));
    }

    [Fact]
    public void TheMarkerShowsAndHidesItsObjects()
    {
        Open("carsbundle", "carsScene");
        TrackableBehaviour marker = Find<TrackableBehaviour>("Marker");
        GameObject model = GameObject.Find("Model");
        Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
        Assert.Equal(2, renderers.Length);
        // Both renderers under the model start disabled, before any marker status is set.
        Assert.All(renderers, r => Assert.False(r.enabled));

        // After TRACKED and one frame, the car and video show, the hint hides, Drive fires once,
        // the marker's sound plays and the model hangs under the marker at (1, 2, 3).
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Player.Frame();
        Assert.True(Find<MarkerEvents>("Marker").tracking);
        Assert.True(GameObject.Find("Car") != null && GameObject.Find("Video") != null && GameObject.Find("ScanHint") == null);
        Assert.Equal(new[] { "Drive" }, Find<Animator>("Car").triggers);
        Assert.True(Find<AudioSource>("Marker").isPlaying);
        Assert.Equal(marker.transform, model.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3).ToString(), model.transform.position.ToString());
        Assert.All(renderers, r => Assert.True(r.enabled));

        // Kept in a local because the car can no longer be found by name once the marker is lost.
        Animator car = Find<Animator>("Car");
        marker.SetStatus(TrackableBehaviour.Status.NO_POSE);
        Assert.False(Find<MarkerEvents>("Marker").tracking);
        Assert.True(GameObject.Find("Car") == null && GameObject.Find("ScanHint") != null);
        Assert.All(renderers, r => Assert.False(r.enabled));

        // Tracking again leaves a single Drive in the trigger list.
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.Equal(new[] { "Drive" }, car.triggers);

        // A marker made after the scene loaded still reacts after one frame.
        MarkerEvents unheard = AppScenes.Make("Unheard", null, typeof(TrackableBehaviour), typeof(MarkerEvents)).GetComponent<MarkerEvents>();
        Player.Frame();
        unheard.GetComponent<TrackableBehaviour>().SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(unheard.tracking);
    }

    [Fact]
    public void TheMarkersVideoPlaysThroughTheSharedButtons()
    {
        Open("carsbundle", "carsScene");
        GameObject play = GameObject.Find("PlayButton");
        Find<TrackableBehaviour>("Marker").SetStatus(TrackableBehaviour.Status.TRACKED);
        Player.Frame();

        ShareCanvas share = Find<ShareCanvas>("ShareCanvas");
        VideoPlayer player = Find<VideoPlayer>("Video");
        // Once tracked, the shared canvas points at this marker's VideoPath and shows pause
        // instead of play.
        Assert.Equal(Find<VideoPath>("Video"), share.vidScript);
        Assert.True(GameObject.Find("PlayButton") == null && GameObject.Find("PauseButton") != null);
        // Doubled slashes are collapsed before comparing; the url points into the downloaded
        // Videos folder.
        Assert.Equal(Path.Combine(Local, "Videos/cars.mp4"), player.url.Replace("//", "/"));
        Assert.True(File.Exists(player.url) && player.isPlaying);

        void Press(string button) => Find<Button>(button).onClick.Invoke();
        Press("PauseButton");
        Assert.False(player.isPlaying);
        share.PlayThisVideo();
        Assert.True(player.isPlaying);
        // FullScreenButton toggles the render mode between CameraNearPlane and MaterialOverride.
        Press("FullScreenButton");
        Assert.Equal(VideoRenderMode.CameraNearPlane, player.renderMode);
        Press("FullScreenButton");
        Assert.Equal(VideoRenderMode.MaterialOverride, player.renderMode);
        Press("PauseButton");
        Press("ReplayButton");
        Assert.True(player.isPlaying);

        Find<TrackableBehaviour>("Marker").SetStatus(TrackableBehaviour.Status.NO_POSE);
        // Losing the only tracked marker clears the shared video.
        Assert.Null(share.vidScript);

        // A second marker found after the first keeps the buttons when the first is lost.
        GameObject second = AppScenes.Make("Marker2", null, typeof(TrackableBehaviour), typeof(MarkerEvents), typeof(VideoPlayer), typeof(VideoPath));
        // The second marker gets the same canvas and the same play and pause buttons as the first.
        second.AddComponent<SelectThisVideo>().Set("shareCanvas", share)
            .Set("playButton", play).Set("pauseButton", GameObject.Find("PauseButton"));
        Player.Frame();
        Find<TrackableBehaviour>("Marker").SetStatus(TrackableBehaviour.Status.TRACKED);
        second.GetComponent<TrackableBehaviour>().SetStatus(TrackableBehaviour.Status.TRACKED);
        // Order matters: the first marker is found, then the second, then the first is lost; the
        // canvas must end on the second marker's VideoPath instead of being cleared.
        Find<TrackableBehaviour>("Marker").SetStatus(TrackableBehaviour.Status.NO_POSE);
        Assert.Equal(second.GetComponent<VideoPath>(), share.vidScript);
    }
}
