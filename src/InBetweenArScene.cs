/*
 * On waking, immediately requests the AR loading scene through LoadLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InBetweenArScene : MonoBehaviour
{
    void Awake()
    {
        LoadLevel.LoadSceneString("AR_LoadingScene", LoadSceneMode.Single, LoadLevel.Destruction.All, false);
    }
}
