using System.Collections.Generic;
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

    /// <summary>
    /// The theme loads, the play button is clicked and the counter runs out.
    /// </summary>
    public static Scene Run()
    {
        Scene scene = new Scene();
        Wait(0.5f);
        scene.objects["Game"].SendMessage("startGame");
        Wait(2.7f);
        return scene;
    }

    public static List<string> Log()
    {
        List<string> lines = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => lines.Add(type + ": " + condition);
        return lines;
    }

    public static void Swipe(float x0, float y0, float x1, float y1)
    {
        Host.Touch(TouchPhase.Began, x0, y0);
        Host.Frame(Frame);
        Host.Touch(TouchPhase.Moved, x1, y1);
        Host.Frame(Frame);
        Host.Touch(TouchPhase.Ended, x1, y1);
        Host.Frame(Frame);
    }

    public static void Click(float x, float y)
    {
        Host.Mouse(true, x, y);
        Host.Frame(Frame);
        Host.Mouse(false, x, y);
        Host.Frame(Frame);
    }
}
