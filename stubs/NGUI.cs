// Stand-in for NGUI, the GUI plug-in: the widgets' fields that the scripts set, and the button
// that plays an animation.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public float alpha = 1f;
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

/// <summary>Plays its target's clip forward or backward; a click plays it forward.</summary>
public class UIPlayAnimation : MonoBehaviour
{
    public Animation target;

    public void Play(bool forward, bool onlyIfDifferent)
    {
        AnimationState state = target[target.clip.name];
        state.speed = Mathf.Abs(state.speed) * (forward ? 1f : -1f);
        target.Play(target.clip.name);
    }

    void OnClick()
    {
        Play(true, false);
    }
}
