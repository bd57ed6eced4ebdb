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
}
