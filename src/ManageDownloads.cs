/*
 * Chooses which HTML page the web view shows and feeds the content download. On Awake it caches
 * the page names in statics, finds the scene's WebView3, DownloadStuff, ReadXmlContent and
 * ResponsiveBreackpoints objects, and subscribes to the two download events. When InfoHub found a
 * different version, it also fills the download list and starts DownloadContent. Page selection
 * runs at once and again on each download event, based on whether current_html.xml and the loader
 * HTML exist under InfoHub.localPath.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ManageDownloads : MonoBehaviour
{
    public enum Html
    {
        Loader,
        NewLoader,
        Menu
    };

    /// <summary>
    /// Static so that the static SwitchHtml and the event handlers share one record of the page
    /// shown.
    /// </summary>
    public static Html currentHtml;

    DownloadStuff downloadStuff;
    ReadXmlContent readXmlContent;
    

    private static ResponsiveBreackpoints responsiveBreakpoints;

    [SerializeField]
    private string menuHtml;
    [SerializeField]
    private string loaderHtml;

    private static WebView3 webView3;
    /// <summary>
    /// Copies of the serialized page names, set in Awake so the static SwitchHtml can reach them;
    /// SwitchHtml therefore needs Awake to have run.
    /// </summary>
    private static string menuString;
    private static string loaderString;

    /// <summary>
    /// Files requested on a first download; DecipherList replaces its contents from PlayerPrefs.
    /// </summary>
    [SerializeField]
    private List<string> downloadList = new List<string>();
    private List<string> temporaryList = new List<string>();

    private void Awake()
    {
        loaderString = loaderHtml;
        menuString = menuHtml;

        webView3 = (WebView3)FindObjectOfType(typeof(WebView3));

        downloadStuff = (DownloadStuff)FindObjectOfType(typeof(DownloadStuff));
        readXmlContent = (ReadXmlContent)FindObjectOfType(typeof(ReadXmlContent));
        responsiveBreakpoints = (ResponsiveBreackpoints)FindObjectOfType(typeof(ResponsiveBreackpoints));

        DownloadStuff.FinishedDl += TryLoadMenu;
        ReadXmlContent.FinishedAllDls += FinishedDownloadingAllContent;

        if (InfoHub.versionStatus == InfoHub.VersionComparison.Different)
        {
            Debug.Log("Managing TransferList");
            TransferList();
        }

        // Runs even when no download was started, so a page is chosen from whatever is already on
        // disk.
        FinishedDownloadingAllContent();
    }

    private void TransferList()
    {
        // A local version file means earlier content exists, so each local XML is requested again,
        // current_ copies excluded by SetLocalXmls. Otherwise the serialized list plus the
        // language videos file, e.g. videos_EN_.xml, is used.
        if (InfoHub.versionLoc == InfoHub.VersionLocation.Local)
        {
            InfoHub.SetLocalXmls();
            downloadStuff.stuffToDownload.Clear();
            downloadStuff.stuffToDownload = new List<string>(InfoHub.localXmlLists);
        }
        else if(InfoHub.versionLoc == InfoHub.VersionLocation.Server)
        {
            downloadStuff.stuffToDownload.Clear();
            downloadStuff.stuffToDownload = new List<string>(downloadList);
            downloadStuff.stuffToDownload.Add("videos_" + InfoHub.currentLangShortCode + ".xml");
        }

        readXmlContent.listXmls.Clear();

        // Only names ending in .xml are handed to ReadXmlContent; other entries stay only in the
        // download list.
        foreach (string xmls in downloadStuff.stuffToDownload)
        {
            if (xmls.EndsWith(".xml"))
            {
                readXmlContent.listXmls.Add(xmls);
            }
        }

        // The coroutine runs on this component, so deactivating or destroying its object stops the
        // download.
        StartCoroutine(downloadStuff.DownloadContent());
    }

    /// <summary>
    /// The events are static, so the handlers are removed to keep them from being called on a
    /// disabled or destroyed object.
    /// </summary>
    private void OnDisable()
    {
        ReadXmlContent.FinishedAllDls -= FinishedDownloadingAllContent;
    }

    private void OnDestroy()
    {
        DownloadStuff.FinishedDl -= TryLoadMenu;
    }

    private void TryLoadMenu()
    {
        // Switches to the menu after a download once current_html.xml exists, unless the menu is
        // already showing.
        if (File.Exists(InfoHub.localPath + "current_html.xml") && (currentHtml != Html.Menu))
        {
            SwitchHtml(Html.Menu);
        }
    }

    private void FinishedDownloadingAllContent()
    {
        // Order matters: the menu wins when current_html.xml exists and no web view has been made
        // yet. Next comes the downloaded loader page under HTML/, and otherwise Loader, unless the
        // menu is already up.
        if (File.Exists(InfoHub.localPath + "current_html.xml") && webView3._webView == null)
        {
            SwitchHtml(Html.Menu);
        }
        else if (File.Exists(InfoHub.localPath + "HTML/" + loaderHtml) && (currentHtml != Html.NewLoader))
        {
            SwitchHtml(Html.NewLoader);
        }
        else if (currentHtml != Html.Menu)
        {
            SwitchHtml(Html.Loader);
        }
    }

    public static void SwitchHtml(Html newStatus)
    {
        // Every case records the new state, sets the page and language flag on WebView3, destroys
        // any existing UniWebView and then calls DelayedStart. Only Menu turns useLanguage on, and
        // Loader and NewLoader differ only in the state they record.
        switch(newStatus)
        {
            case Html.Menu:
                currentHtml = Html.Menu;
                webView3.htmlSite = menuString;

                webView3.useLanguage = true;

                if(FindObjectOfType(typeof(UniWebView)))
                {
                    webView3.DestroyWebShit();
                }

                webView3.DelayedStart();

                Debug.Log("HTML status is: " + currentHtml);
                break;
            case Html.NewLoader:
                currentHtml = Html.NewLoader;

                webView3.htmlSite = loaderString;
                webView3.useLanguage = false;

                if (FindObjectOfType(typeof(UniWebView)))
                {
                    webView3.DestroyWebShit();
                }
                webView3.DelayedStart();
                Debug.Log("HTML status is: " + currentHtml);
                break;
            case Html.Loader:
                currentHtml = Html.Loader;

                webView3.htmlSite = loaderString;
                webView3.useLanguage = false;

                if(FindObjectOfType(typeof(UniWebView)))
                {
                    webView3.DestroyWebShit();
                }

                Debug.Log("HTML status is: " + currentHtml);

                webView3.DelayedStart();
                break;
        }
    }

    public void DecipherList()
    {
        Debug.Log("Deciphering List");

        downloadList.Clear();
        // The saved "DLC" string is split on InfoHub.stringSplitter with empty pieces dropped,
        // e.g. "html.xml!-!extra.xml" gives two entries, and a missing key gives an empty list.
        // TransferList uses this list only when versionLoc is Server.
        string[] csvArray = PlayerPrefs.GetString("DLC").Split(new string[] { InfoHub.stringSplitter }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < csvArray.Length; i++)
        {
            downloadList.Add(csvArray[i]);
        }

        for (int j = 0; j < downloadList.Count; j++)
        {
            Debug.Log(downloadList[j]);
        }

        TransferList();
    }

    /// <summary>
    /// Editor defaults: the menu and loader page names and the two base XML files for a first
    /// download.
    /// </summary>
    private void Reset()
    {
        menuHtml = "index.html";
        loaderHtml = "start.html";
        downloadList.Add("html.xml");
        downloadList.Add("androidBasicBundles.xml");
    }
}
