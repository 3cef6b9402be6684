/*
 * Only on the first wake per app session: sets the static flag, requests the in-between AR scene
 * and unloads the bundle named in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AssetBundles;

public class StartedAr : MonoBehaviour
{
    public static bool startedAr = false;

    void Awake()
    {
        if (startedAr == false)
        {
            startedAr = true;
            LoadLevel.LoadSceneString("ArInBetweenScene", LoadSceneMode.Single, LoadLevel.Destruction.All, false);
            AssetBundleManager.UnloadAssetBundle(PlayerPrefs.GetString("AssetBundleName"));
        }
    }
}
