/*
 * Checks start-up and scene reloads. The splash hands over to the Game scene after two seconds,
 * and the GameEvents, AudioManager and InAppData components share one object that survives scene
 * changes. A reload of scene 0 must keep that object and its state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : Host
{
    [Fact]
    public void SplashLoadsTheGameAfterTwoSecondsKeepingTheManagers()
    {
        GameEvents events = GameEvents.Instance;
        Wait(1.9f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Wait(0.2f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Same(events, GameEvents.Instance);
        Assert.True(events.gameObject.activeInHierarchy);
        Assert.Same(events.gameObject, AudioManager.Instance.gameObject);
        Assert.Same(events.gameObject, InAppData.Instance.gameObject);
        Assert.NotNull(GameplayManager.Instance);
    }

    [Fact]
    public void AReloadOfSceneZeroKeepsTheFirstManagersAndTheScreenState()
    {
        Wait(2.1f);
        GameEvents events = GameEvents.Instance;
        AudioManager audio = AudioManager.Instance;
        // A screen value of 5 must survive a reload of scene 0, with exactly one GameEvents object
        // left and the menu music not started again.
        events.CurrentScreen = 5;
        string output = Output(() => { SceneManager.LoadScene(0); Wait(2.1f); });
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Same(events, GameEvents.Instance);
        Assert.Same(audio, AudioManager.Instance);
        Assert.Equal(5, events.CurrentScreen);
        Assert.Single(Engine.objects, o => o.GetComponent<GameEvents>() != null);
        Assert.DoesNotContain("play Music", output);
    }
}
