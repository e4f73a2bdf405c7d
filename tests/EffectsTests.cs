/*
 * Runs frames and checks what the scene's effects leave: the background colour, the bow shadow's
 * height, rising texts that climb, fade and go, a late logo animation and a badge chosen by
 * platform. It also checks that a pause stops game time while real-time calls go on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : GameTest
{
    [Fact]
    public void EffectsFollowTheCameraPinTheShadowRiseAndFadePlayLateAndShowByPlatform()
    {
        Camera.main.backgroundColor = new Color(1, 0, 0);
        Find<Bow>("Bow").transform.eulerAngles = new Vector3(0, 0, 30);
        var risingText = GameObject.Find("RisingText");
        var spawned = new GameObject("Spawned");
        spawned.AddComponent<Renderer>();
        spawned.AddComponent<RisingText>().setup(7, 3, 2);
        var animation = Find<Animation>("Logo");
        Assert.False(animation.isPlaying);
        Assert.Equal("LogoIntro", animation.clip.name);
        Assert.True(animation.samples > 0 && !animation["LogoIntro"].enabled);
        Host.Run(0.9f);
        Assert.Equal(new Color(1, 0, 0), Find<Image>("Background").color);
        Assert.Equal(-4.5f, GameObject.Find("BowShadow").transform.position.y, 3);
        Assert.Equal(4, risingText.transform.position.y, 1);
        Assert.Equal(0.5f, risingText.GetComponent<Renderer>().material.color.a, 1);
        // A text given its points, duration and speed keeps them.
        Assert.Equal("7", spawned.GetComponent<TextMesh>().text);
        // Rising 2 units a second for 0.9 s gives 1.8, and fading over 3 s leaves an alpha of 1 −
        // 0.9/3 = 0.7.
        Assert.Equal(1.8f, spawned.transform.position.y, 1);
        Assert.Equal(0.7f, spawned.GetComponent<Renderer>().material.color.a, 1);
        Assert.True(animation.isPlaying);
        Host.Run(1.1f);
        // A destroyed object compares equal to null, so this shows that the scene's rising text
        // was destroyed within 2 s.
        Assert.True(risingText == null);

        Assert.NotNull(GameObject.Find("GooglePlayBadge"));
        var badge = Find<ActivateOS>("StoreBadge");
        badge.operatingSystem = ActivateOS.OperatingSystem.Apple;
        // Disabling and then enabling runs OnEnable again, which picks the badge for the new
        // platform.
        badge.enabled = false;
        badge.enabled = true;
        Assert.Null(GameObject.Find("GooglePlayBadge"));
    }

    [Fact]
    public void PauseAndRealInvokeRepeatingRunOnTheRealTimeClock()
    {
        var level = Level.current;
        int resumed = 0, repeats = 0;
        float time = Time.time, lifeTime = level.lifeTimeElapsed;
        level.Pause(1, () => resumed++);
        level.RealInvokeRepeating(0.4f, () => repeats++);
        Assert.Equal(0, Time.timeScale);
        // With timeScale 0, game time stands still, but the 0.4 s repeat fires at 0.4 and 0.8 s of
        // real time, and the 1 s pause ends between 0.9 and 1.1 s.
        Host.Run(0.9f);
        Assert.Equal((0, 2), (resumed, repeats));
        Assert.Equal(time, Time.time);
        Assert.Equal(lifeTime, level.lifeTimeElapsed);
        Host.Run(0.2f);
        Assert.Equal((1, 1f), (resumed, Time.timeScale));
        Assert.True(Time.time > time);
    }
}
