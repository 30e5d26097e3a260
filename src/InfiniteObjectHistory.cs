using UnityEngine;

/// <summary>
/// Replaced by AssetsUnlocker on each theme change, so it keeps nothing of the old theme.
/// </summary>
public class InfiniteObjectHistory : MonoBehaviour
{
}
