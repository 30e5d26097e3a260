using UnityEngine;
using Xunit;

public class VolumeOffTest
{
    [Fact]
    public void ActivatingItTurnsTheSoundOff()
    {
        Scene scene = new Scene();
        Play.Wait(0.1f);
        Assert.Equal(1f, AudioListener.volume);

        scene.objects["SoundOff"].SetActive(true);

        Assert.Equal(0f, AudioListener.volume);
    }
}
