using UnityEngine;

/// <summary>
/// Holds the current theme's pieces, which AssetsUnlocker assigns, and the parents they are laid
/// under.
/// </summary>
public class InfiniteObjectManager : MonoBehaviour
{
    public PlatformObject[] platforms = new PlatformObject[0];
    public SceneObject[] scenes = new SceneObject[0];
    public ObstacleObject[] obstacles = new ObstacleObject[0];

    public GameObject platformParent;
    public GameObject obstacleParent;
    public GameObject sceneParent;
}
