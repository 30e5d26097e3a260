/*
 * Plays the scene frame by frame through Play and Host to check how input reaches the player: a
 * start counter that enables input and later unpauses, swipes that jump, slide and change lane
 * while the camera moves, a swipe made during a pause, and tap, tilt, the restart key, game over
 * and a jump that cannot repeat in the air. Most tests start from Play.Run, which waits 0.5 s,
 * sends startGame and waits 2.7 s so the counter has ended.
 */
using UnityEngine;
using Xunit;

public class InputTests
{
    [Fact]
    public void CounterEnablesInputThenUnpausesAtItsEnd()
    {
        Scene scene = new Scene();
        Play.Wait(0.5f);
        Animation count = scene.objects["Counter"].GetComponent<Animation>();

        scene.objects["Game"].SendMessage("startGame");
        Assert.True(InputController.instance.enabled);
        Play.Wait(0.5f);
        // Input is on at once, but the counter clip is still off 15 frames later and running after
        // 6 more, so it starts between 0.5 and 0.7 s after startGame, at 1.5 times speed, while
        // the game stays paused.
        Assert.False(count.IsPlaying("Count"));
        Play.Wait(0.2f);
        Assert.True(count.IsPlaying("Count"));
        Assert.Equal(1.5f, count["Count"].speed);
        Assert.True(GameManager.instance.isGamePaused());

        Play.Wait(2f);
        Assert.True(scene.objects["HUD"].GetComponent<Animation>().IsPlaying("HudShow"));
        Assert.False(GameManager.instance.isGamePaused());
        Assert.Equal(GUIManager.GuiState.Game, GUIManager.instance.getGuiState());
    }

    [Fact]
    public void SwipesJumpSlideAndChangeLaneWithTheCamerasShake()
    {
        Scene scene = Play.Run();
        PlayerController player = scene.player;
        Transform camera = scene.mainCamera.transform;

        // An upward swipe of 400 pixels jumps and lifts the camera above its rest height of 3; the
        // reverse swipe slides and lowers it.
        Play.Swipe(540, 800, 540, 1200);
        Assert.True(player.inAir());
        Assert.True(camera.position.y > 3f);
        Play.Wait(1f);
        Assert.False(player.inAir());

        Play.Swipe(540, 1200, 540, 800);
        Assert.True(player.IsSliding());
        Assert.True(camera.position.y < 3f);
        Play.Wait(1f);

        // In the upper half of the screen the camera shakes against the swipe.
        Play.Swipe(540, 1400, 940, 1400);
        Assert.Equal(SlotPosition.Right, player.getCurrentSlotPosition());
        Assert.True(camera.position.x < 0f);
        // Three left swipes from the right lane pass Center and reach Left; the third finds no
        // lane beyond, so the player stays at the left slot, and the camera is back at rest half a
        // second later.
        Play.Swipe(940, 1400, 540, 1400);
        Play.Swipe(940, 1400, 540, 1400);
        Play.Swipe(940, 1400, 540, 1400);
        Play.Wait(0.5f);
        Assert.Equal(SlotPosition.Left, player.getCurrentSlotPosition());
        Assert.Equal(-Scene.SlotDistance, player.transform.position.x);
        Assert.Equal(new Vector3(0f, 3f, -10f), camera.position);
    }

    [Fact]
    public void SwipeWhilePausedIsDoneOnlyIfTheGameUnpausesWithinQueuedTime()
    {
        Scene scene = new Scene();
        Play.Wait(0.5f);
        scene.objects["Game"].SendMessage("startGame");
        Play.Swipe(540, 800, 540, 1200);
        Play.Wait(2.6f);
        Assert.False(scene.player.inAir());

        GameManager.instance.pauseGame(true);
        scene.objects["Game"].SendMessage("startGame");
        Play.Wait(1f);
        // After the swipe sent right after startGame, the player is not in the air 2.6 s later;
        // this swipe comes 1 s into the pause, is not done at once, and has made the player jump
        // 1.6 s later.
        Play.Swipe(540, 800, 540, 1200);
        Assert.False(scene.player.inAir());
        Play.Wait(1.6f);
        Assert.True(scene.player.inAir());
    }

    [Fact]
    public void TapAttacksTiltMovesRespawnsAndGameOverStopsInput()
    {
        Scene scene = Play.Run();
        PlayerController player = scene.player;

        // Began and Ended only 2 pixels apart count as a tap rather than a swipe, and the tap
        // plays the attack.
        Host.Touch(TouchPhase.Began, 540, 960);
        Play.Wait(Play.Frame);
        Host.Touch(TouchPhase.Ended, 542, 962);
        Play.Wait(Play.Frame);
        Assert.True(player.animation.IsPlaying("Attack"));

        InputController.instance.freeHorizontalMovement = true;
        Host.Tilt(0.5f);
        Play.Wait(1f);
        Assert.True(player.transform.position.x > 1f);
        Host.Tilt(0f);
        InputController.instance.freeHorizontalMovement = false;

        GameManager.instance.pauseGame(true);
        Host.Key(KeyCode.R);
        Play.Wait(0.5f);
        Assert.Equal(SlotPosition.Center, player.getCurrentSlotPosition());
        Assert.False(GameManager.instance.isGamePaused());

        InputController.instance.gameOver();
        Play.Swipe(540, 800, 540, 1200);
        Assert.False(player.inAir());
    }

    [Fact]
    public void NoJumpWhileInTheAir()
    {
        Scene scene = Play.Run();
        float top = 0f;
        scene.player.jump(false, false);
        // Calling jump on every one of 30 frames must not lift the peak above jumpHeight, so a
        // call made while in the air adds no height.
        for (int i = 0; i < 30; ++i)
        {
            scene.player.jump(false, false);
            Play.Wait(Play.Frame);
            top = System.Math.Max(top, scene.player.transform.position.y);
        }
        Assert.InRange(top, 1.9f, scene.player.jumpHeight + 0.001f);
    }
}
