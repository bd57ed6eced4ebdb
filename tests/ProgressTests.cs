/*
 * Checks how saved progress, audio settings and the tutorial flag carry across restarts, with
 * PlayerPrefs as the store that the tests read and edit directly. Each test changes values through
 * InAppData or AudioManager, calls Restart and then asserts what the next run reads back. Output
 * collects the lines a call logs, such as "[audio] play ...", so a test can tell which sounds a
 * run started.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressTests : Host
{
    /// <summary>
    /// Every key the first run must write as 0. Each one is read with a default of -1, so a key
    /// that was never written fails the check instead of passing as 0.
    /// </summary>
    static readonly string[] Keys = { "ClassicBestScore", "TimedBestScore", "ArcadeBestScore", "TotalCash", "Character1", "Character2",
        "Character3", "Character4", "Character5", "Character6", "Character7", "SelectedCharacter" };

    [Fact]
    public void FirstRunWritesTheDefaultsAndLaterRunsReadTheProgressBack()
    {
        Assert.All(Keys, key => Assert.Equal(0, PlayerPrefs.GetInt(key, -1)));
        InAppData.Instance.SetClassicBestScore(40);
        InAppData.Instance.SetArcadeBestScore(12);
        InAppData.Instance.CreditCash(250);
        InAppData.Instance.BuyCharacter3();
        InAppData.Instance.SetSelectedCharacter(3);
        Restart();
        InAppData data = InAppData.Instance;
        // The timed score was never set, so its 0 shows that the untouched defaults survive next
        // to the changed values.
        Assert.Equal((40, 0, 12, 250, 3), (data.ClassicBestScore, data.TimedBestScore, data.ArcadeBestScore, data.GetTotalCash(), data.GetSelectedCharacter()));
        Assert.True(data.GetCharacter3());
        Assert.False(data.GetCharacter2());
        // Waiting past two seconds lets the splash hand over to the game scene before scene 0 is
        // loaded again.
        Wait(2.1f);
        data.CreditCash(5);
        SceneManager.LoadScene(0);
        Wait(0.1f);
        // Reloading scene 0 must keep the same InAppData object. The cash credited after the
        // restart, 250 + 5 = 255, shows that the in-memory state carries over.
        Assert.Same(data, InAppData.Instance);
        Assert.Equal((255, 3, true), (InAppData.Instance.TotalCash, InAppData.Instance.SelectedCharacter, InAppData.Instance.Character3));
    }

    [Fact]
    public void AMissingKeyPutsEveryValueBackToItsDefault()
    {
        InAppData.Instance.CreditCash(250);
        InAppData.Instance.BuyCharacter2();
        // Rewrites the saved file without its Character7 line, so exactly one key is missing while
        // the cash and Character2 entries remain.
        File.WriteAllLines(PlayerPrefs.path, File.ReadAllLines(PlayerPrefs.path).Where(l => !l.StartsWith("Character7=")));
        Restart();
        // Cash 250 and Character2 were still saved, yet one missing key makes the next run reset
        // every value and write the missing key back as 0.
        Assert.Equal((0, false), (InAppData.Instance.GetTotalCash(), InAppData.Instance.GetCharacter2()));
        Assert.Equal(0, PlayerPrefs.GetInt("Character7", -1));
    }

    [Fact]
    public void MusicAndSoundStartOnAndALaterRunReadsThem()
    {
        string first = Output(() => { Restart(); Wait(2.1f); });
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Sound")));
        Assert.Contains("[audio] play Music", first);
        Assert.Contains("[audio] play GameMusic", first);
        // With IsMusic at 0, PlayBackgroundMusic must leave the background source stopped.
        AudioManager.Instance.IsMusic = 0;
        AudioManager.Instance.PlayBackgroundMusic();
        Assert.False(AudioManager.Instance.BackgroundMusic.isPlaying);
        // Turning both settings off in PlayerPrefs means the next run must read 0 for each and
        // start no sound at all.
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.SetInt("Sound", 0);
        string later = Output(() => { Restart(); Wait(2.1f); });
        Assert.Equal((0, 0), (AudioManager.Instance.IsMusic, AudioManager.Instance.IsSound));
        Assert.DoesNotContain("play", later);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void EachSoundPlaysOnlyWhileSoundIsOn(int sound)
    {
        AudioManager audio = AudioManager.Instance;
        audio.IsSound = sound;
        string played = Output(() =>
        {
            audio.PlayButton();
            audio.PlayWaterSplash();
            audio.PlayObjectiveCompletion();
            audio.PlayObjectiveFailure();
            audio.PlayStar();
        });
        // Each sound must appear in the log exactly when sound is 1 and never when it is 0.
        foreach (string name in new[] { "ButtonSound", "WaterSplashSound", "ObjectiveCompletionSound", "ObjectiveFailureSound", "StarSound" })
            Assert.Equal(sound == 1, played.Contains("[audio] play " + name));
    }

    [Fact]
    public void TheTutorialShowsOnFirstLaunchStepsThroughItsScreensAndIsSeenOnce()
    {
        Wait(2.1f);
        TutorialManager tutorial = Newest<TutorialManager>();
        // The panel is the parent of all three screens, and finishing the tutorial hides it.
        GameObject panel = tutorial.Screen[0].transform.parent.gameObject;
        bool[] Shown() => tutorial.Screen.Select(s => s.activeInHierarchy).ToArray();
        Assert.Equal(new[] { true, false, false }, Shown());
        // Next moves forward one screen and Back moves back one, so two Nexts reach screen 3 and
        // two Backs return to screen 1.
        tutorial.OnClickNextScreen1();
        tutorial.OnClickNextScreen2();
        Assert.Equal(new[] { false, false, true }, Shown());
        tutorial.OnClickBackScreen3();
        Assert.Equal(new[] { false, true, false }, Shown());
        tutorial.OnClickBackScreen2();
        Assert.Equal(new[] { true, false, false }, Shown());
        tutorial.OnClickNextScreen1();
        tutorial.OnClickNextScreen2();
        // A third Next on the last screen closes the panel and stores firstTime as 1. A later run
        // reads that value and keeps the panel hidden.
        tutorial.OnClickNextScreen3();
        Assert.False(panel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("firstTime"));
        Restart();
        Wait(2.2f);
        Assert.False(Newest<TutorialManager>().Screen[0].transform.parent.gameObject.activeSelf);
    }
}
