// The scene table: for each scene the scripts load, a method that builds its root objects as the saved scene holds
// them (root scripts, tagged and named objects, placeholder clips and sprites under the names the scripts look up).
// Fields left empty here are filled by the engine stand-in's scene wiring.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// Each name becomes a new AudioClip with that name in Boot, in this order, so SoundController
    /// can find a clip by name, as PlaySound("Btn") does on the home page.
    /// </summary>
    static readonly string[] SoundNames =
    {
        "Btn", "Pause", "CoinPreLoop", "CoinOne", "ClaimReward", "BtnNomDiscount", "AfterRedeem", "Redeem", "SuccessfulRedemption",
        "SuccessfulCheckIn", "GachaponFall", "CapsulesFall", "CoinMechanism", "Dispense", "Electric", "BallShake", "CSuperLouder",
        "CRareLouder", "CCommonLouder", "CoinObtain", "MonsterDie2", "FireWall", "FastEffect", "SlowEffect", "GalnotorDeath",
        "GalnotorSplat", "PotExplostion", "Dragon", "Monster Combo", "Sea Monster", "Mountain Monster", "Big Fish", "Flame Monster",
        "Monster Egg", "Bird", "Meatball", "GalnotorWalking", "BatsFly"
    };
    /// <summary>
    /// Becomes SoundController.musics the same way as SoundNames: one AudioClip per name, in this
    /// order.
    /// </summary>
    static readonly string[] MusicNames = { "BGM_Explore", "BGM_Register", "BGShop", "MC_MenuBG", "MC_GameBG" };

    /// <summary>
    /// Maps each scene name to the method that builds its root objects. "HomePage" is set to Empty
    /// before RegisterHomePage runs, so an assignment made there replaces it. A group whose partial
    /// method has no body adds nothing, and its scene keeps whatever entry it already had.
    /// </summary>
    public static void Register()
    {
        SceneManager.SceneTable["Boot"] = Boot;
        SceneManager.SceneTable["Login"] = Login;
        SceneManager.SceneTable["Select"] = Select;
        SceneManager.SceneTable["Tutorial"] = Tutorial;
        SceneManager.SceneTable["HomePage"] = Empty;
        RegisterHomePage();
        RegisterNomPage();
        RegisterExplorerAndShop();
        RegisterGetHigh();
        RegisterGalbeRio();
    }

    // Each group of scenes registers itself in its own file (SceneTable.NAME.cs).
    static partial void RegisterHomePage();
    static partial void RegisterNomPage();
    static partial void RegisterExplorerAndShop();
    static partial void RegisterGetHigh();
    static partial void RegisterGalbeRio();

    /// <summary>
    /// The object is created at the root of the scene with the given components already added.
    /// </summary>
    static GameObject Make(string name, params Type[] components) { return new GameObject(name, components); }

    /// <summary>
    /// Passing false to SetParent keeps the new object's default local position, rotation and scale
    /// under the parent instead of adjusting them to hold a world placement. The caller gets the
    /// added T component, not the GameObject.
    /// </summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Makes one new T per name, with its name set, in the same order as the input; no names give
    /// an empty list.
    /// </summary>
    static List<T> Assets<T>(IEnumerable<string> names) where T : UnityEngine.Object, new()
    {
        return names.Select(n => new T { name = n }).ToList();
    }

    /// <summary>What every scene holds: the main camera and a canvas with the FaderPanel that GlobalManager finds.</summary>
    static Canvas Common(string canvasName = "Canvas")
    {
        // The tag is what lets Camera.main find this camera, which Dragon and BackgroundCloud use
        // to read CameraBounds.
        Make("Main Camera", typeof(Camera)).tag = "MainCamera";
        var canvas = Make(canvasName, typeof(Canvas)).GetComponent<Canvas>();
        var fader = Child<Image>(canvas, "FaderPanel");
        fader.tag = "FaderPanel";
        fader.gameObject.AddComponent<CanvasGroup>();
        Child<Image>(fader, "LoadingCircle");
        return canvas;
    }

    /// <summary>
    /// Used for scenes that need only the camera and the fader canvas.
    /// </summary>
    static void Empty() { Common(); }

    static void Boot()
    {
        var canvas = Common();
        var sound = Make("SoundController").AddComponent<SoundController>();
        sound.sounds = Assets<AudioClip>(SoundNames);
        sound.musics = Assets<AudioClip>(MusicNames);
        // Builds nine entries, indexes 0 to 8, each holding one clip named "Random" plus its
        // index. Global.SOUND_TYPE.SOUND_FLAME_THROWER (8) is the last index this list holds.
        sound.randomList = Enumerable.Range(0, 9).Select(i => new SoundController.RandomList { randomSounds = Assets<AudioClip>(new[] { "Random" + i }) }).ToList();
        Make("LoadResourceManager").AddComponent<LoadResourceManager>();
        Child<LoadingText>(canvas, "LoadingText");
    }

    static void Login() { Common(); }

    static void Select()
    {
        var canvas = Common();
        var page = Make("SelectPageManager").AddComponent<SelectPageManager>();
        // The sprites come from these names, one per name in the same order, so index i of each
        // array refers to the same galnotor.
        page.strGalnotorNames = new[] { "Gabee", "Galbe", "Bento", "Nomster" };
        page.sprGalnotorNames = page.strGalnotorNames.Select(n => new Sprite { name = n }).ToArray();
        page.txtSelectGalnotor = Child<Text>(canvas, "txtSelectGalnotor");
        page.txtSelectGalnotor.gameObject.AddComponent<FadeInOutUI>();
        page.imgDownArrow = Child<Image>(canvas, "imgDownArrow");
        page.imgDownArrow.gameObject.AddComponent<VerticalMoveUI>();
        page.inputNickName = Child<InputField>(canvas, "inputNickName");
        page.popupFeedback = Child<PopupFeedback>(canvas, "PopupFeedback");
        // The popup exists in the scene but starts hidden.
        page.popupFeedback.gameObject.SetActive(false);
        var scroll = Child<VerticalScrollSnapSelect>(canvas, "ScrollSelectGalnotor");
        scroll.selectPageManager = page;
        page.scrollSelectGalnotor = scroll;
        var screens = Child<RectTransform>(scroll, "Screens");
        // The scroll gets the container as its screens; "Top" is made first, so galnotor i ends up
        // as child i + 1 of Screens.
        scroll._screensContainer = screens;
        Child<RectTransform>(screens, "Top");
        // Makes one SelectGalnotorController per name, in strGalnotorNames order, named after it.
        page.galnotors = page.strGalnotorNames.Select(n => Child<SelectGalnotorController>(screens, n)).ToArray();
        Make("TwilioMessaging").AddComponent<TwilioMessaging>();
    }

    static void Tutorial()
    {
        var canvas = Common();
        var tutorial = Make("TutorialManager").AddComponent<TutorialManager>();
        // The scroll sits under the canvas, and the manager gets it directly rather than looking
        // it up.
        tutorial.tutorialScroll = Child<HorizontalScrollSnapTutoria>(canvas, "TutorialScroll");
    }
}
