using UnityEngine;

/// <summary>
/// Base of every track piece that the generator lays.
/// </summary>
public class InfiniteObject : MonoBehaviour
{
}
