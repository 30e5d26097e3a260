/*
 * Exposes the last awakened instance statically; onMainMenu puts the time scale back to 1.
 */
using UnityEngine;

public class TimeEffectManager : MonoBehaviour
{
    public static TimeEffectManager instance;

    void Awake()
    {
        instance = this;
    }

    public void onMainMenu()
    {
        Time.timeScale = 1f;
    }
}
