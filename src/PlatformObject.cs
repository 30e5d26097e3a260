/// <summary>
/// A piece of ground; on a turn platform a horizontal swipe turns the player.
/// </summary>
public class PlatformObject : InfiniteObject
{
    public bool isTurnPlatform;
}
