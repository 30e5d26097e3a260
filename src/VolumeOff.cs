/*
 * Mutes all game audio whenever this object is enabled.
 */
using UnityEngine;

public class VolumeOff : MonoBehaviour
{
    void OnEnable()
    {
        AudioListener.volume = 0f;
    }

    void Update()
    {
        
    }
}
