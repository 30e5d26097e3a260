/*
 * Checks the endless track: which theme is laid for the avatar's level, how laid pieces come
 * toward the player and are laid anew, and the autopilot, which steers the player around obstacles
 * placed by hand and changes the player's tuning while it is active. Laid collects the names of
 * all pieces under the platform, obstacle and scene parents; the theme number sits before (Clone)
 * in those names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests
{
    static string[] Laid(Scene scene)
    {
        return new[] { scene.track.platformParent, scene.track.obstacleParent, scene.track.sceneParent }
            .SelectMany(p => p.transform.Cast<Transform>()).Select(t => t.gameObject.name).ToArray();
    }

    [Fact]
    public void ThemeOfTheAvatarsLevelLoadsTenFramesInAndOnStart()
    {
        Scene scene = new Scene();
        AssetsUnlocker unlocker = scene.objects["Track"].GetComponent<AssetsUnlocker>();
        InfiniteObjectHistory history = unlocker.GetComponent<InfiniteObjectHistory>();
        // Time runs at half speed here; after the 12 frames of the wait, theme 1 is laid, its sky
        // and fog are set, the history component has been replaced and the time scale is back at
        // 1.
        Time.timeScale = 0.5f;

        Play.Wait(0.4f);
        Assert.NotEmpty(Laid(scene));
        Assert.All(Laid(scene), name => Assert.EndsWith(" 1(Clone)", name));
        Assert.All(new[] { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" },
            face => Assert.Equal("Sky 1", unlocker.m_skyboxMat.GetTexture(face).name));
        Assert.Equal(unlocker.m_AssetsLevel[0].m_fogColor, RenderSettings.fogColor);
        Assert.Equal(unlocker.m_AssetsLevel[0].m_fogColor, unlocker.m_glowEffect.glowTint);
        Assert.NotSame(history, unlocker.GetComponent<InfiniteObjectHistory>());
        Assert.Equal(1f, Time.timeScale);

        // Choosing level 2 and then starting lays theme 2 in its place.
        scene.levels[1].OnMouseButtonDown();
        scene.objects["Game"].SendMessage("startGame");
        Play.Wait(0.1f);
        Assert.All(Laid(scene), name => Assert.EndsWith(" 2(Clone)", name));
        Assert.Equal(unlocker.m_AssetsLevel[1].m_fogColor, RenderSettings.fogColor);

        string[] laid = Laid(scene);
        List<string> log = Play.Log();
        // Starting again with the same theme keeps the laid pieces and logs nothing.
        unlocker.OnStart();
        Play.Wait(0.1f);
        Assert.Equal(laid, Laid(scene));
        Assert.Empty(log);
    }

    [Fact]
    public void TrackComesToThePlayerAndNeverEnds()
    {
        Scene scene = Play.Run();
        // The z of the farthest platform is recorded so that, after 10 s or 300 frames, the far
        // end can be shown to be laid at the same distance again.
        float far = scene.track.platformParent.transform.Cast<Transform>().Max(t => t.position.z);

        Play.Wait(10f);

        // Pieces left behind are gone, and the far end is laid anew.
        Assert.Contains(scene.track.obstacleParent.transform.Cast<Transform>(), t => t.position.z < 3f);
        Assert.InRange(scene.track.platformParent.transform.Cast<Transform>().Count(), 7, 8);
        Assert.Equal(far, scene.track.platformParent.transform.Cast<Transform>().Max(t => t.position.z), 0);
    }
}

public class AutopilotTests
{
    Scene m_scene;
    AssetsEnvironement m_theme;

    public AutopilotTests()
    {
        // xUnit builds a new instance for each test, so each test gets its own scene, with the
        // autopilot switched on after 0.1 s.
        m_scene = new Scene();
        // No theme is laid, so only the pieces that a test places come near.
        AssetsUnlocker unlocker = m_scene.objects["Track"].GetComponent<AssetsUnlocker>();
        unlocker.enabled = false;
        m_theme = unlocker.m_AssetsLevel[0];
        Play.Wait(0.1f);
        m_scene.objects["Autopilot"].SetActive(true);
        Play.Wait(0.1f);
    }

    void Place(E_ObstacleType type, SlotPosition lane, float z = 2f, E_ObstacleType? shape = null)
    {
        // The prefab is picked by shape when one is given, else by type, so an obstacle can act as
        // one type with the body of another; one frame lets the autopilot react.
        ObstacleObject obstacle = Object.Instantiate(m_theme.m_obstacleObject[(int)(shape ?? type)]);
        obstacle.obstacleType = type;
        obstacle.transform.position = new Vector3((int)lane * Scene.SlotDistance, 0f, z);
        Play.Wait(Play.Frame);
    }

    void PlaceAll(E_ObstacleType type)
    {
        foreach (SlotPosition lane in new[] { SlotPosition.Right, SlotPosition.Left, SlotPosition.Center })
            Place(type, lane);
    }

    [Fact]
    public void BigObstacleInTheLaneMovesThePlayerToAFreeLane()
    {
        Place(E_ObstacleType.Big, SlotPosition.Center);
        Assert.NotEqual(SlotPosition.Center, m_scene.player.getCurrentSlotPosition());
    }

    [Fact]
    public void JumpObstaclesMakeItJump()
    {
        PlaceAll(E_ObstacleType.Jump);
        Assert.True(m_scene.player.inAir());
    }

    [Fact]
    public void DuckObstaclesMakeItSlide()
    {
        PlaceAll(E_ObstacleType.Duck);
        Assert.True(m_scene.player.IsSliding());
    }

    [Fact]
    public void CoinInAnotherLaneDrawsIt()
    {
        // The coin platform carries its coin in the right lane.
        Object.Instantiate(m_theme.m_platformObject[2]).transform.position = new Vector3(0f, 0f, 2f);
        Play.Wait(Play.Frame);
        Assert.Equal(SlotPosition.Right, m_scene.player.getCurrentSlotPosition());
    }

    [Fact]
    public void NoLanePossibleKeepsThePlayerInPlace()
    {
        List<string> log = Play.Log();
        // With a Big obstacle in every lane there is nowhere to go, so the player stays in the
        // center without jumping or sliding, and nothing is logged.
        PlaceAll(E_ObstacleType.Big);
        Assert.Equal(SlotPosition.Center, m_scene.player.getCurrentSlotPosition());
        Assert.False(m_scene.player.inAir() || m_scene.player.IsSliding());
        Assert.Empty(log);
    }

    [Theory]
    [InlineData(E_ObstacleType.Big)]
    // The Duck obstacle's collider sits on an ObstacleTrigger child.
    [InlineData(E_ObstacleType.Duck)]
    public void SideLanePlayerWithAnObstacleCloseInTheMiddleTakesThePossibleLane(E_ObstacleType shape)
    {
        m_scene.player.changeSlots(SlotPosition.Left);
        Place(E_ObstacleType.Jump, SlotPosition.Center);
        // The player's lane is blocked by a Big obstacle at z 2.9 and the center lane only by a
        // jump obstacle at z 2, so the center lane, crossed with a jump, is the possible one.
        Place(E_ObstacleType.Big, SlotPosition.Left, 2.9f, shape);
        // The jump follows the lane change 0.1 s later.
        Play.Wait(0.2f);
        Assert.Equal(SlotPosition.Center, m_scene.player.getCurrentSlotPosition());
        Assert.True(m_scene.player.inAir());
    }

    [Fact]
    public void SwitchingItOnAndOffScalesAndRestoresTheTuning()
    {
        PlayerController player = m_scene.player;
        AnimationState slide = player.animation[player.GetComponent<PlayerAnimation>().runSlideAnimationName];
        System.Func<double[]> tuning = () => new double[] { player.horizontalSpeed, player.slideDuration, player.gravity, player.jumpHeight, slide.speed }
            .Select(f => System.Math.Round(f, 3)).ToArray();
        // With the autopilot on, horizontal speed is 2.5 times, slide duration 0.4 times, gravity
        // 2 times and jump height 1.5 times the plain values, and the slide clip runs 2.5 times
        // faster; the loop runs twice to show that switching does not compound.
        for (int i = 0; i < 2; ++i)
        {
            Assert.Equal(new[] { 25, 0.32, 80, 3, 2.5 }, tuning());
            m_scene.objects["Autopilot"].SetActive(false);
            Assert.Equal(new[] { 10, 0.8, 40, 2, 1.0 }, tuning());
            m_scene.objects["Autopilot"].SetActive(true);
        }
    }
}
