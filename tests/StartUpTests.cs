/*
 * Checks the InfoHub scene alone: the online check, the version comparison, removal of older
 * version folders and the first choice of language. Start resets the player and registers an
 * InfoHub for the given host plus two empty next scenes, so each call acts as a new launch on the
 * same data folder and returns the online status.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartUpTests : AppTest
{
    InfoHub.OnlineState Start(string host, bool languageDependent = false)
    {
        Player.Reset();
        // The EN_ scene is the next scene in the language-dependent case, whose name starts with
        // the language code.
        SceneManager.Register("InfoHub", () => AppScenes.InfoHubScene(host).Set("languageDependent", languageDependent));
        SceneManager.Register("01_NewLoadingScene", () => { });
        SceneManager.Register("EN_01_NewLoadingScene", () => { });
        SceneManager.LoadScene(0, LoadSceneMode.Single);
        Assert.True(AppScenes.Settle());
        return InfoHub.onlineStatus;
    }

    [Fact]
    public void InfoHubChecksTheVersionAndLoadsTheNextScene()
    {
        Serve("version.txt", "online");
        // Folders of older versions are made first; only the current v3 folder must remain after
        // the start.
        foreach (string old in new[] { "v0", "v1", "v2" })
        {
            Directory.CreateDirectory(Path.Combine(root, "data", old));
        }

        Assert.Equal(InfoHub.OnlineState.Online, Start(Host));
        Assert.False(Directory.Exists(Path.Combine(root, "data/v0")) || Directory.Exists(Path.Combine(root, "data/v1")) || Directory.Exists(Path.Combine(root, "data/v2")));
        Assert.True(Directory.Exists(Local));
        Assert.Equal((InfoHub.VersionLocation.Server, InfoHub.VersionComparison.Different), (InfoHub.versionLoc, InfoHub.versionStatus));
        Assert.Equal("01_NewLoadingScene", SceneManager.loadedScene);

        // A local version.txt equal to the server's reads as Local and Same.
        File.WriteAllText(Path.Combine(Local, "version.txt"), "online");
        Start(Host, true);
        Assert.Equal((InfoHub.VersionLocation.Local, InfoHub.VersionComparison.Same), (InfoHub.versionLoc, InfoHub.versionStatus));
        Assert.Equal("EN_01_NewLoadingScene", SceneManager.loadedScene);

        File.WriteAllText(Path.Combine(Local, "version.txt"), "old");
        Start(Host);
        Assert.Equal(InfoHub.VersionComparison.Different, InfoHub.versionStatus);

        // An address with no version file gives Offline, and the app still goes on to the loading
        // scene.
        Assert.Equal(InfoHub.OnlineState.Offline, Start(Host + "/nothing"));
        Assert.Equal("01_NewLoadingScene", SceneManager.loadedScene);
    }

    [Fact]
    public void FirstStartPicksTheSystemLanguage()
    {
        Application.systemLanguage = SystemLanguage.German;
        Start(Host);
        Assert.Equal((1, "DE_"), (PlayerPrefs.GetInt("Language"), InfoHub.currentLangShortCode));

        InfoHub.langShortCodes.Clear();
        // A later start with another system language keeps the saved German choice.
        Application.systemLanguage = SystemLanguage.French;
        Start(Host);
        Assert.Equal((1, "DE_"), (PlayerPrefs.GetInt("Language"), InfoHub.currentLangShortCode));

        // A new device.
        Directory.Delete(Path.Combine(root, "data"), true);
        // With the data folder gone, French is not picked; the start falls back to index 0, EN_.
        InfoHub.langShortCodes.Clear();
        Start(Host);
        Assert.Equal((0, "EN_"), (PlayerPrefs.GetInt("Language"), InfoHub.currentLangShortCode));
    }
}
