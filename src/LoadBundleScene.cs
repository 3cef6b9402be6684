using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using AssetBundles;

/// <summary>
/// Runs in AR_LoadingScene. It loads the bundle saved under "AssetBundleName", then its scene saved
/// under "AssetBundleScene", and moves the scene's progress bar from 0 to 100 as it goes.
/// </summary>
public class LoadBundleScene : MonoBehaviour
{
    private ProgressAssetBundle progressBar;

    private void Start()
    {
        progressBar = (ProgressAssetBundle)FindObjectOfType(typeof(ProgressAssetBundle));
        StartCoroutine(LoadBundle(PlayerPrefs.GetString("AssetBundleName"), PlayerPrefs.GetString("AssetBundleScene")));
    }

    IEnumerator LoadBundle(string bundleName, string sceneName)
    {
        progressBar.percent = 0;
        AssetBundleManager.BaseDownloadingURL = "file://" + InfoHub.localPath + "AssetBundles/Android/";
        AssetBundleLoadOperation request = AssetBundleManager.LoadAssetBundleAsync(bundleName);

        while (!request.IsDone())
        {
            progressBar.percent = request.progress * 100;
            yield return null;
        }

        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogError("Couldn't load bundle " + bundleName + ": " + request.error);
            yield break;
        }

        // The bar draws full for a frame before the bundle's scene replaces this one.
        progressBar.percent = 100;
        yield return null;

        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }
}
