using UnityEngine;
using System.Collections;

/// <summary>
/// takes care of the initial counter shown before game starts
/// </summary>
public class CounterBehavior : MonoBehaviour
{
    /// <summary>
    /// Static, so other code can see while any counter is running.
    /// </summary>
    public static bool counterWorking = false;

    void Awake()
    {
        // Every clip on this object plays at 1.5× speed.
        foreach (AnimationState anim in animation)
            anim.speed = 1.5f;
    }

    /// <summary>
    /// starts the counter on the screen before game effetively starts to let the player prepare itself
    /// it needs to be called explicitly, it won't be launched at initialization
    /// </summary>
    public void StartCounter()
    {
        StartCoroutine(corStartCounter());
        // Set right away, though the animation itself starts only 0.6 s later.
        counterWorking = true;
        InputController.instance.enabled = true;
    }

    /// <summary>
    /// a fake timer necessary to avoid sudden blink for the player when counter is 0
    /// </summary>
    private IEnumerator corStartCounter()
    {
        yield return new WaitForSeconds(0.6f);
        animation.Play();
    }

    /// <summary>
    /// this callback is called by the animation called by StartCounter function to signal the end of the counter
    /// </summary>
    public void onEnd()
    {
        UIPlayAnimation[] uips = GetComponents<UIPlayAnimation>();

        foreach (UIPlayAnimation uip in uips)
        {
            uip.Play(true, false);   
        }

        // Gameplay resumes only here, when the counter animation's end event fires.
        GameManager.instance.pauseGame(false);
        counterWorking = false;
    }
}
