/*
 * Checks the scene's moving parts frame by frame: camera follow and shake, the skybox fade,
 * bobbing and spinning water objects, a particle effect's lifetime, the demo camera orbit, the FPS
 * readout, the screenshot key, animation events and the star counter. Most tests first wait 2.1
 * seconds, so the splash has already loaded the Game scene. The others wait until the active scene
 * is named Game. Commands.Run triggers menu and key actions, and Output collects the lines a call
 * logs.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using WaterUtils;
using Xunit;

public class SceneryTests : Host
{
    [Fact]
    public void TheCameraFollowsTheCharacterAboveThreeAndEasesBackOtherwise()
    {
        Wait(2.1f);
        Transform rig = Newest<CameraFollow>().transform, character = Controller.Instance.transform;
        // A y of 8 is above the threshold of 3, so after one second the rig must have nearly
        // reached 8 while its z stays at -10.
        character.position = new Vector3(0, 8, 12);
        Wait(1f);
        Assert.InRange(rig.position.y, 7.5f, 8f);
        Assert.Equal(-10f, rig.position.z);
        // At y 2 the character is below 3, so the rig eases back toward 0 instead of following.
        character.position = new Vector3(0, 2, 12);
        Wait(1f);
        Assert.InRange(rig.position.y, 0f, 0.5f);
        character.position = new Vector3(0, 8, 12);
        // With no target, the rig must settle at y 0 within a second even though the character is
        // high again.
        Newest<CameraFollow>().FollowTargetOBJ = null;
        Wait(1f);
        Assert.InRange(rig.position.y, 0f, 0.01f);
        Assert.Equal(-10f, rig.position.z);
    }

    [Fact]
    public void TheCameraShakesWhileShakeDurationLastsThenReturns()
    {
        Wait(2.1f);
        CameraShake shake = CameraShake.Instance;
        // Setting a duration starts the shake, and the duration counts down with time: after 0.5 s
        // about 0.5 is left, and after 1.1 s the local offset is back to zero.
        shake.shakeDuration = 1f;
        Wait(0.5f);
        Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
        Assert.InRange(shake.shakeDuration, 0.4f, 0.6f);
        Wait(0.6f);
        Assert.Equal(Vector3.zero, shake.transform.localPosition);
    }

    [Fact]
    public void TheSkyboxFadeRateSwingsFromZeroToOneAndBackOverFiveSecondsEach()
    {
        Until(() => SceneManager.GetActiveScene().name == "Game");
        Wait(2.5f);
        // The fade rate rises from 0 to 1 over five seconds and then falls back. It is therefore
        // near 0.5 at 2.5 s, near 1 at 5 s and near 0.5 again at 7.5 s.
        Assert.InRange(RenderSettings.skybox.GetFloat("_FadeRate"), 0.48f, 0.52f);
        Wait(2.5f);
        Assert.InRange(RenderSettings.skybox.GetFloat("_FadeRate"), 0.98f, 1f);
        Wait(2.5f);
        Assert.InRange(RenderSettings.skybox.GetFloat("_FadeRate"), 0.48f, 0.52f);
    }

    [Fact]
    public void WaterObjectsBobSpinAndFeedTheirHeightToTheSecondMaterial()
    {
        Wait(2.1f);
        Transform buoy = Newest<ObjUpDown>().transform, wheel = Newest<rotate>().transform;
        MeshRenderer water = Newest<WaterLineHeightCtrl>().GetComponent<MeshRenderer>();
        float z = wheel.eulerAngles.z, lowest = 99, highest = -99;
        // Seven seconds of frames covers a full bob. The lowest and highest heights seen must span
        // about -6 to -4, while x stays at 4.
        for (int i = 0; i < 60 * 7; i++)
        {
            Engine.Frame();
            lowest = System.Math.Min(lowest, buoy.position.y);
            highest = System.Math.Max(highest, buoy.position.y);
        }
        Assert.InRange(lowest, -6.01f, -5.9f);
        Assert.InRange(highest, -4.1f, -3.99f);
        Assert.Equal(4f, buoy.position.x);
        // Adding 360 before the modulo keeps the angle difference positive. The wheel must have
        // turned about 270 degrees over the loop.
        Assert.InRange((wheel.eulerAngles.z - z + 360) % 360, 269f, 271f);
        // The water's surface height is written only to its second material, here -6.
        Assert.Equal(-6f, water.materials[1].GetFloat("_SurfaceHeight"));
        water.transform.position = new Vector3(0, -3, 12);
        // With a single material there is no second one to feed, so no float may be set on the one
        // that remains.
        water.materials = new[] { new Material("Alone") };
        Wait(0.1f);
        Assert.Empty(water.materials[0].floats);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheEffectReplaysAFrameAfterEnableThenEndsDeactivatedOrDestroyed(bool onlyDeactivate)
    {
        Until(() => SceneManager.GetActiveScene().name == "Game");
        ParticleSystem splash = Newest<CFX_AutoDestructShuriken>().GetComponent<ParticleSystem>();
        Newest<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        // Before the first frame the effect is neither emitting nor alive, and one frame later it
        // has replayed.
        Assert.False(splash.enableEmission);
        Assert.False(splash.IsAlive(true));
        Engine.Frame();
        Assert.True(splash.enableEmission);
        Assert.True(splash.IsAlive(true));
        // The effect stays active until just past two seconds and then ends. Casting the
        // GameObject to bool tells whether it still exists, which holds only when OnlyDeactivate
        // keeps it instead of destroying it.
        Wait(1.9f);
        Assert.True(splash.gameObject.activeSelf);
        Wait(0.2f);
        Assert.False(splash.IsAlive(true));
        Assert.False(splash.gameObject.activeInHierarchy);
        Assert.Equal(onlyDeactivate, (bool)splash.gameObject);
    }

    [Fact]
    public void TheDemoCameraOrbitsItsCentreOnlyWhileRotating()
    {
        Wait(2.1f);
        Transform demo = Newest<CFX_Demo_RotateCamera>().transform;
        Vector3 before = demo.position;
        Wait(1f);
        // One second of orbit moves the camera about 2.6 units along a circle of radius 5 around
        // the origin.
        Assert.InRange((demo.position - before).magnitude, 2.5f, 2.7f);
        Assert.InRange(demo.position.magnitude, 4.99f, 5.01f);
        // rotating is static, so every instance shares it. It is set back to true before the
        // assert so that later tests start with rotation on.
        CFX_Demo_RotateCamera.rotating = false;
        before = demo.position;
        Wait(1f);
        CFX_Demo_RotateCamera.rotating = true;
        Assert.Equal(before, demo.position);
    }

    [Fact]
    public void UnlockEditingClearsLocked()
    {
        Wait(2.1f);
        Assert.True(Newest<CFX_InspectorHelp>().Locked);
        Commands.Run("CFX_InspectorHelp.Unlock");
        Assert.False(Newest<CFX_InspectorHelp>().Locked);
    }

    [Fact]
    public void TheFpsCounterShowsEachSecondAndRestartReloadsAtTimeScaleOne()
    {
        Wait(2.1f);
        FPSscript fps = Newest<FPSscript>();
        Wait(1.05f);
        // After the first full second, the text shows the number of frames counted in that second,
        // 59 or 60.
        Assert.Matches("^FPS: (59|60)$", fps.fpsText.text);
        GameplayManager before = GameplayManager.Instance;
        // Restart must reset a paused time scale of 0 to 1 and reload the Game scene with a new
        // GameplayManager.
        Time.timeScale = 0;
        fps.Restart();
        Engine.Frame();
        Assert.Equal((1f, "Game"), (Time.timeScale, SceneManager.GetActiveScene().name));
        Assert.NotSame(before, GameplayManager.Instance);
    }

    [Fact]
    public void KeyPAsksTheHostForAScreenshot()
    {
        Wait(2.1f);
        string said = Output(() => Commands.Run("key P"));
        // P must log a screenshot request with a numbered file name and a size of 3.
        Assert.Matches(@"\[host\] screenshot F:\\New Folder\\1\d{4}\.png size 3", said);
    }

    [Fact]
    public void AnimationEventsClearDeathAndRestartFromSceneZero()
    {
        Wait(2.1f);
        Animator animator = Controller.Instance.Characters[0].GetComponent<Animator>();
        // A nonzero death value shows that resetDeathFlag clears it to 0.
        animator.SetFloat("death", -55f);
        Commands.Run("AnimationEvents.resetDeathFlag");
        Assert.Equal(0f, animator.GetFloat("death"));
        Commands.Run("AnimationEvents.PrepRestart");
        // PrepRestart loads scene 0 after about one second. Game is still active at 0.95 s, Splash
        // is active by 1.05 s, and the splash returns to Game two seconds later.
        Wait(0.95f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Wait(0.1f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Wait(2f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheStarCountStaysBetweenOneAndThree()
    {
        Wait(2.1f);
        ThreeStarManager stars = ThreeStarManager.Instance;
        // init starts the count at 1, and five AddStar calls stop at 3.
        stars.init();
        Assert.Equal(1, stars.getStars());
        for (int i = 0; i < 5; i++) stars.AddStar();
        Assert.Equal(3, stars.getStars());
    }
}
