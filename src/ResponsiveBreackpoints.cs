using UnityEngine;

/// <summary>
/// Marks the loading scene's responsive layout; ManageDownloads finds it.
/// </summary>
public class ResponsiveBreackpoints : MonoBehaviour
{
}
