using UnityEngine;

public class VolumeOff : MonoBehaviour
{
    void OnEnable()
    {
    }

    void Update()
    {
        
    }
}
