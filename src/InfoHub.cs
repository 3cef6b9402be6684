/*
 * Prepares the app's local content folder and checks the content server before the first real
 * scene loads, then offers static helpers that other components call. Awake first settles the
 * language index in PlayerPrefs. It then builds the versioned local and remote paths into static
 * fields, removes older version folders and starts CheckVersion. CheckVersion compares the remote
 * version file with the local copy, records the result in the static onlineStatus, versionLoc and
 * versionStatus, and then loads the next scene. The static helpers list, join and delete files
 * under localPath, so Awake must run before them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class InfoHub : MonoBehaviour
{
    public enum OnlineState
    {
        Online,
        Offline
    };

    public enum VersionComparison
    {
        Same,
        Different
    };

    public enum VersionLocation
    {
        Server,
        Local
    };

    [Header("Language")]

    [SerializeField]
    bool languageDependent;

    [SerializeField]
    SystemLanguage[] languageList;

    /// <summary>
    /// Filled in Awake with one three-character prefix per entry of languageList, in the same
    /// order, so a stored language index selects both the language and its prefix.
    /// </summary>
    public static List<string> langShortCodes = new List<string>();

    /// <summary>
    /// Prefix of the chosen language, e.g. "EN_" for English; ManageDownloads appends it to build
    /// the videos XML name.
    /// </summary>
    public static string currentLangShortCode;

    [Header("Define URL")]
    [SerializeField]
    private string host = "https://www.content-host.example";
    [SerializeField]
    private string urlFolder = "services/Client_Company/App";
    /// <summary>
    /// Remote base folder, e.g. with version 3 it is host + "/services/Client_Company/App/v3/".
    /// </summary>
    public static string urlPath;

    /// <summary>
    /// The local path, the remote path and the folder clean-up in Awake are all derived from this
    /// number.
    /// </summary>
    [SerializeField]
    private float version = 1f;

    [Tooltip("Tries to read the content of the file to check if there is internet connection.")]
    [SerializeField]
    private string versionText = "version.txt";

    /// <summary>
    /// Joins and splits lists of XML names held in one string, such as the result of GetLocalXmls
    /// and the argument of DeleteSingleAssetBundles.
    /// </summary>
    [SerializeField]
    private string splitter = "!-!";

    public static string fileName;
    public static string localPath;
    /// <summary>
    /// Set by CheckVersion along with versionLoc and versionStatus; other components read them
    /// after the next scene loads, e.g. ManageDownloads starts a download only when versionStatus
    /// is Different.
    /// </summary>
    public static OnlineState onlineStatus = OnlineState.Offline;
    private bool online;
    public static VersionLocation versionLoc = VersionLocation.Server;
    public static VersionComparison versionStatus = VersionComparison.Different;
    public static float currentVersion;
    public static string stringSplitter;

    [Header("ManageLocalFiles")]
    public static List<string> localXmlLists = new List<string>();

    public static List<string> bundleNames = new List<string>();
    public static List<string> sceneNames = new List<string>();
    public static List<string> imageNames = new List<string>();

    [Header("Next Scene")]
    [Tooltip("Name of level to be loaded when it's finished checking internet connection.")]
    [SerializeField]
    private string loadLevel = "01_NewLoadingScene";
    private static string loadThisLevel;

    /// <summary>
    /// Restored from the "SaveIndexNumber" PlayerPrefs key in Awake; stays 0 when the key is
    /// absent.
    /// </summary>
    public static int indexNumber = 0;

    public delegate void FinishedInetCheck();
    public static event FinishedInetCheck OnFinished;

    private void Awake()
    {
        // Must run before the lookup below reads the "Language" key, so that a first launch
        // already has an index stored.
        DefineLanguage();

        for(int i = 0; i < languageList.Length; i++)
        {
            langShortCodes.Add(LanguageSC(languageList[i]));
        }

        // The stored index must fall inside langShortCodes, so languageList needs at least one
        // entry and a saved index must stay below its length.
        currentLangShortCode = langShortCodes[PlayerPrefs.GetInt("Language")];

        stringSplitter = splitter;
        currentVersion = version;
        // A whole-number float prints without decimals, so version 3 gives ".../v3/".
        localPath = Application.persistentDataPath + "/v" + currentVersion + "/";
        urlPath = host + "/" + urlFolder + "/v" + currentVersion + "/";

        // Walks from 0 up to the version number: every lower vN folder is deleted with its
        // contents, and the current one is created if absent. With version 3, v0, v1 and v2 are
        // removed and v3 is ensured.
        for (int i = 0; i <= currentVersion; i++)
        {
            if (i < currentVersion)
            {
                if (Directory.Exists(Application.persistentDataPath + "/v" + i))
                {
                    Directory.Delete(Application.persistentDataPath + "/v" + i, true);
                    Debug.Log("Deleting OLD VERSIONS folders");
                }
            }
            else if(i == currentVersion)
            {
                if (!Directory.Exists(Application.persistentDataPath + "/v" + i))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/v" + i);
                    Debug.Log("Creating folder for version: " + i);
                }
            }
        }

        fileName = versionText;
        loadThisLevel = loadLevel;
        Debug.Log("URL PATH IS: " + urlPath);
        Debug.Log("Local path is: " + localPath);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Debug.Log(langShortCodes[PlayerPrefs.GetInt("Language")]);

        if(PlayerPrefs.HasKey("SaveIndexNumber"))
        {
            indexNumber = PlayerPrefs.GetInt("SaveIndexNumber");
        }

        StartCoroutine(CheckVersion());
    }

    /// <summary>
    /// Reads the locally saved version file first, if there is one, then fetches the same file from
    /// urlPath and sets the three status statics from the pair. A yield return 0 inside a branch
    /// only waits one frame, so every branch, the server error included, still reaches the scene
    /// load at the end.
    /// </summary>
    IEnumerator CheckVersion()
    {
        string textOffline = "file://" + localPath + fileName;
        Debug.Log(localPath + fileName);
        WWW offlineText;

        // A local copy of the version file marks a content set downloaded before; without it the
        // server copy is treated as a first download.
        if (File.Exists(localPath + fileName))
        {
            versionLoc = VersionLocation.Local;

            offlineText = new WWW(textOffline);
            Debug.Log("Version txt is: " + versionLoc);
            yield return offlineText;
        }
        else
        {
            versionLoc = VersionLocation.Server;
            Debug.Log("Version txt is: " + versionLoc);
            offlineText = null;
        }

        string textUrl = urlPath + fileName;
        WWW textWWW = new WWW(textUrl);

        yield return textWWW;

        // Any request error, a missing file included, counts as offline; versionStatus keeps its
        // previous value, which is Different by default.
        if (!string.IsNullOrEmpty(textWWW.error))
        {
            Debug.LogError(textWWW.error);
            Debug.LogWarning("No access to the server, or file 'version.txt' is missing.");
            onlineStatus = OnlineState.Offline;
            yield return 0;
        }
        else if (versionLoc == VersionLocation.Local)
        {
            // Exact text comparison: any difference, even in whitespace, marks the version as
            // Different, which makes ManageDownloads download again.
            if(textWWW.text == offlineText.text)
            {
                versionStatus = VersionComparison.Same;
                onlineStatus = OnlineState.Online;
                Debug.LogWarning("Version is the same.");
            }
            else if(textWWW.text != offlineText.text)
            {
                versionStatus = VersionComparison.Different;
                onlineStatus = OnlineState.Online;
                Debug.Log(textWWW.text);
                Debug.Log(offlineText.text);
                Debug.LogWarning("Version is different. Need to download new version.");
            }
            Debug.LogWarning("We have access to servers.");
            yield return 0;
        }
        else if (versionLoc == VersionLocation.Server)
        {
            // With no local copy, the content is always treated as new.
            versionStatus = VersionComparison.Different;
            onlineStatus = OnlineState.Online;
            Debug.LogWarning("First download of version.txt");
            Debug.LogWarning("We have access to servers.");
        }

        LoadLevel.LoadSceneString(loadLevel, LoadSceneMode.Single, LoadLevel.Destruction.Default, languageDependent);
    }

    /// <summary>
    /// Static coroutine, so a MonoBehaviour must start it; it relies on urlPath and fileName set in
    /// Awake. The result is Online only when the remote file's text is exactly "online"; any other
    /// text or a request error sets Offline.
    /// </summary>
    public static IEnumerator CheckServerAccess()
    {
        string textUrl = urlPath + fileName;
        Debug.Log("path for txt: " + textUrl);
        WWW textWWW = new WWW(textUrl);

        yield return textWWW;

        if (!string.IsNullOrEmpty(textWWW.error))
        {
            Debug.LogError(textWWW.error);
            Debug.LogWarning("No access to the server, or file 'version.txt' is missing.");
            onlineStatus = OnlineState.Offline;
            yield return 0;
        }
        else if(textWWW.text == "online")
        {
            Debug.LogWarning("We have access to servers.");
            onlineStatus = OnlineState.Online;
            yield return 0;
        }
        else
        {
            Debug.LogWarning("Access to servers, but FILE is wrong.");
            onlineStatus = OnlineState.Offline;
            yield return 0;
        }
    }

    /// <summary>
    /// Returns true on the first file in localPath whose name ends in "xml", current_ copies
    /// included. An empty folder gives false, and a missing or unreadable folder is logged and also
    /// gives false.
    /// </summary>
    public static bool XmlsOnHardrive()
    {
        DirectoryInfo info = new DirectoryInfo(localPath);

        try
        {
            FileInfo[] files = info.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Name.EndsWith("xml"))
                {
                    Debug.Log("XML found: " + files[i].Name);
                    return true;
                }
            }

            return false;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            return false;
        }
    }

    //Reading the AssetBundles in the local folder

    public static string GetLocalAssetBundles()
    {
        // Bundles sit in an Android subfolder of the current version folder. The static lists are
        // cleared first, so each call lists only what is there now.
        string AssetBundlePath = localPath + "AssetBundles/Android/";
        bundleNames.Clear();
        sceneNames.Clear();
        imageNames.Clear();

        DirectoryInfo info = new DirectoryInfo(AssetBundlePath);

        try
        {
            // A missing folder throws here; the error is only logged, the lists stay empty and the
            // method returns an empty string.
            FileInfo[] files = info.GetFiles();

            //Getting all the files inside the path of Asset Bundles
            for (int i = 0; i < files.Length; i++)
            {
                bundleNames.Add(files[i].Name);
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e);
        }

        //Manual clean-up of list
        bool manualCleanUp = false;

        // Each removal breaks out of the for loop because the list has changed, and the scan
        // restarts; the while loop ends after a full pass removes nothing. E.g. Android,
        // Android.manifest, introbundle and introbundle.manifest leave only introbundle.
        while (!manualCleanUp)
        {
            bool nothingRemoved = true;
            for (int k = 0; k < bundleNames.Count; k++)
            {
                //Get rid of the "Android" manifest bundle which is in the file list by default
                if (bundleNames[k].StartsWith("Android"))
                {
                    bundleNames.Remove(bundleNames[k]);
                    nothingRemoved = false;
                    break;
                }
                //Get rid of file that is not bundle
                else if(bundleNames[k].EndsWith("manifest"))
                {
                    bundleNames.Remove(bundleNames[k]);
                    nothingRemoved = false;
                    break;
                }
            }
            manualCleanUp = nothingRemoved;
        }

        //setting file strings to create a useful string for UniWebView javascript function
        for (int j = 0; j < bundleNames.Count; j++)
        {
            // The derived names replace the text "bundle": introbundle becomes introScene and
            // intro.jpg. A name without "bundle" is copied unchanged into both lists.
            sceneNames.Add(bundleNames[j].Replace("bundle", "Scene"));
            imageNames.Add(bundleNames[j].Replace("bundle", ".jpg"));
        }

        string returnThisFile = string.Empty;

        //merging the files to look nice to be used in the UniWebView javascript function
        for (int l = 0; l < bundleNames.Count; l++)
        {
            string thisFile = "[uniwebview://LoadAssetBundle?bundleName=" + bundleNames[l] + "&bundleScene=" + sceneNames[l] + "," + imageNames[l] + "]";
            if (l == 0)
            {
                returnThisFile = thisFile;
            }
            else
            {
                returnThisFile = returnThisFile + "," + thisFile;
            }
        }

        // Empty string when no bundle survives the clean-up.
        return returnThisFile;
    }

    //Reading the XML in the local folder

    public static string GetLocalXmls()
    {
        // Collects the names of XML files in localPath, skipping those that start with current_,
        // and joins them with stringSplitter but adds none after the last: a.xml and b.xml give
        // "a.xml!-!b.xml" with the default splitter. An empty folder gives an empty string.
        List<string> localXmls = new List<string>();
        string localXml = string.Empty;
        DirectoryInfo info = new DirectoryInfo(localPath);

        try
        {
            FileInfo[] files = info.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Name.EndsWith("xml") && !files[i].Name.StartsWith("current_"))
                {
                    Debug.Log("XML found: " + files[i].Name);
                    localXmls.Add(files[i].Name);
                }
            }

            for (int j = 0; j < localXmls.Count; j++)
            {
                if (j == localXmls.Count - 1)
                {
                    localXml += localXmls[j];
                }
                else
                {
                    localXml = localXml + localXmls[j] + stringSplitter;
                }
            }

            return localXml;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            // On failure this message text is returned in place of the joined names.
            return "There was an error reading the local XML files.";
        }
    }

    //Same as GetLocalXmls but without returning string!

    public static void SetLocalXmls()
    {
        // Rebuilds the shared static list that ManageDownloads copies into its download list when
        // a local version file exists.
        localXmlLists.Clear();
        localXmlLists.TrimExcess();

        DirectoryInfo info = new DirectoryInfo(localPath);

        // Unlike GetLocalXmls there is no catch here, so a missing localPath throws to the caller.
        FileInfo[] files = info.GetFiles();

        for (int i = 0; i < files.Length; i++)
        {
            if (files[i].Name.EndsWith("xml") && !files[i].Name.StartsWith("current_"))
            {
                Debug.Log("XML found: " + files[i].Name);
                localXmlLists.Add(files[i].Name);
            }
        }
    }

    //reads the given xmls and deletes the files they list, together with the xmls themselves

    public static void DeleteSingleAssetBundles(string xmlsAboutToDie)
    {
        List<string> currentXmls = new List<string>();
        List<string> getRidOfThis = new List<string>();

        XmlDocument recievedFile;

        // RemoveEmptyEntries drops empty pieces, so "a.xml!-!!-!b.xml" or a trailing splitter
        // still yields just a.xml and b.xml.
        string[] xmlArray = xmlsAboutToDie.Split(new string[] { stringSplitter }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < xmlArray.Length; i++)
        {
            currentXmls.Add(xmlArray[i]);
        }

        //get the correct xml path
        string correctPath = localPath;

        //loop these once for each xml in the xmlNamesFile
        for (int j = 0; j < currentXmls.Count; j++)
        {
            recievedFile = new XmlDocument();
            // With no resolver the document loads without fetching external resources such as
            // DTDs.
            recievedFile.XmlResolver = null;
            string concatenatedPath = correctPath + currentXmls[j];
            Debug.Log(currentXmls[j]);

            // Names that resolve outside localPath, such as ../other.xml, are skipped. A skipped
            // or missing XML leaves the new document empty, so the foreach below adds nothing for
            // it.
            if (!IsInsideFolder(correctPath, concatenatedPath))
            {
                Debug.LogWarning("Xml is outside the content folder: " + currentXmls[j]);
            }
            else if (File.Exists(concatenatedPath))
            {
                recievedFile.LoadXml(File.ReadAllText(concatenatedPath));
            }
            else
            {
                Debug.LogWarning("Xml is missing: " + currentXmls[j]);
            }

            //Get the IDs from the xmls about to be deleted
            foreach (XmlElement xmlProject in recievedFile.GetElementsByTagName("file"))
            {
                // The InnerText of each file element is taken as a file name relative to
                // localPath.
                getRidOfThis.Add(xmlProject.InnerText);
            }
        }

        for (int k = 0; k < currentXmls.Count; k++)
        {
            getRidOfThis.Add(currentXmls[k]);
            // Each listed XML is removed too, along with a current_ prefixed copy of it if one
            // exists.
            getRidOfThis.Add("current_" + currentXmls[k]);
        }

        for (int k = 0; k < getRidOfThis.Count; k++)
        {
            string targetPath = correctPath + getRidOfThis[k];

            // Every target is checked again because names read from XML content can contain ../
            // segments; a file that does not exist is simply skipped.
            if (!IsInsideFolder(correctPath, targetPath))
            {
                Debug.LogWarning("File is outside the content folder: " + getRidOfThis[k]);
                continue;
            }

            if (File.Exists(targetPath))
            {
                File.Delete(targetPath);
            }
        }

        currentXmls.Clear();
        getRidOfThis.Clear();

        Debug.Log("All files deleted.");
    }

    /// <summary>
    /// Both paths are made absolute and normalized, and the base gets a trailing separator so that
    /// /data/v30/x is not taken as inside /data/v3. A path such as /data/v3/../v2/a.xml resolves to
    /// /data/v2/a.xml and fails. The comparison is ordinal, so case must match. An empty argument
    /// becomes the working directory, and any exception from resolving a path gives false.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string candidate)
    {
        try
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(candidate) ? "." : candidate);
            return fullPath.StartsWith(fullBase, System.StringComparison.Ordinal);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e);
            return false;
        }
    }

    /// <summary>
    /// Removes the whole current version folder, its version file included, so a later CheckVersion
    /// finds no local copy and treats the content as a first download; then reloads build index 0.
    /// </summary>
    public static void DeleteDownloadedFiles()
    {
        if (Directory.Exists(Application.persistentDataPath + "/v" + currentVersion))
        {
            Directory.Delete(Application.persistentDataPath + "/v" + currentVersion, true);
        }

        SceneManager.LoadScene(0, LoadSceneMode.Single);
    }

    /// <summary>
    /// Runs only when no language is stored yet. Each non-matching entry writes 0, and a match
    /// writes its index and stops. The result is the index of the system language in languageList,
    /// or 0 when it is absent: a list of English and German on a German device stores 1. An empty
    /// list stores nothing.
    /// </summary>
    public void DefineLanguage()
    {
        if(!PlayerPrefs.HasKey("Language"))
        {
            for (int i = 0; i < languageList.Length; i++)
            {
                if(Application.systemLanguage == languageList[i])
                {
                    PlayerPrefs.SetInt("Language", i);

                    break;
                }
                else
                {
                    PlayerPrefs.SetInt("Language", 0);
                }
            }
            Debug.Log(PlayerPrefs.GetInt("Language"));
        }
    }

    /// <summary>
    /// Maps a language to a three-character prefix, mostly its two-letter code plus an underscore.
    /// Simplified and traditional Chinese end in s and t instead, and Unknown or any unlisted
    /// language gives "00_".
    /// </summary>
    public static string LanguageSC(SystemLanguage language)
    {
        if (language == SystemLanguage.Unknown)
        {
            return "00_";
        }
        else if (language == SystemLanguage.Afrikaans)
        {
            return "AF_";
        }
        else if (language == SystemLanguage.Arabic)
        {
            return "AR_";
        }
        else if (language == SystemLanguage.Basque)
        {
            return "EU_";
        }
        else if (language == SystemLanguage.Belarusian)
        {
            return "BE_";
        }
        else if (language == SystemLanguage.Bulgarian)
        {
            return "BG_";
        }
        else if (language == SystemLanguage.Catalan)
        {
            return "CA_";
        }
        else if (language == SystemLanguage.Chinese)
        {
            return "ZH_";
        }
        else if (language == SystemLanguage.ChineseSimplified)
        {
            return "ZHs";
        }
        else if (language == SystemLanguage.ChineseTraditional)
        {
            return "ZHt";
        }
        else if (language == SystemLanguage.Czech)
        {
            return "CS_";
        }
        else if (language == SystemLanguage.Danish)
        {
            return "DA_";
        }
        else if (language == SystemLanguage.Dutch)
        {
            return "NL_";
        }
        else if (language == SystemLanguage.English)
        {
            return "EN_";
        }
        else if (language == SystemLanguage.Estonian)
        {
            return "ET_";
        }
        else if (language == SystemLanguage.Faroese)
        {
            return "FO_";
        }
        else if (language == SystemLanguage.Finnish)
        {
            return "FI_";
        }
        else if (language == SystemLanguage.French)
        {
            return "FR_";
        }
        else if (language == SystemLanguage.German)
        {
            return "DE_";
        }
        else if (language == SystemLanguage.Greek)
        {
            return "EL_";
        }
        else if (language == SystemLanguage.Hebrew)
        {
            return "HE_";
        }
        else if (language == SystemLanguage.Hungarian)
        {
            return "HU_";
        }
        else if (language == SystemLanguage.Icelandic)
        {
            return "IS_";
        }
        else if (language == SystemLanguage.Indonesian)
        {
            return "ID_";
        }
        else if (language == SystemLanguage.Italian)
        {
            return "IT_";
        }
        else if (language == SystemLanguage.Japanese)
        {
            return "JA_";
        }
        else if (language == SystemLanguage.Korean)
        {
            return "KO_";
        }
        else if (language == SystemLanguage.Latvian)
        {
            return "LV_";
        }
        else if (language == SystemLanguage.Lithuanian)
        {
            return "LT_";
        }
        else if (language == SystemLanguage.Norwegian)
        {
            return "NO_";
        }
        else if (language == SystemLanguage.Polish)
        {
            return "PL_";
        }
        else if (language == SystemLanguage.Portuguese)
        {
            return "PT_";
        }
        else if (language == SystemLanguage.Romanian)
        {
            return "RO_";
        }
        else if (language == SystemLanguage.Russian)
        {
            return "RU_";
        }
        else if (language == SystemLanguage.Serbian)
        {
            return "SR_";
        }
        else if (language == SystemLanguage.Slovak)
        {
            return "SK_";
        }
        else if (language == SystemLanguage.Slovenian)
        {
            return "SL_";
        }
        else if (language == SystemLanguage.Spanish)
        {
            return "ES_";
        }
        else if (language == SystemLanguage.Swedish)
        {
            return "SV_";
        }
        else if (language == SystemLanguage.Thai)
        {
            return "TH_";
        }
        else if (language == SystemLanguage.Turkish)
        {
            return "TR_";
        }
        else if (language == SystemLanguage.Ukrainian)
        {
            return "UK_";
        }
        else if (language == SystemLanguage.Vietnamese)
        {
            return "VI_";
        }
        else
        {
            return "00_";
        }
    }

    /// <summary>
    /// Saves an index into languageList and reloads build index 0; currentLangShortCode changes
    /// only when Awake runs again.
    /// </summary>
    public static void SetLanguage(int langNumber)
    {
        PlayerPrefs.SetInt("Language", langNumber);
        SceneManager.LoadScene(0, LoadSceneMode.Single);
    }

    public static bool preLoad = false;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; it sets version to 3,
    /// while the field initializer gives 1.
    /// </summary>
    private void Reset()
    {
        host = "https://www.content-host.example";
        urlFolder = "services/Client_Company/App";
        version = 3f;
        versionText = "version.txt";
        splitter = "!-!";
    }
}
