/// <summary>
/// Scenery laid beside a platform.
/// </summary>
public class SceneObject : InfiniteObject
{
}
