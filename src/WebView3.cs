using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shows the loader and menu pages in a UniWebView and answers the page's uniwebview:// calls.
/// </summary>
public class WebView3 : MonoBehaviour
{
    public UniWebView _webView;
    public string htmlSite;
    public bool useLanguage;

    private DownloadStuff downloadStuff;
    private float sentPercent = -1;

    private void Awake()
    {
        downloadStuff = (DownloadStuff)FindObjectOfType(typeof(DownloadStuff));
    }

    private void Update()
    {
        // While a loader page shows, the page gets the download progress whenever it changes.
        if (_webView != null && ManageDownloads.currentHtml != ManageDownloads.Html.Menu && downloadStuff.percentXml != sentPercent)
        {
            sentPercent = downloadStuff.percentXml;
            _webView.EvaluateJavaScript("SetProgress(" + sentPercent.ToString(CultureInfo.InvariantCulture) + ")");
        }
    }

    /// <summary>
    /// Opens the page a frame later. A later call in the same frame replaces an earlier one, so
    /// only one view, of the last page, is made.
    /// </summary>
    public void DelayedStart()
    {
        StopCoroutine("OpenPage");
        StartCoroutine("OpenPage");
    }

    IEnumerator OpenPage()
    {
        yield return null;

        _webView = gameObject.AddComponent<UniWebView>();
        _webView.OnMessageReceived += OnMessageReceived;

        // The bundled loader ships with the app; the other pages are downloaded.
        if (ManageDownloads.currentHtml == ManageDownloads.Html.Loader)
        {
            _webView.Load(Application.streamingAssetsPath + "/" + htmlSite);
        }
        else
        {
            _webView.Load("file://" + InfoHub.localPath + "HTML/" + (useLanguage ? InfoHub.currentLangShortCode : "") + htmlSite);
        }
        _webView.Show();
    }

    public void DestroyWebShit()
    {
        Destroy(_webView);
        _webView = null;
    }

    /// <summary>
    /// Tells the page which file failed: 1 for a download, 2 for a write.
    /// </summary>
    public void ErrorMessage(string fileName, int errorCode)
    {
        if (_webView != null)
        {
            _webView.EvaluateJavaScript("ErrorMessage(" + Quote(fileName) + ", " + errorCode + ")");
        }
    }

    private static string Quote(string text)
    {
        return "'" + text.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
    }

    /// <summary>
    /// Each call is named after the method that answers it; what that method gives back reaches
    /// the page through a script function of the same name.
    /// </summary>
    private void OnMessageReceived(UniWebView webView, UniWebViewMessage message)
    {
        switch (message.Path)
        {
            case "LoadAssetBundle":
                LoadThisAssBundle loadThisAssBundle = (LoadThisAssBundle)FindObjectOfType(typeof(LoadThisAssBundle));
                loadThisAssBundle.SetBundleName(message.Args["bundleName"]);
                loadThisAssBundle.SetSceneName(message.Args["bundleScene"]);
                loadThisAssBundle.LoadOtherScene();
                break;
            case "GetLocalAssetBundles":
                webView.EvaluateJavaScript("GetLocalAssetBundles(" + Quote(InfoHub.GetLocalAssetBundles()) + ")");
                break;
            case "GetLocalXmls":
                webView.EvaluateJavaScript("GetLocalXmls(" + Quote(InfoHub.GetLocalXmls()) + ")");
                break;
            case "XmlsOnHardrive":
                webView.EvaluateJavaScript("XmlsOnHardrive(" + (InfoHub.XmlsOnHardrive() ? "true" : "false") + ")");
                break;
            case "CheckServerAccess":
                StartCoroutine(CheckServerAccess(webView));
                break;
            case "DeleteSingleAssetBundles":
                InfoHub.DeleteSingleAssetBundles(message.Args["xmls"]);
                break;
            case "DeleteDownloadedFiles":
                InfoHub.DeleteDownloadedFiles();
                break;
            case "SetLanguage":
                InfoHub.SetLanguage(int.Parse(message.Args["language"]));
                break;
            case "DecipherList":
                PlayerPrefs.SetString("DLC", message.Args["DLC"]);
                ((ManageDownloads)FindObjectOfType(typeof(ManageDownloads))).DecipherList();
                break;
        }
    }

    IEnumerator CheckServerAccess(UniWebView webView)
    {
        yield return StartCoroutine(InfoHub.CheckServerAccess());
        webView.EvaluateJavaScript("CheckServerAccess(" + Quote(InfoHub.onlineStatus.ToString()) + ")");
    }
}
