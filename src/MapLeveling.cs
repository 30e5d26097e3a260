using UnityEngine;
using Assets.Plugins.SmartLevelsMap.Scripts;

[System.Serializable()]
public class Maps
{
    public MapLevel m_map;
}

/// <summary>
/// Every level on the map, in the order of the themes in AssetsUnlocker.m_AssetsLevel.
/// </summary>
public class MapLeveling : MonoBehaviour
{
    public static MapLeveling instance;
    public Maps[] m_maps = new Maps[0];

    void Awake()
    {
        instance = this;
    }

    public int PlayerArrayLevel(MapLevel level)
    {
        return System.Array.FindIndex(m_maps, m => m.m_map == level);
    }
}
