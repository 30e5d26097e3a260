/*
 * Reads a command file line by line, drops text after a '#' and blank lines, echoes each command
 * and hands its words to Run. Run drives the Host input calls or the scene's objects. A failed
 * command prints a "skipped" line and the file goes on. Frames advance only through the wait
 * command, in steps of FrameTime. Show prints a snapshot of the game's state, read from the
 * singletons and the Scene's fields. Reading stops as soon as the game requests to quit.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Assets.Plugins.SmartLevelsMap.Scripts;

/// <summary>
/// The host's part: builds the scene and plays frames of 1/30 s from the commands of an input
/// file, printing what a player would see.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame at 30 frames per second; wait turns seconds into a count of these.
    /// </summary>
    const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("usage: dotnet run --project example -- FILE");
            // Exit code 2 for a wrong argument count; a finished file returns 0 even when commands
            // were skipped.
            return 2;
        }
        Scene scene = new Scene();
        foreach (string raw in File.ReadAllLines(args[0]))
        {
            // Text after the first '#' is a comment, so a line holding only a comment ends up
            // empty and is skipped.
            string line = raw.Split('#')[0].Trim();
            if (line.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            string error = Run(scene, line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (error != null)
                Console.WriteLine("skipped: " + error);
            // Checked after each command, so a quit caused by a key or a click ends the run before
            // the next line is read.
            if (Application.quitRequested)
            {
                Console.WriteLine("The game has quit.");
                break;
            }
        }
        return 0;
    }

    static string Run(Scene scene, string[] words)
    {
        float a = 0f, b = 0f;
        // The last two words are parsed as coordinates for touch and mouse. With fewer than three
        // words this is true and a and b stay 0, which is why those cases also check the word
        // count.
        bool numbers = words.Length < 3 || float.TryParse(words[^2], out a) && float.TryParse(words[^1], out b);
        switch (words[0])
        {
            case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
                // The frame count is rounded: wait 1 gives 30 frames and wait 0.5 gives 15. The
                // loop stops early once quitting is requested.
                for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime) && !Application.quitRequested; ++i)
                    Host.Frame(FrameTime);
                return null;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Host.Key(key);
                return null;
            case "touch" when words.Length == 4 && numbers && Enum.TryParse(words[1], out TouchPhase phase):
                Host.Touch(phase, a, b);
                return null;
            // down and move both press at the given point; only the word up releases.
            case "mouse" when words.Length == 4 && numbers && (words[1] == "down" || words[1] == "move"):
                Host.Mouse(true, a, b);
                return null;
            case "mouse" when words.Length == 2 && words[1] == "up":
                // The release happens where the pointer was last put, read back from Input.
                Host.Mouse(false, Input.mousePosition.x, Input.mousePosition.y);
                return null;
            case "tilt" when words.Length == 2 && float.TryParse(words[1], out float tilt):
                Host.Tilt(tilt);
                return null;
            case "click" when words.Length <= 3 && words.Length >= 2 && scene.objects.ContainsKey(words[1]):
                // Without a third word the message is OnClick. The name must be a key that
                // Scene.Make registered, so when names repeat, the object made last is reached.
                scene.objects[words[1]].SendMessage(words.Length == 3 ? words[2] : "OnClick");
                return null;
            // The when guard applies to both on and off.
            case "on" or "off" when words.Length == 2 && scene.objects.ContainsKey(words[1]):
                scene.objects[words[1]].SetActive(words[0] == "on");
                return null;
            case "show" when words.Length == 1:
                Show(scene);
                return null;
        }
        // Any case whose guard fails ends here, so a known command with a bad argument gets the
        // same message as an unknown one.
        return "not a command, or a wrong argument";
    }

    static void Show(Scene scene)
    {
        Transform player = scene.player.transform;
        Console.WriteLine($"  GUI {GUIManager.instance.getGuiState()}, paused {GameManager.instance.isGamePaused()}");
        Console.WriteLine($"  theme fog {RenderSettings.fogColor}; laid: {Count(scene.track.platformParent)} platforms, "
            + $"{Count(scene.track.obstacleParent)} obstacles, {Count(scene.track.sceneParent)} scenes");
        Console.WriteLine($"  player lane {scene.player.getCurrentSlotPosition()}, x {player.position.x:F2}, height {player.position.y:F2}, "
            + $"sliding {scene.player.IsSliding()}, facing {player.eulerAngles.y:F0}; camera {scene.mainCamera.transform.position}");
        Console.WriteLine($"  coins {PlayerPrefs.GetInt("Coins")}; "
            + string.Join("; ", scene.boosters.Select(x => $"{x.m_productName} {x.m_progressBar.spriteName} {x.m_priceLabel.text}")));
        Console.WriteLine("  images " + string.Join(" ", scene.images.Select(i => i.color)));
        Console.WriteLine($"  map y {scene.map.transform.position.y:F2}, avatar on {LevelsMap.GetAvatarOnLevel().gameObject.name}, "
            + $"trail {scene.map.m_avatar.GetComponent<TrailRenderer>().time}");
        Console.WriteLine($"  volume {AudioListener.volume}, time scale {Time.timeScale}, quit {Application.quitRequested}");
    }

    static int Count(GameObject parent)
    {
        // Enumerating a Transform yields only its direct children, so this counts the pieces laid
        // directly under the parent.
        return parent.transform.Cast<Transform>().Count();
    }
}
