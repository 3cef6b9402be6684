using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one global player, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the app: the player, the statics and the device are reset, with a content
/// server folder and a device folder of the test's own.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected readonly string root = Directory.CreateTempSubdirectory("app").FullName;
    protected string Host => new Uri(Path.Combine(root, "server")).AbsoluteUri;
    protected string ServerFolder => Path.Combine(root, "server/services/Client_Company/App/v3");
    protected string Local => Path.Combine(root, "data/v3");

    protected AppTest() => FreshStart();

    /// <summary>The app starts anew on the same device: the folders stay.</summary>
    protected void FreshStart()
    {
        Player.Reset();
        ManageDownloads.currentHtml = ManageDownloads.Html.Loader;
        StartedAr.startedAr = false;
        InfoHub.onlineStatus = InfoHub.OnlineState.Offline;
        InfoHub.versionLoc = InfoHub.VersionLocation.Server;
        InfoHub.versionStatus = InfoHub.VersionComparison.Different;
        InfoHub.langShortCodes.Clear();
        InfoHub.bundleNames.Clear();
        InfoHub.sceneNames.Clear();
        InfoHub.imageNames.Clear();
        Application.persistentDataPath = Path.Combine(root, "data");
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Application.systemLanguage = SystemLanguage.English;
        Player.SetScreen(1080, 1920, 420, DeviceOrientation.Portrait);
    }

    public void Dispose()
    {
        Player.Reset();
        Directory.Delete(root, true);
    }

    protected void Serve(string path, string text)
    {
        string file = Path.Combine(ServerFolder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    protected static string List(params string[] files) => "<files>" + string.Concat(files.Select(f => "<file>" + f + "</file>")) + "</files>";

    /// <summary>The server's content lists and files, with a bundle and a video.</summary>
    protected void ServeContent()
    {
        Serve("version.txt", "online");
        Serve("html.xml", List("HTML/start.html", "HTML/EN_index.html", "HTML/DE_index.html"));
        Serve("androidBasicBundles.xml", List("AssetBundles/Android/Android", "AssetBundles/Android/Android.manifest",
            "AssetBundles/Android/carsbundle", "AssetBundles/Android/carsbundle.manifest"));
        Serve("videos_EN_.xml", List("Videos/cars.mp4", "../outside.txt"));
        foreach (string file in new[] { "HTML/start.html", "HTML/EN_index.html", "HTML/DE_index.html", "AssetBundles/Android/Android",
            "AssetBundles/Android/Android.manifest", "AssetBundles/Android/carsbundle", "AssetBundles/Android/carsbundle.manifest", "Videos/cars.mp4" })
        {
            Serve(file, file);
        }
        Serve("../outside.txt", "outside");
    }

    /// <summary>Starts the app with the program's scenes and runs it until it rests.</summary>
    protected void StartApp()
    {
        AppScenes.Register(Host);
        SceneManager.LoadScene(0, LoadSceneMode.Single);
        Assert.True(AppScenes.Settle());
    }

    protected static UniWebView View => (UniWebView)UnityEngine.Object.FindObjectOfType(typeof(UniWebView));

    protected static void Tap(string address)
    {
        View.Load(address);
        Assert.True(AppScenes.Settle());
    }

    protected string MenuUrl(string language) => "file://" + Local + "/HTML/" + language + "index.html";
}
