// The host's part: the app's scenes, built in code with the serialized values that the scenes
// would hold, registered with the engine stand-in in build order.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;

/// <summary>
/// Builds each scene in code and registers one builder per scene name. Program loads index 0 at
/// start, so the InfoHub builder has to be the first one registered.
/// </summary>
public static class AppScenes
{
    /// <summary>Sets a serialized field, as the scene file does before the script wakes.</summary>
    public static T Set<T>(this T component, string field, object value) where T : Component
    {
        // A private field declared in a base class is not returned through the derived type, so
        // the loop climbs the type chain. The first type that declares the field, starting from
        // the most derived, wins.
        for (Type type = component.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                // SetValue does not convert. A value of the wrong type, such as an array given for
                // a list field, throws here.
                info.SetValue(component, value);
                return component;
            }
        }
        // A misspelled field name stops the scene build here instead of leaving the field at its
        // default.
        throw new ArgumentException(component.GetType().Name + " has no field " + field);
    }

    /// <summary>An object under parent, with the given components; inactive ones wake when activated.</summary>
    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // The parent is set after the components are added. With the default null, the object
        // stays at the scene root.
        go.transform.parent = parent;
        return go;
    }

    /// <summary>Runs frames until nothing is left to do, at most ten seconds.</summary>
    public static bool Settle()
    {
        // Two frames always run before idle is checked, even if the player already reports idle.
        // Work that waits a frame, such as WebView3's OpenPage, therefore gets its turn.
        Player.RunFrames(2);
        // 600 frames stand for ten seconds at 60 frames a second. The bool from RunUntil is passed
        // on, so callers can tell a settled state from a timeout.
        return Player.RunUntil(() => Player.idle, 600);
    }

    /// <summary>Scene 0: the start-up check.</summary>
    public static InfoHub InfoHubScene(string host) => Make("InfoHub", null, typeof(InfoHub)).GetComponent<InfoHub>()
        .Set("languageList", new[] { SystemLanguage.English, SystemLanguage.German })
        .Set("host", host).Set("urlFolder", "services/Client_Company/App").Set("version", 3f)
        .Set("versionText", "version.txt").Set("splitter", "!-!").Set("loadLevel", "01_NewLoadingScene");

    /// <summary>
    /// Each builder is a closure that runs when its scene loads, so a scene's objects are made
    /// fresh on every load. The host string is captured for the InfoHub builder.
    /// </summary>
    public static void Register(string host)
    {
        SceneManager.Register("InfoHub", () => InfoHubScene(host));

        SceneManager.Register("01_NewLoadingScene", () =>
        {
            Make("WebView", null, typeof(WebView3));
            // Downloads is made before XmlReader, because ReadXmlContent looks up the
            // DownloadStuff object by type in its Awake.
            Make("Downloads", null, typeof(DownloadStuff));
            Make("XmlReader", null, typeof(ReadXmlContent));
            Make("Breakpoints", null, typeof(ResponsiveBreackpoints));
            Make("BundleLoader", null, typeof(LoadThisAssBundle));
            Make("ManageDownloads", null, typeof(ManageDownloads)).GetComponent<ManageDownloads>()
                .Set("menuHtml", "index.html").Set("loaderHtml", "start.html")
                .Set("downloadList", new System.Collections.Generic.List<string> { "html.xml", "androidBasicBundles.xml" });
        });

        SceneManager.Register("ArInBetweenScene", () => Make("InBetween", null, typeof(InBetweenArScene)));

        SceneManager.Register("AR_LoadingScene", () =>
        {
            // LoadBundleScene finds the ProgressAssetBundle by type in Start. The bar under this
            // 800 by 70 background is the one it moves.
            Make("Loader", null, typeof(LoadBundleScene));
            GameObject background = Make("ProgressBackground", null, typeof(RectTransform));
            background.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 70);
            Make("ProgressBar", background.transform, typeof(RectTransform), typeof(ProgressAssetBundle));
        });

        // carsScene is the scene that LoadBundleScene loads by the name saved under
        // AssetBundleScene, after the bundle has loaded.
        SceneManager.Register("carsScene", BuildCarsScene);
    }

    /// <summary>The bundle's scene: a marker that shows a video, a car and a model, and the video's buttons.</summary>
    static void BuildCarsScene()
    {
        Make("StartedAr", null, typeof(StartedAr));
        GameObject model = Make("Model", null, typeof(Renderer));
        model.transform.position = new Vector3(1, 2, 3);
        Make("Wheels", model.transform, typeof(Renderer));

        ShareCanvas share = Make("ShareCanvas", null, typeof(ShareCanvas)).GetComponent<ShareCanvas>();
        // The play and pause buttons are kept in variables because SelectThisVideo is given their
        // objects below. The other two buttons only need their click listeners.
        Button play = Make("PlayButton", share.transform, typeof(Button)).GetComponent<Button>();
        Button pause = Make("PauseButton", share.transform, typeof(Button)).GetComponent<Button>();
        play.onClick.AddListener(share.PlayThisVideo);
        pause.onClick.AddListener(share.PauseThisVideo);
        Make("FullScreenButton", share.transform, typeof(Button)).GetComponent<Button>().onClick.AddListener(share.FullScreenThisVideo);
        Make("ReplayButton", share.transform, typeof(Button)).GetComponent<Button>().onClick.AddListener(share.ReplayVideo);

        // This builder makes only one TrackableBehaviour, and Program's found and lost commands
        // find it by type.
        GameObject marker = Make("Marker", null, typeof(TrackableBehaviour), typeof(MarkerEvents), typeof(AudioSource));
        marker.transform.position = new Vector3(10, 0, 0);
        marker.GetComponent<TrackableBehaviour>().Set("trackableName", "cars");
        // VideoPath puts InfoHub.localPath in front of this relative file name to build the
        // player's url.
        GameObject video = Make("Video", marker.transform, typeof(VideoPlayer), typeof(VideoPath));
        video.GetComponent<VideoPath>().Set("videoFile", "Videos/cars.mp4");
        GameObject car = Make("Car", marker.transform, typeof(Animator));
        GameObject hint = Make("ScanHint", null);

        // The scripts are added after Make, so their fields can point at objects that exist by
        // now. The video and car are children of the marker; the hint is not.
        marker.AddComponent<ToggleOnMarker>().Set("toggleGOs", new[] { video, car }).Set("invertedGos", new[] { hint })
            .Set("playAnimationOnce", true).Set("animators", new[] { car.GetComponent<Animator>() }).Set("triggerNames", new[] { "Drive" });
        // SelectThisVideo gets the button GameObjects rather than their Button components. It
        // shares this marker's MarkerEvents with SwichParentDynamic below.
        marker.AddComponent<SelectThisVideo>().Set("markerEvents", marker.GetComponent<MarkerEvents>()).Set("shareCanvas", share)
            .Set("videoScript", video.GetComponent<VideoPath>()).Set("playButton", play.gameObject).Set("pauseButton", pause.gameObject);
        marker.AddComponent<SwichParentDynamic>().Set("unwantedChild", model).Set("markerEvents", marker.GetComponent<MarkerEvents>());
    }
}
