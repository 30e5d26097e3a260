using UnityEngine;

/// <summary>
/// Marks a child collider whose ObstacleObject is on the parent.
/// </summary>
public class ObstacleTrigger : MonoBehaviour
{
}
