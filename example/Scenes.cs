// The engine's part of loading the game: scene 0 and scene "Game" built from the real scripts on
// plain objects, with every field that the scripts use wired as the editor would.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WaterUtils;

/// <summary>
/// Builds each scene's objects in code, giving every script field the object or component that the
/// scene needs, so the scripts find their references filled as if set in the editor.
/// </summary>
public static class Scenes
{
    /// <summary>Empties the world, registers both scenes and loads scene 0.</summary>
    public static void Start()
    {
        // Clears the world, coroutines, prefs cache and skybox first, so a second Start begins
        // from nothing.
        Engine.Reset();
        // The builders are handed over, not called here: each runs only when its scene is loaded.
        SceneManager.Register("Splash", BuildSplash);
        SceneManager.Register("Game", BuildGame);
        SceneManager.LoadScene(0);
        // One frame is run so the loaded scene's scripts get their Start; Frame also calls
        // SceneManager.LoadPending, where a load left pending is completed.
        Engine.Frame();
    }

    static void BuildSplash()
    {
        // One object carries the shared services: GameEvents, AudioManager and InAppData, while
        // the splash script sits on its own object.
        GameObject keep = Make("Persistent");
        keep.AddComponent<GameEvents>();
        AudioManager audio = keep.AddComponent<AudioManager>();
        // Each sound is a child AudioSource named after its role, so "inspect ButtonSound" shows
        // whether it is playing.
        audio.Button = Sound("ButtonSound", keep);
        audio.WaterSplash = Sound("WaterSplashSound", keep);
        audio.ObjectiveFailure = Sound("ObjectiveFailureSound", keep);
        audio.ObjectiveCompletion = Sound("ObjectiveCompletionSound", keep);
        audio.Star = Sound("StarSound", keep);
        audio.BackgroundMusic = Sound("Music", keep);
        keep.AddComponent<InAppData>();
        Make("SplashScreen").AddComponent<SplashScreen>();
    }

    static void BuildGame()
    {
        Transform canvas = Make("Canvas").transform;
        GameObject managers = Make("Managers");
        GameplayManager game = managers.AddComponent<GameplayManager>();
        ShopManager shop = managers.AddComponent<ShopManager>();
        ObjectivesManager objectives = managers.AddComponent<ObjectivesManager>();
        managers.AddComponent<TouchInput>();
        TutorialManager tutorial = managers.AddComponent<TutorialManager>();
        managers.AddComponent<ThreeStarManager>();
        // The game scene's music is a child of Managers, separate from AudioManager's
        // BackgroundMusic in the splash scene.
        game.BackgroundMusic = Sound("GameMusic", managers);

        // The menu fader starts at alpha 0.33, while the other faders start fully transparent.
        game.MenuFader = Panel("MenuFader", canvas, 0.33f).gameObject;
        game.MenuScreen = Make("MenuScreen", canvas);
        // The five menu buttons are plain Image panels; Objects turns them into their GameObjects
        // for the field.
        game.MenuElements = Objects(Panel("ClassicButton", game.MenuScreen.transform), Panel("TimedButton", game.MenuScreen.transform),
            Panel("ArcadeButton", game.MenuScreen.transform), Panel("ShopButton", game.MenuScreen.transform), Panel("MoreButton", game.MenuScreen.transform));

        // The gameplay screen starts inactive, so its labels, though active themselves, are not
        // active in the hierarchy and "show" lists none of them until the screen is turned on.
        game.GameplayScreen = Make("GameplayScreen", canvas, false);
        Transform play = game.GameplayScreen.transform;
        game.Score = Label("Score", play, "0");
        game.Height = Label("Height", play, "0m");
        game.GameplayScreenElements = Objects(Panel("PauseButton", play), game.Score, game.Height);
        // The feedback text and the time counter start hidden even inside the screen.
        game.TextualFeedack = Label("TextualFeedback", play, "", false);
        game.Time_Counter = Label("TimeCounter", play, "60", false);
        objectives.ObjectiveTitle = Label("ObjectiveTitle", play, "OBJECTIVES", false);
        objectives.CurrentObjective = Label("CurrentObjective", play, "", false);
        objectives.NextObjective = Label("NextObjective", play, "", false);
        objectives.NextNextObjective = Label("NextNextObjective", play, "", false);
        // Three slots, each a holder with its cross as child, all inactive; names count from 1
        // while indices count from 0, so CrossHolder1 is at index 0.
        objectives.CrossHolder = new Image[3];
        objectives.Cross = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            objectives.CrossHolder[i] = Panel("CrossHolder" + (i + 1), play, 1, false);
            objectives.Cross[i] = Panel("Cross" + (i + 1), objectives.CrossHolder[i].transform, 1, false);
        }

