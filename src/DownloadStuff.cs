using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml;

/// <summary>
/// Downloads stuffToDownload one entry at a time. Each handled entry starts a new coroutine for the
/// next, with currentNumber as the shared position.
/// </summary>
public class DownloadStuff : MonoBehaviour
{
    public delegate void FinishedCurrentDownload();
    public static event FinishedCurrentDownload FinishedDl;

    public List<string> stuffToDownload = new List<string>();
    int currentNumber = 0;

    [Header("Download Progress")]
    float percentFile = 0;
    public float percentXml = 0;

    private WebView3 webView;

    private ReadXmlContent readXmlContent;

    private XmlDocument xmlDoc;
    private XmlDocument currentxmlDoc;

    private string fileFolder;
    private bool allowProgress = true;

    private void Awake()
    {
        webView = (WebView3)FindObjectOfType(typeof(WebView3));
        readXmlContent = (ReadXmlContent)FindObjectOfType(typeof(ReadXmlContent));
    }

    private static bool IsRelativeFileName(string fileName)
    {
        if (string.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName))
        {
            return false;
        }
        // Both slash kinds are checked, so a ".." segment is rejected whichever separator it uses.
        foreach (string segment in fileName.Split('/', '\\'))
        {
            if (segment == "..")
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// It downloads the files listed in stuffToDownload from InfoHub.urlPath and saves them in InfoHub.localPath
    /// </summary>
    public IEnumerator DownloadContent()
    {
        //Gets the path of what is going to be donwloaded and the path to save it
        webView = (WebView3)FindObjectOfType(typeof(WebView3));
        // Expects a non-empty list. An empty stuffToDownload throws here.
        string currentFileName = stuffToDownload[currentNumber];

        //Skips entries whose name would place the file outside InfoHub.localPath
        if (!IsRelativeFileName(currentFileName))
        {
            Debug.LogWarning("Skipping file with invalid name: " + currentFileName);
            // Skipped entries still advance currentNumber and can end the run just like a finished
            // download.
            currentNumber++;
            if (currentNumber >= stuffToDownload.Count)
            {
                percentFile = 0f;
                percentXml = 0f;
                currentNumber = 0;
                FinishedDl();
            }
            else
            {
                StartCoroutine(DownloadContent());
            }
            yield break;
        }

        string urlFile = InfoHub.urlPath + currentFileName;
        string saveLoc = InfoHub.localPath + currentFileName;

        //Sees if it contains any folder to create it
        string[] filenameArray = currentFileName.Split(new string[1] { "/" }, StringSplitOptions.None);
        fileFolder = string.Empty;
        // Creates each parent folder in turn and leaves out the file name itself. For "a/b/c.png"
        // it creates "a", then "a/b".
        for (int i = 0; i < filenameArray.Length - 1; i++)
        {
            if (fileFolder == string.Empty)
            {
                fileFolder = filenameArray[i];
            }
            else
            {
                fileFolder = fileFolder + "/" + filenameArray[i];
            }
            DirectoryInfo dir = new DirectoryInfo(InfoHub.localPath + fileFolder);
            if (!dir.Exists)
            {
                dir.Create();
            }
        }

        //Downloads it and if it has finishes it writes it in the specified folder
        WWW www = new WWW(urlFile);
        while (!www.isDone)
        {
            percentFile = www.progress;
            // Overall percent across filenameList, counting entries not in stuffToDownload as
            // already done. With 10 listed, 4 to fetch, currentNumber 1 and file progress 0.5: (6
            // + 1.5) / 10 * 100 = 75.
            percentXml = (readXmlContent.filenameList.Count - stuffToDownload.Count + (currentNumber + percentFile)) / readXmlContent.filenameList.Count * 100;
            yield return new WaitForEndOfFrame();   
        }
        yield return www;

        //Logs if something went wrong and tries the download again
        if (!String.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("ERROR: " + www.error);
            Debug.LogWarning("Couldn't download file from: " + urlFile + " Attempting new download in 3 seconds.");
            if(webView != null)
            {
                webView.ErrorMessage(currentFileName, 1);
            }
            // currentNumber is unchanged, so the new coroutine retries the same file.
            yield return new WaitForSeconds(3);
            StartCoroutine(DownloadContent());
        }
        else
        {
            if (File.Exists(saveLoc))
            {
                File.Delete(saveLoc);
            }
            File.WriteAllBytes(saveLoc, www.bytes);

            //Logs if something went wrong and tries the download again
            if (!File.Exists(saveLoc))
            {
                Debug.LogWarning("File " + saveLoc + " should exist. Something is wrong.");
                Debug.LogWarning("Attempting new download in 5 seconds.");
                if (webView != null)
                {
                    webView.ErrorMessage(currentFileName, 2);
                }
                yield return new WaitForSeconds(5);
                StartCoroutine(DownloadContent());
                yield break;
            }

            //Increments the currentNumber variable, if the downloads are completed it invokes the event
            currentNumber++;
            if (currentNumber >= stuffToDownload.Count)
            {
                // Resets to the first entry so a later DownloadContent call starts over, then
                // signals completion.
                percentFile = 0f;
                percentXml = 0f;
                currentNumber = 0;
                FinishedDl();
            }
            else
            {
                StartCoroutine(DownloadContent());
            }
        }
    }
}
