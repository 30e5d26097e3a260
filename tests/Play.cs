using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scene as the host would: frames of 1/30 s and a player's input.
/// </summary>
static class Play
{
    public const float Frame = 1f / 30f;

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); ++i)
            Host.Frame(Frame);
    }
}
