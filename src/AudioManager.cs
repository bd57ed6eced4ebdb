/*
 * Plays the game's sounds and background music, gated by music and sound settings kept in
 * PlayerPrefs, where 1 means on. The object survives scene loads, and the static Instance lets
 * callers reach it without a reference. Awake loads or seeds the settings and starts the music;
 * callers that change IsMusic must call PlayBackgroundMusic again to apply it.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    // The AudioSources 
    /// </summary>
    public AudioSource Button;
    public AudioSource WaterSplash;
    public AudioSource ObjectiveFailure;
    public AudioSource ObjectiveCompletion;
    public AudioSource Star;
    public AudioSource BackgroundMusic;

    /// <summary>
    // Save if music and sounds are off or on
    /// </summary>
    [HideInInspector]
    public int IsMusic, IsSound;
    int i;
    bool ShurikenPlayed;

    /// <summary>
    // Singleton Instance for this class
    /// </summary>
    static AudioManager instance;
    public static AudioManager Instance {
        get {return instance; }
    }

    void Awake()
    {
        // A second AudioManager, from a reload of its scene, goes and leaves the first in place.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(transform.gameObject);
        if (PlayerPrefs.HasKey("Music") && PlayerPrefs.HasKey("Music"))
        {
            IsMusic = PlayerPrefs.GetInt("Music");
            IsSound = PlayerPrefs.GetInt("Sound");
        }
        else{
            // First run: both settings default to on and are saved so later runs read them.
            IsMusic = 1;
            IsSound = 1;
            PlayerPrefs.SetInt("Music", IsMusic);
            PlayerPrefs.SetInt("Sound", IsSound);
        }
        PlayBackgroundMusic();
    }
    public void PlayButton()
    {
        if (IsSound == 1)
        {
            Button.Play();
        }
    }
    public void PlayWaterSplash()
    {
        if (IsSound == 1)
        {
            WaterSplash.Play();
        }
    }
    public void PlayObjectiveCompletion()
    {
        if (IsSound == 1)
        {
            ObjectiveCompletion.Play();
        }
    }
    public void PlayObjectiveFailure()
    {
        if (IsSound == 1)
        {
            ObjectiveFailure.Play();
        }
    }
    public void PlayBackgroundMusic()
    {
        if (IsMusic == 1)
        {
            BackgroundMusic.Play();
        }
        else if (IsMusic == 0)
        {
            BackgroundMusic.Stop();
        }
    }
    public void PlayStar()
    {
        if (IsSound == 1)
        {
            Star.Play();
        }
    }
}
