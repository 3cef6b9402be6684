// The start: plays the part of the Unity player on the engine stand-in. It sets the device, loads
// scene 0 and runs frames, then reads the user's and the device's actions from standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Program
{
    static int scriptsShown;
    /// <summary>
    /// Paired with scriptsShown, so each evaluated script is printed once. A different view, as
    /// made when WebView3 opens a new page, starts the count again from zero.
    /// </summary>
    static UniWebView lastView;

    public static int Main(string[] args)
    {
        // The default host is a file: URI of the content folder next to the program.
        string host = Setting(args, "--host", new Uri(Path.Combine(AppContext.BaseDirectory, "content")).AbsoluteUri);
        // The data folder is made absolute against the working directory at start.
        Application.persistentDataPath = Path.GetFullPath(Setting(args, "--data", "PersistentData"));
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Application.systemLanguage = SystemLanguage.English;
        // A 1080 by 1920 portrait phone at 420 dpi.
        Player.SetScreen(1080, 1920, 420, DeviceOrientation.Portrait);

        // Scenes must be registered before index 0 can be loaded.
        AppScenes.Register(host);
        SceneManager.LoadScene(0, LoadSceneMode.Single);
        Settle();

        for (string line; (line = Console.ReadLine()) != null;)
        {
            // The line splits into at most two parts, so the argument keeps its spaces. For
            // example, "press PlayButton" gives the command press and the argument PlayButton. A
            // blank line gives no words and falls through to the help text.
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1] : "";
            switch (words.Length == 0 ? "" : words[0])
            {
                case "tap":
                    ((UniWebView)UnityEngine.Object.FindObjectOfType(typeof(UniWebView)))?.Load(argument);
                    break;
                case "found":
                case "lost":
                    ((TrackableBehaviour)UnityEngine.Object.FindObjectOfType(typeof(TrackableBehaviour)))
                        ?.SetStatus(words[0] == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NO_POSE);
                    break;
                case "press":
                    // A missing object, or one without a Button, does nothing.
                    GameObject.Find(argument)?.GetComponent<Button>()?.onClick.Invoke();
                    break;
                case "wait":
                    // The invariant culture makes "0.5" parse on any locale. A malformed number
                    // throws and ends the program.
                    Player.RunSeconds(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("Commands: tap uniwebview://..., found, lost, press <object>, wait <seconds>, quit");
                    // continue skips Settle, so the help text is not followed by the state.
                    continue;
            }
            Settle();
        }
        return 0;
    }

    static string Setting(string[] args, string name, string fallback)
    {
        int index = Array.IndexOf(args, name);
        // The name counts only if a value follows it. "--data" as the last argument falls back to
        // the default.
        return index >= 0 && index + 1 < args.Length ? args[index + 1] : fallback;
    }

    /// <summary>Runs frames until nothing is left to do (at most ten seconds), then shows the state.</summary>
    static void Settle()
    {
        AppScenes.Settle();
        UniWebView view = (UniWebView)UnityEngine.Object.FindObjectOfType(typeof(UniWebView));
        Console.WriteLine("> scene: " + SceneManager.loadedScene);
        Console.WriteLine("> page: " + (view == null ? "(none)" : view.Url));
        if (view != null)
        {
            scriptsShown = view == lastView ? scriptsShown : 0;
            lastView = view;
            foreach (string script in view.scripts.Skip(scriptsShown))
            {
                Console.WriteLine("> script: " + script);
            }
            scriptsShown = view.scripts.Count;
        }
        // Video and button lines print only while a VideoPlayer exists, which in these scenes
        // means carsScene.
        UnityEngine.Video.VideoPlayer video = (UnityEngine.Video.VideoPlayer)UnityEngine.Object.FindObjectOfType(typeof(UnityEngine.Video.VideoPlayer));
        if (video != null)
        {
            Console.WriteLine("> video: " + (video.isPlaying ? "playing " : "not playing ") + video.url + " (" + video.renderMode + ")");
            Console.WriteLine("> buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType(typeof(Button)).Select(b => b.name)));
        }
    }
}
