/*
 * Checks menu behaviour through keys, clicks and timed frames: the back key during a run, on the
 * map and with no ad loaded, the reset at the end of the map clip, flashing images, the sound-off
 * switch, and booster purchases paid for with coins stored in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BackKeyInARunShowsTheAdThenQuitsOnce()
    {
        Play.Run();
        List<string> log = Play.Log();

        // The first back key shows the interstitial ad and the second quits; the log holds a
        // single line, so the ad is not shown twice.
        Host.Key(KeyCode.Escape);
        Play.Wait(0.1f);
        Host.Key(KeyCode.Escape);
        Play.Wait(0.1f);

        Assert.True(Application.quitRequested);
        Assert.Equal(new[] { "Log: Interstitial ad shown" }, log);
    }

    [Fact]
    public void BackKeyWithNoAdLoadedQuitsAtOnce()
    {
        Play.Run();
        AdMobManager.instance.IsAdLoaded = false;
        List<string> log = Play.Log();

        Host.Key(KeyCode.Escape);
        Play.Wait(0.1f);

        Assert.True(Application.quitRequested);
        Assert.Empty(log);
    }

    [Fact]
    public void BackKeyOnTheMapClicksTheMapMenu()
    {
        Scene scene = new Scene();
        Play.Wait(0.1f);

        Host.Key(KeyCode.Escape);
        Play.Wait(0.1f);

        Assert.True(scene.map.animation.IsPlaying("Map Show"));
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void MapClipEndResetsTheFades()
    {
        Scene scene = new Scene();
        Play.Wait(0.1f);
        EndResetAnim reset = scene.map.GetComponent<EndResetAnim>();
        // All three fades start at 0.5; after the clip ends, two are reset to 1 and the map fade
        // to 0.01.
        reset.m_GameOver.alpha = reset.m_MapR.alpha = reset.m_Map.alpha = 0.5f;

        scene.map.GetComponent<UIPlayAnimation>().Play(true, false);
        Play.Wait(0.6f);

        Assert.Equal(1f, reset.m_GameOver.alpha);
        Assert.Equal(1f, reset.m_MapR.alpha);
        Assert.Equal(0.01f, reset.m_Map.alpha);
    }

    [Fact]
    public void ImagesFlashOnThenOffThenOn()
    {
        Scene scene = new Scene();
        Color on = new Color(1f, 1f, 1f), off = new Color(1f, 0f, 0f);

        // At 0.1 s the images are white, at 0.6 s red, and at 0.9 s white again.
        Play.Wait(0.1f);
        Assert.All(scene.images, i => Assert.Equal(on, i.color));
        Play.Wait(0.5f);
        Assert.All(scene.images, i => Assert.Equal(off, i.color));
        Play.Wait(0.3f);
        Assert.All(scene.images, i => Assert.Equal(on, i.color));
    }

    [Fact]
    public void ActivatingVolumeOffTurnsTheSoundOff()
    {
        Scene scene = new Scene();
        Play.Wait(0.1f);

        scene.objects["SoundOff"].SetActive(true);

        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void BoosterShowsBuysAndEndsBought()
    {
        Scene scene = new Scene();
        PlayerPrefs.SetInt("Coins", 1800);
        Play.Wait(0.1f);
        BoosterButton magnet = scene.boosters[0];
        Assert.Equal("booster_progress_00", magnet.m_progressBar.spriteName);
        Assert.Equal("500", magnet.m_priceLabel.text);

        // The first purchase costs 500 of the 1800 coins, leaving 1300, and raises the magnet to
        // level 1, with the next price shown as 1.200.
        magnet.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
        Assert.Equal("booster_progress_01", magnet.m_progressBar.spriteName);
        Assert.Equal("1.200", magnet.m_priceLabel.text);
        Assert.Equal(1300, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Magnet"));

        // The second click pays 1200 of the 1300 coins; the coins are then set to 3000, and the
        // third click spends all of them, reaching level 3, where the label reads Bought.
        magnet.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
        PlayerPrefs.SetInt("Coins", 3000);
        magnet.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
        Assert.Equal("booster_progress_03", magnet.m_progressBar.spriteName);
        Assert.Equal("Bought", magnet.m_priceLabel.text);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void PurchaseShortOfCoinsOrAtMaxLevelChangesNothing()
    {
        Scene scene = new Scene();
        PlayerPrefs.SetInt("Coins", 700);
        PlayerPrefs.SetInt("Magnet", 3);
        Play.Wait(0.1f);
        BoosterButton magnet = scene.boosters[0], shield = scene.boosters[1];
        List<string> log = Play.Log();

        // The shield costs 800 but only 700 coins are held, so it is refused with one log line;
        // the magnet at level 3 is already bought, so its click logs and spends nothing.
        shield.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
        magnet.SendMessage("OnClick", SendMessageOptions.RequireReceiver);

        Assert.Equal(new[] { "Log: NotEnoughCoins" }, log);
        Assert.Equal("800", shield.m_priceLabel.text);
        Assert.Equal("Bought", magnet.m_priceLabel.text);
        Assert.Equal(700, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("Shield"));
        Assert.Equal(3, PlayerPrefs.GetInt("Magnet"));
    }
}
