/*
 * Checks the level map: how it is scaled to fit the screen, clicks that send the avatar to another
 * level, a drag that scrolls the map only within its bounds, and a trail that is turned off once
 * the game starts.
 */
using System.Collections.Generic;
using Assets.Plugins.SmartLevelsMap.Scripts;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void MapFitsScrollsSelectsAndHidesTheTrail()
    {
        Scene scene = new Scene();
        Play.Wait(0.1f);
        Collider background = scene.map.m_mapCollider;
        Assert.Equal(0.84375f, scene.map.transform.localScale.x);
        Assert.Equal(-5f, background.bounds.min.y, 2);

        // The level the avatar stands on is not selected again; another one is.
        List<string> log = Play.Log();
        // A click at y 486 lands on the avatar's own level and logs nothing; the click at y 1459
        // picks level 2.
        Play.Click(540, 486);
        Assert.Empty(log);
        Play.Click(540, 1459);
        Assert.Equal(new[] { "Log: The avatar goes to Level 2" }, log);
        Assert.Same(scene.levels[1], LevelsMap.GetAvatarOnLevel());

        Host.Mouse(true, 540, 1300);
        Play.Wait(Play.Frame);
        Host.Mouse(true, 540, 1250);
        Play.Wait(Play.Frame);
        Assert.True(background.bounds.min.y < -5.2f);
        // Dragging far upward and releasing leaves the map's top edge at 5 after 1 s.
        Host.Mouse(true, 540, 300);
        Play.Wait(Play.Frame);
        Host.Mouse(false, 540, 300);
        Play.Wait(1f);
        Assert.Equal(5f, background.bounds.max.y, 2);

        Assert.Equal(0.5f, scene.map.m_avatar.GetComponent<TrailRenderer>().time);
        GUIManager.instance.setGuiState(GUIManager.GuiState.Game);
        Assert.Equal(0f, scene.map.m_avatar.GetComponent<TrailRenderer>().time);
    }
}