        // The game over fader starts transparent and the game over screen inactive, like the shop
        // pair below.
        game.GamoverFader = Panel("GameoverFader", canvas, 0).gameObject;
        game.GamoverScreen = Make("GameoverScreen", canvas, false);
        Transform over = game.GamoverScreen.transform;
        game.GP_Game_Mode = Label("GameMode", over, "");
        game.GP_Score = Label("FinalScore", over, "0");
        game.GP_Best_Score = Label("BestScore", over, "0");
        game.GP_Front_Flips = Label("FrontFlips", over, "0");
        game.GP_Back_Flips = Label("BackFlips", over, "0");
        game.Cash_Rewarded = Label("CashRewarded", over, "0");
        // The game over elements are the six labels plus the Retry and Menu buttons, in this
        // order.
        game.GamoverElements = Objects(game.GP_Game_Mode, game.GP_Score, game.GP_Best_Score, game.GP_Front_Flips, game.GP_Back_Flips,
            game.Cash_Rewarded, Panel("RetryButton", over), Panel("MenuButton", over));

        game.ShopFader = Panel("ShopFader", canvas, 0).gameObject;
        game.ShopScreen = Make("ShopScreen", canvas, false);
        Transform store = game.ShopScreen.transform;
        shop.TotalCurrency = Label("TotalCurrency", store, "0");
        shop.Cost = Label("Cost", store, "");
        // The unlock button starts inactive, and its label is its child, so the label hides and
        // shows with it.
        shop.UnlockButton = Panel("UnlockButton", store, 1, false).gameObject;
        shop.UnlockFor = Label("UnlockFor", shop.UnlockButton.transform, "");
        shop.NextButton = Panel("NextButton", store).gameObject;
        shop.PreviousButton = Panel("PreviousButton", store).gameObject;
        // The buttons are kept as GameObjects on the shop, so their Images are fetched again to
        // pass through Objects.
        game.ShopElements = Objects(shop.TotalCurrency, shop.NextButton.GetComponent<Image>(), shop.PreviousButton.GetComponent<Image>(), Panel("ShopBackButton", store));

        // Unlike the other faders, the pause fader also starts inactive.
        game.PauseFader = Panel("PauseFader", canvas, 0, false).gameObject;
        game.PauseScreen = Make("PauseScreen", canvas, false);
        // The pause buttons are kept in no field; they exist only to be found by name.
        Panel("ResumeButton", game.PauseScreen.transform);
        Panel("PauseRetryButton", game.PauseScreen.transform);
        Panel("PauseMenuButton", game.PauseScreen.transform);

        Transform tutorialPanel = Make("TutorialPanel", canvas, false).transform;
        // All three tutorial screens start inactive under an inactive panel.
        tutorial.Screen = Objects(Panel("TutorialScreen1", tutorialPanel, 1, false), Panel("TutorialScreen2", tutorialPanel, 1, false),
            Panel("TutorialScreen3", tutorialPanel, 1, false));
        // The FPS label is handed to FPSscript on the camera further down.
        Text fps = Label("FPS", canvas, "");

        GameObject trampoline = Make("Trampoline");
        trampoline.tag = "Trampoline";
        // The trampoline box is 6 by 1 at y = −4 and the character box 1 by 2 at y = 0; boxes
        // overlap when the y gap is under (1 + 2) / 2 = 1.5, so the character starts 4 units clear
        // and must fall below y = −2.5 to touch.
        trampoline.transform.position = new Vector3(0, -4, 12);
        BoxCollider2D trampolineBox = trampoline.AddComponent<BoxCollider2D>();
        trampolineBox.size = new Vector2(6, 1);
        trampoline.AddComponent<Animator>();

