/*
 * Stores a bundle name and a scene name as PlayerPrefs strings, which outlive scene changes, then
 * requests the in-between AR scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadThisAssBundle : MonoBehaviour
{
    public void SetBundleName(string bundleName)
    {
        PlayerPrefs.SetString("AssetBundleName", bundleName);
    }

    public void SetSceneName(string sceneName)
    {
        PlayerPrefs.SetString("AssetBundleScene", sceneName);
    }

    public void LoadOtherScene()
    {
        LoadLevel.LoadSceneString("ArInBetweenScene", LoadSceneMode.Single, LoadLevel.Destruction.All, false);
    }
}
