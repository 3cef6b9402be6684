using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by name. A language-dependent name gets the current language's short code in
/// front, e.g. "EN_01_NewLoadingScene".
/// </summary>
public static class LoadLevel
{
    public enum Destruction
    {
        Default,
        All
    };

    public static void LoadSceneString(string sceneName, LoadSceneMode mode, Destruction destruction, bool languageDependent)
    {
        if (languageDependent)
        {
            sceneName = InfoHub.currentLangShortCode + sceneName;
        }

        // All destroys every object first, those kept across loads included. Default leaves that
        // to the load.
        if (destruction == Destruction.All)
        {
            foreach (Object go in Object.FindObjectsOfType(typeof(GameObject)))
            {
                Object.Destroy(go);
            }
        }

        SceneManager.LoadScene(sceneName, mode);
    }
}
