// Starts the game as example/ does, each test on a fresh prefs file; the engine is one static world,
// so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Host : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected Host()
    {
        PlayerPrefs.path = prefs;
        Restart();
    }

    /// <summary>Starts the host on the prefs file, as a run of the example would, up to scene 0's first Start.</summary>
    protected static void Restart()
    {
        Scenes.Start();
        Engine.Frame();
    }

    protected static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>What the stand-ins and scripts print while the action runs.</summary>
    protected static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(old); }
        return text.ToString();
    }

    /// <summary>The newest instance of a script that has no static Instance.</summary>
    protected static T Newest<T>() where T : Component => Engine.objects.Select(o => o.GetComponent<T>()).Last(c => c != null);

    protected static Rigidbody2D Body => Controller.Instance.GetComponent<Rigidbody2D>();

    /// <summary>Waits out the splash and picks a mode from the menu.</summary>
    protected static void Play(int mode)
    {
        Wait(2.1f);
        GameplayManager.Instance.OnClickMode(mode);
    }

    /// <summary>Runs frames until the condition holds, at most ten seconds.</summary>
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 600 && !condition(); i++) Engine.Frame();
        Assert.True(condition(), "the awaited moment never came");
    }

    /// <summary>At the top of the next bounce, holds one side for the given time, then waits for the landing,
    /// running atLanding once the landing is seen and before the trampoline is touched.</summary>
    protected static void Flip(bool right, float hold, Action atLanding = null)
    {
        Until(() => Body.velocity.y > 3);
        Until(() => Body.velocity.y <= 0);
        if (right) TouchInput.Instance.RightTouchDown(); else TouchInput.Instance.LeftTouchDown();
        Wait(hold);
        if (right) TouchInput.Instance.RightTouchUp(); else TouchInput.Instance.LeftTouchUp();
        Until(() => !Controller.Instance.enabled || Controller.Instance.CurrentPlayerState == 1);
        atLanding?.Invoke();
        Wait(0.1f);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
