/*
 * Checks how the app copies content from the served folder into the device folder and which page
 * it shows meanwhile. FirstPage registers the scenes, loads scene 0 and stops as soon as the web
 * view has an address, so a test can see the first page before the downloads settle. The cases are
 * a first start, a second start, an interrupted first start, a new server version and a file that
 * fails and is tried again.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DownloadTests : AppTest
{
    /// <summary>
    /// The loader page shipped in StreamingAssets, shown on a first start before anything is
    /// downloaded.
    /// </summary>
    string LoaderUrl => Application.streamingAssetsPath + "/start.html";

    /// <summary>Loads scene 0 and runs until the first page shows; gives its address.</summary>
    string FirstPage()
    {
        AppScenes.Register(Host);
        SceneManager.LoadScene(0, LoadSceneMode.Single);
        Assert.True(Player.RunUntil(() => View != null && View.Url != null));
        return View.Url;
    }

    [Fact]
    public void FirstStartDownloadsTheContentAndEndsOnTheMenu()
    {
        ServeContent();
        Assert.Equal(LoaderUrl, FirstPage());
        Assert.True(File.Exists(LoaderUrl));
        UniWebView loader = View;
        // Waits for the loader's first SetProgress call before letting the app settle.
        Assert.True(Player.RunUntil(() => loader.scripts.Any(s => s.StartsWith("SetProgress("))));
        Assert.True(AppScenes.Settle());
        // The lists' own run has no listed files yet; the files' run counts 9 listed files and the
        // version file, so the page's percent starts at 0 and rises with each file.
        float[] percents = loader.scripts.Where(s => s.StartsWith("SetProgress(")).Select(s => float.Parse(s[12..^1], CultureInfo.InvariantCulture))
            .Where(float.IsFinite).ToArray();
        Assert.True(percents[0] == 0 && percents.Zip(percents[1..]).All(p => p.First < p.Second), string.Join(" ", percents));
        Assert.Equal(90, percents[^1], 2);

        // The lists, their files and the current_ copies of the lists all end up in the device
        // folder.
        foreach (string file in new[] { "html.xml", "androidBasicBundles.xml", "videos_EN_.xml", "HTML/EN_index.html",
            "AssetBundles/Android/carsbundle", "Videos/cars.mp4", "current_html.xml", "current_videos_EN_.xml" })
        {
            Assert.True(File.Exists(Path.Combine(Local, file)), file);
        }
        Assert.Equal("online", File.ReadAllText(Path.Combine(Local, "version.txt")));
        // The videos list names ../outside.txt; it must not be written one level above the device
        // folder.
        Assert.False(File.Exists(Path.Combine(root, "data/outside.txt")));
        Assert.Equal(MenuUrl("EN_"), View.Url);
        // Only one web view is left once the menu has replaced the loader.
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(UniWebView)));
    }

    [Fact]
    public void SecondStartShowsTheMenuAtOnce_AndAnInterruptedStartTheDownloadedLoader()
    {
        ServeContent();
        StartApp();
        // With the server's videos removed, a second start on the same version logs no failed
        // download, so it fetched none of them.
        Directory.Delete(Path.Combine(ServerFolder, "Videos"), true);

        FreshStart();
        Assert.Equal(MenuUrl("EN_"), FirstPage());
        Assert.True(AppScenes.Settle());
        Assert.DoesNotContain(Player.log, line => line.Contains("Couldn't download"));

        // The device folder is rebuilt with only a loader page, as if the first start stopped
        // early; the app then shows that downloaded loader instead of the shipped one and fetches
        // what is missing.
        Directory.Delete(Local, true);
        Directory.CreateDirectory(Path.Combine(Local, "HTML"));
        File.WriteAllText(Path.Combine(Local, "HTML/start.html"), "loader");
        Serve("Videos/cars.mp4", "video");
        FreshStart();
        Assert.Equal("file://" + Local + "/HTML/start.html", FirstPage());
        Assert.True(AppScenes.Settle());
        Assert.True(File.Exists(Path.Combine(Local, "Videos/cars.mp4")));
        Assert.Equal(MenuUrl("EN_"), View.Url);
    }

    [Fact]
    public void NewVersionDownloadsOnlyTheFilesOfAChangedList()
    {
        ServeContent();
        StartApp();
        // The version and the videos list change; the menu file also changes on the server but its
        // list does not, so the device keeps the old text, which Serve wrote as the file's own
        // path.
        Serve("version.txt", "version 4");
        Serve("videos_EN_.xml", List("Videos/cars.mp4", "Videos/new.mp4"));
        Serve("Videos/cars.mp4", "new cars video");
        Serve("Videos/new.mp4", "new video");
        Serve("HTML/EN_index.html", "changed menu");

        FreshStart();
        StartApp();
        Assert.Equal("new cars video", File.ReadAllText(Path.Combine(Local, "Videos/cars.mp4")));
        Assert.True(File.Exists(Path.Combine(Local, "Videos/new.mp4")));
        Assert.Equal("HTML/EN_index.html", File.ReadAllText(Path.Combine(Local, "HTML/EN_index.html")));
        Assert.Equal("version 4", File.ReadAllText(Path.Combine(Local, "version.txt")));
        Assert.Equal(File.ReadAllText(Path.Combine(Local, "videos_EN_.xml")), File.ReadAllText(Path.Combine(Local, "current_videos_EN_.xml")));
        Assert.Equal(MenuUrl("EN_"), View.Url);
    }

    [Fact]
    public void AMissingFileIsReportedToThePageAndTriedAgainThreeSecondsLater()
    {
        ServeContent();
        // With the video missing on the server, the page hears ErrorMessage with the file's name
        // and 1.
        File.Delete(Path.Combine(ServerFolder, "Videos/cars.mp4"));
        FirstPage();
        Assert.True(Player.RunUntil(() => View.scripts.Contains("ErrorMessage('Videos/cars.mp4', 1)")));
        float failedAt = Time.time;

        Serve("Videos/cars.mp4", "video");
        Assert.True(Player.RunUntil(() => File.Exists(Path.Combine(Local, "Videos/cars.mp4"))));
        // The file arrives 3 to 3.2 seconds of game time after the failure: the wait plus a few
        // frame steps.
        Assert.InRange(Time.time - failedAt, 3f, 3.2f);
        Assert.True(AppScenes.Settle());
        Assert.Equal(MenuUrl("EN_"), View.Url);
    }
}