        GameObject character = Make("Character");
        character.tag = "Player";
        character.transform.position = new Vector3(0, 0, 12);
        Rigidbody2D body = character.AddComponent<Rigidbody2D>();
        // The body is kinematic, so physics leaves it in place until a script clears the flag.
        body.isKinematic = true;
        // The small inertia makes torque turn it fast: an impulse torque of 0.1 adds 0.1 / 0.042 ×
        // 57.3 ≈ 136 degrees a second, and angular drag 10 then damps the spin each fixed step.
        body.inertia = 0.042f;
        body.angularDrag = 10f;
        BoxCollider2D characterBox = character.AddComponent<BoxCollider2D>();
        characterBox.size = new Vector2(1, 2);
        Controller controller = character.AddComponent<Controller>();
        // The controller starts disabled, so it gets no Update or FixedUpdate until something
        // enables it.
        controller.enabled = false;
        // Eight character models, of which only Model0 is active; each has its own Animator and
        // AnimationEvents.
        controller.Characters = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            controller.Characters[i] = Make("Model" + i, character.transform, i == 0);
            controller.Characters[i].AddComponent<Animator>();
            controller.Characters[i].AddComponent<AnimationEvents>();
        }
        // The animator field points at Model0's Animator, matching the one model that starts
        // active.
        controller.animController = controller.Characters[0].GetComponent<Animator>();
        // One bone per 3D collider kind, each with its collider disabled and a kinematic
        // Rigidbody.
        controller.RagdollBones = new[] { Bone<BoxCollider>("BoneBox", character), Bone<CapsuleCollider>("BoneCapsule", character),
            Bone<SphereCollider>("BoneSphere", character) };
        controller.CharacterCollider2D = characterBox;
        controller.TrampolineCollider2D = trampolineBox;
        // Both fields hold the same character object.
        game.TheCharacter = game.GameCharacter = character;
        // The shop gets the very same array as the controller, not a copy, so a change to an
        // element through one is seen through the other.
        shop.GCharacter = controller.Characters;

        // The shop character has no parent and starts inactive; of its eight models only
        // ShopModel0 is active.
        game.ShopCharacter = Make("ShopCharacter", null, false);
        shop.SCharacter = new GameObject[8];
        for (int i = 0; i < 8; i++) shop.SCharacter[i] = Make("ShopModel" + i, game.ShopCharacter.transform, i == 0);

        GameObject rig = Make("CameraRig");
        // The rig sits at z = −10, in front of the world objects placed at z = 12.
        rig.transform.position = new Vector3(0, 0, -10);
        CameraFollow follow = rig.AddComponent<CameraFollow>();
        follow.FollowTargetOBJ = character;
        follow.FollowSpeed = 5;
        GameObject camera = Make("Camera", rig.transform);
        camera.AddComponent<CameraShake>();
        camera.AddComponent<FadeSkybox>();
        camera.AddComponent<ScreenShot>();
        camera.AddComponent<FPSscript>().fpsText = fps;
        // The skybox is a material, not an object, so "inspect Skybox" finds it only because no
        // object is named Skybox.
        RenderSettings.skybox = new Material("Skybox");

        GameObject buoy = Make("Buoy");
        buoy.transform.position = new Vector3(4, -5, 12);
        buoy.AddComponent<ObjUpDown>();
        // Wire sets the field by reflection, so non-public fields can be filled too; here rotVec
        // becomes (0, 0, 90).
        Wire(Make("Wheel").AddComponent<rotate>(), "rotVec", new Vector3(0, 0, 90));
        GameObject waterLine = Make("WaterLine");
        waterLine.transform.position = new Vector3(0, -6, 12);
        MeshRenderer water = waterLine.AddComponent<MeshRenderer>();
        // The water renderer carries two materials, and WaterLineHeightCtrl receives the renderer
        // itself through targetMr.
        water.materials = new[] { new Material("Water"), new Material("WaterLineMaterial") };
        Wire(waterLine.AddComponent<WaterLineHeightCtrl>(), "targetMr", water);

        GameObject splash = Make("Splash");
        // The splash lasts 1 second and its Drops child 1.5 seconds; a check that counts children
        // sees the effect alive for 1.5 seconds after Play.
        splash.AddComponent<ParticleSystem>().duration = 1f;
        Make("Drops", splash.transform).AddComponent<ParticleSystem>().duration = 1.5f;
        splash.AddComponent<CFX_ShurikenThreadFix>();
        splash.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;

        GameObject demo = Make("DemoCamera");
        demo.transform.position = new Vector3(5, 0, 0);
        // The demo camera at x = 5 turns about DemoCenter, which has no parent and so sits at the
        // world origin.
        demo.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = Make("DemoCenter").transform;
        CFX_InspectorHelp help = Make("Help").AddComponent<CFX_InspectorHelp>();
        help.Locked = true;
        help.Title = "Splash";
        help.HelpText = "A splash effect that turns itself off once played.";
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        // The object is parented first and then zeroed locally, so it starts at its parent's
        // origin; callers set a world position afterwards where needed.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        // Activation comes last, after parent and position are in place.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text label = Make(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Panel(string name, Transform parent, float alpha = 1, bool active = true)
    {
        Image image = Make(name, parent, active).AddComponent<Image>();
        // A white colour with the given alpha, for example 0.33 for the menu fader.
        image.color = new Color(1, 1, 1, alpha);
        return image;
    }

    static AudioSource Sound(string name, GameObject parent) => Make(name, parent.transform).AddComponent<AudioSource>();

    /// <summary>
    /// T must be a Collider with a parameterless constructor so it can be added as a component.
    /// </summary>
    static GameObject Bone<T>(string name, GameObject character) where T : Collider, new()
    {
        GameObject bone = Make(name, character.transform);
        bone.AddComponent<T>().enabled = false;
        bone.AddComponent<Rigidbody>().isKinematic = true;
        return bone;
    }

    /// <summary>
    /// Gives the GameObjects of the components in the same order.
    /// </summary>
    static GameObject[] Objects(params Component[] components) => System.Array.ConvertAll(components, c => c.gameObject);

    /// <summary>
    /// The named instance field must exist on the target's type, with any access.
    /// </summary>
    static void Wire(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
