// Stand-in for AssetBundleManager: a bundle is read from its file below BaseDownloadingURL and
// kept until it is unloaded; a kept bundle asked for again is reused. What a bundle holds is the
// host's part: its scenes are registered with the SceneManager stand-in.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleLoadOperation : IEnumerator
    {
        readonly string assetBundleName;
        readonly WWW www;

        internal AssetBundleLoadOperation(string assetBundleName, WWW www)
        {
            this.assetBundleName = assetBundleName;
            this.www = www;
        }

        public string error => www == null ? null : www.error;
        public float progress => www == null ? 1f : www.progress;

        public bool IsDone()
        {
            if (www == null || !www.isDone)
            {
                return www == null;
            }
            if (string.IsNullOrEmpty(www.error))
            {
                AssetBundleManager.loaded[assetBundleName] = www.bytes;
            }
            return true;
        }

        public object Current => null;
        public bool MoveNext() => !IsDone();
        public void Reset() { }
    }

    public class AssetBundleManager
    {
        internal static readonly Dictionary<string, byte[]> loaded = new Dictionary<string, byte[]>();

        public static string BaseDownloadingURL { get; set; } = "";

        public static AssetBundleLoadOperation LoadAssetBundleAsync(string assetBundleName)
        {
            if (loaded.ContainsKey(assetBundleName))
            {
                return new AssetBundleLoadOperation(assetBundleName, null);
            }
            return new AssetBundleLoadOperation(assetBundleName, new WWW(BaseDownloadingURL + assetBundleName));
        }

        public static void UnloadAssetBundle(string assetBundleName) => loaded.Remove(assetBundleName);
    }
}
