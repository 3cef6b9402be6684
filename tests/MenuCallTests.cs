using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuCallTests : AppTest
{
    public MenuCallTests()
    {
        ServeContent();
        StartApp();
    }

    [Fact]
    public void GetLocalAssetBundlesXmlsAndXmlsOnHardrive()
    {
        // Tapped twice, and the reply checked is the second one, which still lists the bundle
        // once.
        Tap("uniwebview://GetLocalAssetBundles");
        Tap("uniwebview://GetLocalAssetBundles");
        Tap("uniwebview://GetLocalXmls");
        Tap("uniwebview://XmlsOnHardrive");

        Assert.Equal("GetLocalAssetBundles('[uniwebview://LoadAssetBundle?bundleName=carsbundle&bundleScene=carsScene,cars.jpg]')", View.scripts[^3]);
        // The GetLocalXmls reply names the three downloaded lists joined by !-!, two separators
        // for three names, and leaves out the current_ copies.
        string xmls = View.scripts[^2];
        Assert.True(xmls.Contains("html.xml") && xmls.Contains("androidBasicBundles.xml") && xmls.Contains("videos_EN_.xml"), xmls);
        Assert.DoesNotContain("current_", xmls);
        Assert.Equal(2, xmls.Split("!-!").Length - 1);
        Assert.Equal("XmlsOnHardrive(true)", View.scripts[^1]);
    }

    [Fact]
    public void DeleteSingleAssetBundlesDeletesOnlyTheListedContent()
    {
        // evil.xml lists ../x, a file above the device folder; deleting its content must leave
        // that file alone.
        File.WriteAllText(Path.Combine(root, "data/x"), "outside");
        File.WriteAllText(Path.Combine(Local, "evil.xml"), List("../x"));

        Tap("uniwebview://DeleteSingleAssetBundles?xmls=videos_EN_.xml!-!evil.xml");

        // Only the videos list's files go, together with the list and its current_ copy; HTML
        // files from another list stay.
        Assert.False(File.Exists(Path.Combine(Local, "Videos/cars.mp4")));
        Assert.False(File.Exists(Path.Combine(Local, "videos_EN_.xml")) || File.Exists(Path.Combine(Local, "current_videos_EN_.xml")));
        Assert.True(File.Exists(Path.Combine(Local, "HTML/EN_index.html")));
        Assert.True(File.Exists(Path.Combine(root, "data/x")));
    }

    [Fact]
    public void DeleteDownloadedFilesDownloadsAgain()
    {
        // A stray file shows the whole device folder is cleared before the content is fetched
        // again.
        File.WriteAllText(Path.Combine(Local, "stale.txt"), "stale");
        Tap("uniwebview://DeleteDownloadedFiles");

        Assert.False(File.Exists(Path.Combine(Local, "stale.txt")));
        Assert.True(File.Exists(Path.Combine(Local, "Videos/cars.mp4")));
        Assert.Equal(MenuUrl("EN_"), View.Url);
    }

    [Fact]
    public void SetLanguageShowsTheMenuOfThatLanguage()
    {
        // Language index 1 gives the DE_ code and the German menu.
        Tap("uniwebview://SetLanguage?language=1");

        Assert.Equal("DE_", InfoHub.currentLangShortCode);
        Assert.Equal(MenuUrl("DE_"), View.Url);
    }

    [Fact]
    public void DecipherListDownloadsTheListedXmls()
    {
        Serve("extra.xml", List("Extra/a.txt"));
        Serve("Extra/a.txt", "extra");
        // Besides the named extra list, the videos list changes on the server, and its new file is
        // fetched by the same call.
        Serve("videos_EN_.xml", List("Videos/cars.mp4", "Videos/more.mp4"));
        Serve("Videos/more.mp4", "more");

        Tap("uniwebview://DecipherList?DLC=extra.xml");

        Assert.Equal("extra.xml", PlayerPrefs.GetString("DLC"));
        Assert.Equal("extra", File.ReadAllText(Path.Combine(Local, "Extra/a.txt")));
        Assert.True(File.Exists(Path.Combine(Local, "Videos/more.mp4")) && File.Exists(Path.Combine(Local, "current_extra.xml")));
        Assert.Equal(MenuUrl("EN_"), View.Url);
    }

    [Fact]
    public void CheckServerAccessTellsThePageOnlineOnlyForTheExactText()
    {
        Tap("uniwebview://CheckServerAccess");
        Assert.Equal("CheckServerAccess('Online')", View.scripts[^1]);

        // A trailing space in version.txt is enough to report Offline.
        Serve("version.txt", "online ");
        Tap("uniwebview://CheckServerAccess");
        Assert.Equal("CheckServerAccess('Offline')", View.scripts[^1]);
    }

    [Fact]
    public void LoadAssetBundleSavesTheNamesAndOpensTheArScenes()
    {
        View.Load("uniwebview://LoadAssetBundle?bundleName=carsbundle&bundleScene=carsScene");
        // One frame after the call the names are saved and the in-between AR scene is loaded.
        Player.Frame();

        Assert.Equal(("carsbundle", "carsScene"), (PlayerPrefs.GetString("AssetBundleName"), PlayerPrefs.GetString("AssetBundleScene")));
        Assert.Equal("ArInBetweenScene", SceneManager.loadedScene);
    }
}
