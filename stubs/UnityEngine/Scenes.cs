// Stand-in for Unity's SceneManager and VideoPlayer. Scenes come from a registry that the host
// fills with code that builds each one; the build index is the order of registration. The video
// player keeps its address, whether it plays and where it draws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<int, LoadSceneMode>> pending = new List<KeyValuePair<int, LoadSceneMode>>();

        /// <summary>The name of the scene loaded last.</summary>
        public static string loadedScene { get; private set; }

        internal static bool loading => pending.Count > 0;

        public static void Register(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);

        public static void LoadScene(string name, LoadSceneMode mode)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadScene(index, mode);
        }

        /// <summary>
        /// The index is not checked here, so an unregistered one fails only when the load is
        /// carried out; Unity rejects an invalid build index with an error and loads nothing.
        /// </summary>
        public static void LoadScene(int index, LoadSceneMode mode) => pending.Add(new KeyValuePair<int, LoadSceneMode>(index, mode));

        internal static void Clear()
        {
            scenes.Clear();
            pending.Clear();
            loadedScene = null;
        }

        internal static void LoadPending()
        {
            foreach (KeyValuePair<int, LoadSceneMode> load in pending.ToList())
            {
                pending.Remove(load);
                if (load.Value == LoadSceneMode.Single)
                {
                    // A single load removes every object, unlike Unity, which keeps objects marked
                    // DontDestroyOnLoad.
                    foreach (GameObject go in Player.objects.ToList())
                    {
                        Player.Remove(go);
                    }
                }
                loadedScene = scenes[load.Key].Key;
                Player.Build(scenes[load.Key].Value);
            }
        }
    }
}

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool playOnAwake = true;
        public VideoRenderMode renderMode = VideoRenderMode.MaterialOverride;
        public bool isPlaying { get; private set; }

        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        void OnDisable() => Stop();

        public void Play() => isPlaying = true;

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;
    }
}
