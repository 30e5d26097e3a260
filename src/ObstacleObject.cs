/// <summary>
/// Jump is jumped over, Duck slid under, Big can only be avoided by changing lane.
/// </summary>
public enum E_ObstacleType
{
    Jump,
    Duck,
    Big
}

public class ObstacleObject : InfiniteObject
{
    public E_ObstacleType obstacleType;
}
