using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads the downloaded xml lists and hands DownloadStuff the files that are missing or whose list
/// changed. When those are on the device it writes each list's "current_" copy and raises
/// FinishedAllDls.
/// </summary>
public class ReadXmlContent : MonoBehaviour
{
    public delegate void FinishedAllDownloads();
    public static event FinishedAllDownloads FinishedAllDls;

    public List<string> listXmls = new List<string>();
    public List<string> filenameList = new List<string>();

    private DownloadStuff downloadStuff;

    private void Awake()
    {
        downloadStuff = (DownloadStuff)FindObjectOfType(typeof(DownloadStuff));
        DownloadStuff.FinishedDl += FinishedDownload;
    }

    private void OnDisable()
    {
        DownloadStuff.FinishedDl -= FinishedDownload;
    }

    private void FinishedDownload()
    {
        // The version file goes last in a run of the listed files, so it tells that run from a
        // run of the lists.
        if (downloadStuff.stuffToDownload[downloadStuff.stuffToDownload.Count - 1] == InfoHub.fileName)
        {
            foreach (string xml in listXmls)
            {
                File.Copy(InfoHub.localPath + xml, InfoHub.localPath + "current_" + xml, true);
            }
            FinishedAllDls();
            return;
        }

        List<string> newStuff = new List<string>();
        filenameList.Clear();

        foreach (string xml in listXmls)
        {
            string xmlText = File.ReadAllText(InfoHub.localPath + xml);
            string currentXml = InfoHub.localPath + "current_" + xml;
            // A list that differs from its "current_" copy has all its files fetched again.
            bool changed = !File.Exists(currentXml) || File.ReadAllText(currentXml) != xmlText;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            foreach (XmlElement file in xmlDoc.GetElementsByTagName("file"))
            {
                filenameList.Add(file.InnerText);
                if (changed || !File.Exists(InfoHub.localPath + file.InnerText))
                {
                    newStuff.Add(file.InnerText);
                }
            }
        }

        // The version file goes last, so the device's copy says that all content is there. It counts
        // in filenameList too, as DownloadStuff's percent takes that as the whole run.
        newStuff.Add(InfoHub.fileName);
        filenameList.Add(InfoHub.fileName);
        downloadStuff.stuffToDownload = newStuff;
        StartCoroutine(downloadStuff.DownloadContent());
    }
}
