using UnityEngine;

/// <summary>
/// Names of the player's clips on its Animation.
/// </summary>
public class PlayerAnimation : MonoBehaviour
{
    public string runSlideAnimationName = "RunSlide";
    public string attackAnimationName = "Attack";
}
