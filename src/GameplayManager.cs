/*
 * Drives the game's screen flow between menu, shop, gameplay, pause and game over by tweening UI
 * alphas with DOTween over 0.3 seconds and switching screens off once the fades end. Each button
 * handler sets GameEvents.Instance.CurrentScreen, starts the fades, and for gameplay runs per-mode
 * setup chosen by CurrentGameMode. GameplayToGameover later reads the Score and flip labels to
 * update best scores and credit cash through InAppData. Delays, the Timed countdown and pausing
 * run as coroutines started and stopped by string name, so a StopCoroutine with that name cancels
 * every run begun that way on this component.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameplayManager : MonoBehaviour
{

    /// <summary>
    /// Each screen has a fader whose Image alpha is tweened, a root object that is switched on and
    /// off, and an element list whose alphas fade together.
    /// </summary>
    public GameObject GamoverFader;

    public GameObject GamoverScreen;

    public GameObject[] GamoverElements;


    public GameObject ShopFader;

    public GameObject ShopScreen;

    public GameObject[] ShopElements;


    public GameObject MenuFader;

    public GameObject MenuScreen;

    public GameObject[] MenuElements;


    [HideInInspector]
    public int OrbsCollected = 0;

    [HideInInspector]
    public int PeasantsSaved = 0;


    public GameObject PauseFader;

    public GameObject PauseScreen;


    public GameObject GameplayScreen;

    public GameObject[] GameplayScreenElements;


    /// <summary>
    /// Scratch values shared by the fade code: each step reads a component's color into TheColor,
    /// changes only alpha and tweens back, so the RGB is kept.
    /// </summary>
    private Color TheColor;

    private Image TheImage;

    private Text TheText;

    public AudioSource BackgroundMusic;


    public Text TextualFeedack;


    public Text Height;

    /// <summary>
    /// The label text is the running score itself: ScoreFeedback and GameplayToGameover parse it as
    /// an int, so it must hold digits before scoring starts.
    /// </summary>
    public Text Score;

    [Header("Game Over Results")]
    public Text GP_Best_Score;
    public Text GP_Score;
    public Text GP_Front_Flips;
    public Text GP_Back_Flips;
    public Text GP_Game_Mode;
    public Text Cash_Rewarded;
    [Header("Timed Mode Text")]
    public Text Time_Counter;


    /// <summary>
    /// Compared against GameMode values cast to int; OnClickMode sets it before play.
    /// </summary>
    public int CurrentGameMode;

    /// <summary>
    /// Holds the reward computed at the most recent game over.
    /// </summary>
    private int cashRewarded = 0;

    public GameObject GameCharacter;
    public GameObject ShopCharacter;

    public GameObject TheCharacter;

    /// <summary>
    /// Set in Awake, so Instance returns null before that; if several exist, the last to wake
    /// replaces it.
    /// </summary>
    private static GameplayManager instance;

    public static GameplayManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so music stays silent until "Music" is
        // stored as 1.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            BackgroundMusic.Play();
        }
        instance = this;
    }

    public void OnClickMode(int gameMode)
    {

        // Must be set before OnClickPlay, whose switch reads it to start the counter or the
        // objectives.
        CurrentGameMode = gameMode;

        MenuFadeOut();

        // Fades the menu fader to clear alongside MenuFadeOut and schedules the menu root to
        // switch off after the 0.3 s fade.
        TheImage = MenuFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;
        TheImage.DOColor(TheColor, 0.3f);
        StartCoroutine("DisableComponent", MenuScreen);

        OnClickPlay();

    }

    IEnumerator StartCounter()
    {

        // The do-while waits a full second before each decrement, so "60" reaches 0 after 60
        // waits; WaitForSeconds uses scaled time, so the countdown freezes while pause holds
        // Time.timeScale at 0.
        do
        {
            yield return new WaitForSeconds(1);
            Time_Counter.text = (int.Parse(Time_Counter.text) - 1).ToString();
        }
        while (int.Parse(Time_Counter.text) > 0);

        // Ends the round when the counter hits 0; GameplayToGameover only acts if the screen is
        // still Gameplay.
        GameplayToGameover();
        StopCoroutine("StartCounter");

    }

    public void OnClickMore()
    {
        // Opens a store developer page through the platform's URL handler.
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
    }

    public void OnClickShop()
    {

        GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Shop;

        ShopManager.Instance.ShowShop();

        // Alpha is set to 0 at once and then tweened to 0.33, so the shop fader always fades in
        // from clear whatever its previous state.
        TheImage = ShopFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;
        TheImage.color = TheColor;
        TheColor.a = 0.33f;
        ShopScreen.SetActive(true);
        TheImage.DOColor(TheColor, 0.3f);

        MenuFadeOut();
        ShopFadeIn();

        // Swaps the gameplay character model for the shop preview model.
        GameCharacter.SetActive(false);
        ShopCharacter.SetActive(true);
    }

    public void OnClickShopBack()
    {

        GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Menu;

        TheImage = ShopFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;
        TheImage.DOColor(TheColor, 0.3f);
        // The shop root switches off after 0.3 s, matching the fade length.
        StartCoroutine("DisableComponent", ShopScreen);
        ShopFadeOut();

        MenuScreen.SetActive(true);

        foreach (GameObject go in MenuElements)
        {
            TheImage = go.transform.GetComponent<Image>();
            TheColor = TheImage.color;
            TheColor.a = 1f;
            TheImage.DOColor(TheColor, 0.3f);
        }

        GameCharacter.SetActive(true);

        // Only the character at the index from GetSelectedCharacter stays active; all others are
        // switched off.
        for (int i = 0; i < Controller.Instance.Characters.Length; i++)
        {
            Controller.Instance.Characters[i].SetActive(i == InAppData.Instance.GetSelectedCharacter());
        }

        // Points Controller's Animator reference at the selected model; Rebind resets that
        // Animator so it starts from its default state.
        Controller.Instance.animController = Controller.Instance.Characters[InAppData.Instance.SelectedCharacter].GetComponent<Animator>();

        Controller.Instance.animController.Rebind();

        ShopCharacter.SetActive(false);

    }

    public void OnClickPlay()
    {

        // Activated first so the elements are in the active hierarchy while they fade.
        GameplayScreen.SetActive(true);

        GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Gameplay;

        // Each element is forced to alpha 0 and tweened to 1. An element without an Image throws
        // when its color is read, and the catch then handles it as a Text, so each element needs
        // one of the two.
        foreach (GameObject go in GameplayScreenElements)
        {
            try
            {
                TheImage = go.transform.GetComponent<Image>();
                TheColor = TheImage.color;
                TheColor.a = 0;
                TheImage.color = TheColor;
                TheColor.a = 1f;
                TheImage.DOColor(TheColor, 0.3f);
            }
            catch (System.Exception)
            {
                TheText = go.transform.GetComponent<Text>();
                TheColor = TheText.color;
                TheColor.a = 0;
                TheText.color = TheColor;
                TheColor.a = 1f;
                TheText.DOColor(TheColor, 0.3f);
            }
        }
        ObjectivesManager.Instance.HideArcadeVisualsBugFix();

        switch (CurrentGameMode)
        {
            case (int)GameMode.Classic:

                break;
            case (int)GameMode.Timed:
                // Resets the counter to 60, sets it white at alpha 0 and fades it in; stopping
                // before starting keeps a retry from leaving two countdowns each subtracting a
                // second.
                Time_Counter.text = "60";
                Time_Counter.color = Color.white;
                TheColor = Time_Counter.color;
                TheColor.a = 0;
                Time_Counter.color = TheColor;
                Time_Counter.gameObject.SetActive(true);
                TheColor.a = 1f;
                Time_Counter.DOColor(TheColor, 0.3f);
                StopCoroutine("StartCounter");
                StartCoroutine("StartCounter");
                break;
            case (int)GameMode.Arcade:
                ObjectivesManager.Instance.Init();
                break;

        }


        // Hides the game over screen, which is still showing when play starts from a retry.
        GameoverFadeOut();

        TheImage = GamoverFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;
        TheImage.DOColor(TheColor, 0.3f);
        StartCoroutine("DisableComponent", GamoverScreen);

        // The character appears 0.3 s later, once the fades end; stopping first makes repeated
        // presses restart the delay instead of spawning twice.
        StopCoroutine("SpawnCharacter");
        StartCoroutine("SpawnCharacter", 0.3f); //spawn delay

    }

    public IEnumerator SpawnCharacter(float time)
    {

        yield return new WaitForSeconds(time);

        // Deactivating then reactivating makes Unity call OnDisable and OnEnable on the
        // character's components, restarting them; the Controller is then enabled explicitly.
        TheCharacter.SetActive(false);
        TheCharacter.SetActive(true);
        TheCharacter.GetComponent<Controller>().enabled = true;

        StopCoroutine("SpawnCharacter");

    }

    public void GameplayToGameover()
    {
        // The guard makes a second call after the round has ended do nothing, and ignores calls
        // from pause or menu.
        if (GameEvents.Instance.CurrentScreen == (int)GameEvents.CurScreen.Gameplay)
        {
        

            GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Gameover;

            foreach (GameObject go in GameplayScreenElements)
            {
                try
                {
                    TheImage = go.transform.GetComponent<Image>();
                    TheColor = TheImage.color;
                    // Gameplay elements dim to 0.33 alpha rather than vanishing, leaving the round
                    // visible behind the results.
                    TheColor.a = 0.33f;
                    TheImage.DOColor(TheColor, 0.3f);
                }
                catch (System.Exception)
                {
                    TheText = go.transform.GetComponent<Text>();
                    TheColor = TheText.color;
                    TheColor.a = 0.33f;
                    TheText.DOColor(TheColor, 0.3f);
                }
            }

            GP_Score.text = Score.text;

            switch (CurrentGameMode)
            {
                case (int)GameMode.Classic:
                    GP_Game_Mode.text = "Classic";
                    // A score above the stored best becomes the new best; the first branch shows
                    // the freshly stored best, the second this round's score, and GP_Best_Score
                    // then shows the stored best after any update.
                    if (int.Parse(Score.text) > InAppData.Instance.GetClassicBestScore())
                    {
                        InAppData.Instance.SetClassicBestScore(int.Parse(Score.text));
                        GP_Score.text = InAppData.Instance.GetClassicBestScore().ToString();
                    }
                    else if (int.Parse(Score.text) <= InAppData.Instance.GetClassicBestScore())
                    {
                        GP_Score.text = Score.text;
                    }

                    GP_Best_Score.text = InAppData.Instance.GetClassicBestScore().ToString();

                    Cash_Rewarded.text = "0";
                    // Each flip is worth 0.2 and the sum is truncated: 10 front and 4 back flips
                    // give 2.0 + 0.8 = 2.8, credited as 2.
                    cashRewarded = (int)((int.Parse(GP_Front_Flips.text) * 0.2f) + (int.Parse(GP_Back_Flips.text) * 0.2f));
                    InAppData.Instance.CreditCash(cashRewarded);
                    Cash_Rewarded.text = cashRewarded.ToString();

                    break;
                case (int)GameMode.Timed:
                    GP_Game_Mode.text = "Timed";
                    // Stops the countdown so it cannot end the round again, fades the counter out,
                    // and DisableText switches it off after its 2 s cycle.
                    StopCoroutine("StartCounter");
                    TheColor = Time_Counter.color;
                    TheColor.a = 0;
                    Time_Counter.DOColor(TheColor, 0.3f);
                    StartCoroutine("DisableText", Time_Counter.gameObject);
                    if (int.Parse(Score.text) > InAppData.Instance.GetTimedBestScore())
                    {
                        InAppData.Instance.SetTimedBestScore(int.Parse(Score.text));
                        GP_Score.text = InAppData.Instance.GetTimedBestScore().ToString();
                    }
                    else if (int.Parse(Score.text) <= InAppData.Instance.GetTimedBestScore())
                    {
                        GP_Score.text = Score.text;
                    }

                    GP_Best_Score.text = InAppData.Instance.GetTimedBestScore().ToString();

                    Cash_Rewarded.text = "0";
                    // Integer division by deaths plus one: 10 flips with 2 deaths give 10 / 3 = 3;
                    // with no deaths all 10 are credited.
                    cashRewarded = ((int.Parse(GP_Front_Flips.text) + int.Parse(GP_Back_Flips.text)) / (1 + Controller.Instance.timesDied));
                    InAppData.Instance.CreditCash(cashRewarded);
                    Cash_Rewarded.text = cashRewarded.ToString();

                    break;
                case (int)GameMode.Arcade:
                    GP_Game_Mode.text = "Arcade";
                    if (int.Parse(Score.text) > InAppData.Instance.GetArcadeBestScore())
                    {
                        InAppData.Instance.SetArcadeBestScore(int.Parse(Score.text));
                        GP_Score.text = InAppData.Instance.GetArcadeBestScore().ToString();
                    }
                    else if (int.Parse(Score.text) <= InAppData.Instance.GetArcadeBestScore())
                    {
                        GP_Score.text = Score.text;
                    }

                    GP_Best_Score.text = InAppData.Instance.GetArcadeBestScore().ToString();

                    Cash_Rewarded.text = "0";
                    // Each flip is worth 0.5, multiplied by successfulTurnsPlayed and truncated: 3
                    // front and 2 back flips over 3 turns give 2.5 × 3 = 7.5, credited as 7.
                    cashRewarded = (int)(((int.Parse(GP_Front_Flips.text) * 0.5f) + (int.Parse(GP_Back_Flips.text) * 0.5f)) * Controller.Instance.successfulTurnsPlayed);
                    InAppData.Instance.CreditCash(cashRewarded);
                    Cash_Rewarded.text = cashRewarded.ToString();                    

                    break;

            }

            GameoverFadeIn();

            TheImage = GamoverFader.transform.GetComponent<Image>();
            TheColor = TheImage.color;
            TheColor.a = 0.33f;
            TheImage.DOColor(TheColor, 0.3f);
            // GameplayScreen switches off 0.3 s later, after the dimming tweens have started.
            StartCoroutine("DisableComponent", GameplayScreen);
        }
    }

    /// <summary>
    /// The root is switched off only after the 0.3 s delay, because an inactive object is not drawn
    /// and the fade would not be seen.
    /// </summary>
    void GameoverFadeOut()
    {
        foreach (GameObject go in GamoverElements)
        {
            try
            {
                TheImage = go.transform.GetComponent<Image>();
                TheColor = TheImage.color;
                TheColor.a = 0;
                TheImage.DOColor(TheColor, 0.3f);
            }
            catch (System.Exception)
            {
                TheText = go.transform.GetComponent<Text>();
                TheColor = TheText.color;
                TheColor.a = 0;
                TheText.DOColor(TheColor, 0.3f);

            }
        }
        StartCoroutine("DisableComponent", GamoverScreen);
    }
    /// <summary>
    /// Activates the root first, then fades each element to full alpha with its own RGB.
    /// </summary>
    void GameoverFadeIn()
    {
        GamoverScreen.SetActive(true);

        foreach (GameObject go in GamoverElements)
        {
            try
            {
                TheImage = go.transform.GetComponent<Image>();
                TheColor = TheImage.color;
                TheColor.a = 1;
                TheImage.DOColor(TheColor, 0.3f);
            }
            catch (System.Exception)
            {
                TheText = go.transform.GetComponent<Text>();
                TheColor = TheText.color;
                TheColor.a = 1;
                TheText.DOColor(TheColor, 0.3f);
            }
        }
    }

    /// <summary>
    /// Every menu element must carry an Image, since this fade has no Text fallback.
    /// </summary>
    void MenuFadeOut()
    {
        foreach (GameObject go in MenuElements)
        {

            TheImage = go.transform.GetComponent<Image>();
            TheColor = TheImage.color;
            TheColor.a = 0;
            TheImage.DOColor(TheColor, 0.3f);
        }

        StartCoroutine("DisableComponent", MenuScreen);

    }
    void ShopFadeOut()
    {
        foreach (GameObject go in ShopElements)
        {
            try
            {
                TheImage = go.transform.GetComponent<Image>();
                TheColor = TheImage.color;
                TheColor.a = 0;
                TheImage.DOColor(TheColor, 0.3f);
            }
            catch (System.Exception)
            {
                TheText = go.transform.GetComponent<Text>();
                TheColor = TheText.color;
                TheColor.a = 0;
                TheText.DOColor(TheColor, 0.3f);
            }
        }

        StartCoroutine("DisableComponent", ShopScreen);

    }
    /// <summary>
    /// Reactivates the menu root and fades its elements to alpha 1; OnClickMenu calls it when
    /// leaving pause or game over.
    /// </summary>
    void MenuFadeIn()
    {
        MenuScreen.SetActive(true);

        foreach (GameObject go in MenuElements)
        {
            TheImage = go.transform.GetComponent<Image>();
            TheColor = TheImage.color;
            TheColor.a = 1;
            TheImage.DOColor(TheColor, 0.3f);
        }

    }
    void ShopFadeIn()
    {
        ShopScreen.SetActive(true);

        foreach (GameObject go in ShopElements)
        {
            try
            {
                TheImage = go.transform.GetComponent<Image>();
                TheColor = TheImage.color;
                TheColor.a = 1;
                TheImage.DOColor(TheColor, 0.3f);
            }
            catch (System.Exception)
            {
                TheText = go.transform.GetComponent<Text>();
                TheColor = TheText.color;
                TheColor.a = 1;
                TheText.DOColor(TheColor, 0.3f);

            }
        }
    }

    /// <summary>
    /// Appends a metre unit to the caller's string; nothing is parsed.
    /// </summary>
    public void HeightFeedback(string thestring)
    {
        Height.text = thestring + "m";
    }

    /// <summary>
    /// Adds to the parsed label value, so the label is the score's only store; a non-integer label
    /// makes int.Parse throw.
    /// </summary>
    public void ScoreFeedback(int ScoreValue)
    {
        Score.text = (int.Parse(Score.text) + ScoreValue).ToString();
    }

    /// <summary>
    /// Flip counts also live only in the game over labels, which GameplayToGameover reads to
    /// compute cash.
    /// </summary>
    public void BackFlipsFeedback(int value)
    {
        GP_Back_Flips.text = (int.Parse(GP_Back_Flips.text) + value).ToString();
    }

    public void FrontFlipsFeedback(int value)
    {
        GP_Front_Flips.text = (int.Parse(GP_Front_Flips.text) + value).ToString();

    }

    /// <summary>
    /// Shows the object for one scaled second, then hides it.
    /// </summary>
    IEnumerator ShowHeaderFailedFeedback(GameObject go)
    {
        go.SetActive(true);
        yield return new WaitForSeconds(1f);
        go.SetActive(false);
        StopCoroutine("ShowHeaderFailedFeedback");
    }

    IEnumerator ShowFlipFailedFeedback(GameObject go)
    {
        go.SetActive(true);
        yield return new WaitForSeconds(1f);
        go.SetActive(false);
        StopCoroutine("ShowFlipFailedFeedback");
    }

    public void OnClickPause()
    {
        if (GameEvents.Instance.CurrentScreen == (int)GameEvents.CurScreen.Gameplay)
        {

            GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Pause;

            TheImage = PauseFader.transform.GetComponent<Image>();
            TheColor = TheImage.color;
            TheColor.a = 0;
            TheImage.color = TheColor;

            // The pause panel starts at zero scale and grows to full size while the fader goes
            // from alpha 0 to 0.9, both over 0.3 s.
            PauseScreen.transform.localScale = new Vector3(0f, 0f, 1f);

            PauseFader.SetActive(true);
            PauseScreen.SetActive(true);
            TheColor.a = 0.9f;
            TheImage.DOColor(TheColor, 0.3f);
            PauseScreen.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);

            GameplayFadeOut();

            switch (CurrentGameMode)
            {
                case (int)GameMode.Timed:
                    TheColor = Time_Counter.color;
                    TheColor.a = 0;
                    Time_Counter.DOColor(TheColor, 0.3f);
                    break;
                case (int)GameMode.Arcade:
                    ObjectivesManager.Instance.HideVisuals();
                    break;
            }

            // timeScale drops to 0 only after 0.3 s, so the pause tweens, which DOTween runs on
            // scaled time by default, can finish first.
            StartCoroutine("SetUnityTime", 0);

        }
    }

    public void OnClickResume()
    {
        if (GameEvents.Instance.CurrentScreen == (int)GameEvents.CurScreen.Pause)
        {
            GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Gameplay;

            // Stops a pending SetUnityTime so a resume within 0.3 s of pausing is not followed by
            // a late freeze.
            StopCoroutine("SetUnityTime");
            Time.timeScale = 1;


            GameplayFadeIn();

            TheImage = PauseFader.transform.GetComponent<Image>();
            TheColor = TheImage.color;
            TheColor.a = 0;

            // Reverses the pause: the panel shrinks to zero and the fader fades to clear, and both
            // switch off after 0.3 s.
            PauseScreen.transform.DOScale(new Vector3(0f, 0f, 1f), 0.3f);


            TheImage.DOColor(TheColor, 0.3f);

            switch (CurrentGameMode)
            {
                case (int)GameMode.Timed:
                    // The counter is reset to white and faded back in from alpha 0.
                    Time_Counter.color = Color.white;
                    TheColor = Time_Counter.color;
                    TheColor.a = 0;
                    Time_Counter.color = TheColor;
                    TheColor.a = 1f;
                    Time_Counter.DOColor(TheColor, 0.3f);
                    break;
                case (int)GameMode.Arcade:
                    ObjectivesManager.Instance.ResumeVisuals();
                    break;
            }

            StartCoroutine("DisableComponent", PauseFader);
            StartCoroutine("DisableComponent", PauseScreen);
        }
    }

    /// <summary>
    /// The gameplay root stays active here, so OnClickResume can fade the same elements back in.
    /// </summary>
    void GameplayFadeOut()
    {
        foreach (GameObject go in GameplayScreenElements)
        {
            try
            {
                TheImage = go.transform.GetComponent<Image>();
                TheColor = TheImage.color;
                TheColor.a = 0;
                TheImage.DOColor(TheColor, 0.3f);
            }
            catch (System.Exception)
            {
                TheText = go.transform.GetComponent<Text>();
                TheColor = TheText.color;
                TheColor.a = 0;
                TheText.DOColor(TheColor, 0.3f);

            }
        }
    }

    void GameplayFadeIn()
    {
        foreach (GameObject go in GameplayScreenElements)
        {
            try
            {

                TheImage = go.transform.GetComponent<Image>();
                TheColor = TheImage.color;
                TheColor.a = 1;
                TheImage.DOColor(TheColor, 0.3f);
            }
            catch (System.Exception)
            {
                TheText = go.transform.GetComponent<Text>();
                TheColor = TheText.color;
                TheColor.a = 1;
                TheText.DOColor(TheColor, 0.3f);
            }
        }
    }

    /// <summary>
    /// Waits in scaled time, so it must start while timeScale is still non-zero.
    /// </summary>
    IEnumerator SetUnityTime(float i)
    {
        yield return new WaitForSeconds(0.3f);
        Time.timeScale = i;
        StopCoroutine("SetUnityTime");
    }

    /// <summary>
    /// The 0.3 s delay matches the screen fades, so objects switch off just as they become
    /// invisible.
    /// </summary>
    IEnumerator DisableComponent(GameObject go)
    {
        yield return new WaitForSeconds(0.3f);
        go.SetActive(false);
    }

    public void OnClickRetry()
    {
        // Time must run again before OnClickPlay, whose SpawnCharacter and DisableComponent waits
        // use scaled time and would not finish at timeScale 0.
        StopCoroutine("SetUnityTime");
        Time.timeScale = 1;

        // Set to Gameplay first so later pause and game over guards accept this round.
        GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Gameplay;
        OnClickPlay();

        TheImage = PauseFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;

        PauseScreen.transform.DOScale(new Vector3(0f, 0f, 1f), 0.3f);


        TheImage.DOColor(TheColor, 0.3f);

        StartCoroutine("DisableComponent", PauseFader);
        StartCoroutine("DisableComponent", PauseScreen);

        // Calls the Controller's OnEnable directly, running its enable-time setup again.
        Controller.Instance.OnEnable();

    }

    public void OnClickMenu()
    {
        // Stops both timed coroutines and restores time so no countdown or delayed freeze carries
        // into the menu.
        StopCoroutine("SetUnityTime");
        StopCoroutine("StartCounter");
        Time.timeScale = 1;

        TheImage = PauseFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;
        PauseScreen.transform.DOScale(new Vector3(0f, 0f, 1f), 0.3f);
        TheImage.DOColor(TheColor, 0.3f);

        GameoverFadeOut();

        TheImage = GamoverFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;
        TheImage.DOColor(TheColor, 0.3f);
        // Gameplay, pause and game over roots all switch off after 0.3 s while their faders fade.
        StartCoroutine("DisableComponent", GameplayScreen);

        StartCoroutine("DisableComponent", PauseScreen);
        StartCoroutine("DisableComponent", PauseFader);
        StartCoroutine("DisableComponent", GamoverScreen);

        GameEvents.Instance.CurrentScreen = (int)GameEvents.CurScreen.Menu;

        TheImage = MenuFader.transform.GetComponent<Image>();
        TheColor = TheImage.color;
        TheColor.a = 0;
        TheImage.color = TheColor;
        // The menu fader goes from alpha 0 to 0.33, the same level as the shop fader.
        TheColor.a = 0.33f;

        MenuScreen.SetActive(true);

        TheImage.DOColor(TheColor, 0.3f);

        MenuFadeIn();
    }

    public void ShowTextualFeedback(float showTime, Text theText, string feedbackText)
    {
        // Stops any pending DisableText run on this component so an earlier hide cannot cut the
        // new message short; this also cancels the run hiding the Timed counter.
        StopCoroutine("DisableText");
        TheColor = theText.color;
        TheColor.a = 0;
        theText.color = TheColor;
        TheColor.a = 1f;
        theText.text = feedbackText;


        theText.transform.gameObject.SetActive(true);
        theText.DOColor(TheColor, 0.5f);
        // Punches the scale by 0.2 for 1 s with 2 vibrations and elasticity 1, then returns to the
        // original scale.
        theText.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 1), 1, 2, 1);


        // The message stays for 1 s, fades over 0.5 s, and is switched off 2 s after showing.
        StartCoroutine("DisableText", theText.transform.gameObject);
    }

    IEnumerator DisableText(GameObject go)
    {
        // The Text is read before the wait so the component captured at call time is the one
        // faded.
        Text theText = go.GetComponent<Text>();

        yield return new WaitForSeconds(1);

        TheColor = theText.color;
        TheColor.a = 0;
        theText.DOColor(TheColor, 0.5f);

        yield return new WaitForSeconds(1);
        go.SetActive(false);
        StopCoroutine("DisableText");
    }

    public void ShowTextualFeedback(string thestring)
    {
        StopCoroutine("DisableText");
        TextualFeedack.text = thestring;

        // Forcing white first makes the message white whatever color it had before.
        TextualFeedack.color = Color.white;
        TheColor = TextualFeedack.color;
        TheColor.a = 0;
        TextualFeedack.color = TheColor;
        TheColor.a = 1f;

        TextualFeedack.transform.gameObject.SetActive(true);
        TextualFeedack.DOColor(TheColor, 0.5f);
        TextualFeedack.transform.DOPunchScale(new Vector3(0.4f, 0.4f, 1), 1, 2, 1);


        StartCoroutine("DisableText", TextualFeedack.transform.gameObject);
    }



    /// <summary>
    /// Waits one second, sets the Image to TheColor and tweens it to alpha 0 over 0.5 s, then
    /// deactivates the object a second later.
    /// </summary>
    IEnumerator DisableImage(GameObject go)
    {
        Image theImage = go.GetComponent<Image>();

        yield return new WaitForSeconds(1);

        theImage.color = TheColor;
        TheColor.a = 0;
        theImage.DOColor(TheColor, 0.5f);


        yield return new WaitForSeconds(1);
        go.SetActive(false);
        StopCoroutine("DisableImage");
    }
}
