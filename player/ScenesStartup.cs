/*
 * Builds the start-up scene, the full-screen video player, the licence check and the main menu,
 * each registered under its scene name. Init puts a loading screen in a prefab holder that is kept
 * across scene loads and gives GlobalInit chapter 1's playlist. The video player mixes uGUI
 * buttons and sliders, which rely on the EventSystem made first, with sprite pictures whose clicks
 * come through MouseEventSystem.
 */
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using SelbeRio.Android;
using SelbeRio.Events;
using SelbeRio.Interface;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Video;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {

    private static readonly bool initScene = Add("Init", Init);
    private static readonly bool videoPlayerScene = Add("VideoPlayer", VideoPlayer);
    private static readonly bool drmScene = Add("DRM", Drm);
    private static readonly bool interfaceScene = Add("Interface", Interface);

    /// <summary>
    /// GlobalInit with the loading screen prefab and chapter 1's playlist (for each n: the lesson
    /// cap1partN, the game cap1gameN, then a NONE action; the difficulty choice before cap1game3;
    /// cap1game5 a JUMPER), and the NavigationEventManager.
    /// </summary>
    public static void Init() {
        GameObject prefabs = Build.Prefabs();
        // This keeps the holder and the loading screen under it alive through the load of the next
        // scene.
        Object.DontDestroyOnLoad(prefabs);
        GameObject loading = Build.Child(prefabs, "LoadingScreen");
        loading.AddComponent<LoadingScreen>();

        List<InterfaceAction> actions = new List<InterfaceAction>();
        // Each n adds three actions and n = 3 adds one more, so the list holds 28. For n = 3 the
        // order is cap1part3, cap1game3 as GAME_DIFICULTY, cap1game3 again as a CHAPTER, then
        // none.
        for (int n = 1; n <= 9; n++) {
            actions.Add(new InterfaceAction(ActionType.MOVIE, "cap1part" + n, ActionSubType.PART));
            if (n == 3) {
                actions.Add(new InterfaceAction(ActionType.CHAPTER, "cap1game3", ActionSubType.GAME_DIFICULTY));
            }
            actions.Add(new InterfaceAction(n == 5 ? ActionType.JUMPER : ActionType.CHAPTER, "cap1game" + n));
            actions.Add(new InterfaceAction(ActionType.NONE, "none"));
        }
        CapitolList chapter = new CapitolList(actions.Count);
        // CopyTo fills elements from index 0 and throws if the array is shorter than the list,
        // which is why the CapitolList is made with actions.Count.
        actions.CopyTo(chapter.elements);

        GlobalInit init = Build.Root("GlobalInit").AddComponent<GlobalInit>();
        init.loadingScreenPrefab = loading;
        init.capitols = new[] { chapter };
        Build.Root("NavigationEventManager").AddComponent<NavigationEventManager>();
        Build.Done();
    }

    /// <summary>The full-screen player: UI controls in screen pixels, back and skip as sprite buttons.</summary>
    public static void VideoPlayer() {
        Build.Camera();
        Build.Root("EventSystem").AddComponent<EventSystem>();
        GameObject root = Build.Root("VideoPlayer");
        FullscreenPlayer player = root.AddComponent<FullscreenPlayer>();
        player.display = Build.Child(root, "display", 960, 540).AddComponent<DisplayUGUI>();
        player.buttonFrame = Build.Child(root, "frame", 960, 100).AddComponent<Image>();
        // The play, pause, stop, seek and volume controls are children of the frame, so their
        // positions are relative to it; play and pause share -760, -20.
        GameObject frame = player.buttonFrame.gameObject;
        player.playButton = Build.Child(frame, "play", -760, -20).AddComponent<Button>();
        player.pauseButton = Build.Child(frame, "pause", -760, -20).AddComponent<Button>();
        player.stopButton = Build.Child(frame, "stop", -560, -20).AddComponent<Button>();
        player.seekBar = Build.Child(frame, "seek", 0, 60).AddComponent<Slider>();
        player.seekBar.hitSize = new Vector2(1400, 30);
        player.volumeSlider = Build.Child(frame, "volume", 660, -20).AddComponent<Slider>();
        player.continueButton = Build.Child(root, "continue", 760, 540).AddComponent<Button>();
        player.restartButton = Build.Child(root, "restart", 1160, 540).AddComponent<Button>();
        // Back and skip are sprite pictures; MouseEventSystem's Awake switches on
        // MouseEventProccessor, which raises their clicks.
        player.backButton = Build.Picture(root, "back", -8, 4.4f, true).AddComponent<MouseEventSystem>();
        player.skipButton = Build.Picture(root, "skip", 8, 4.4f, true).AddComponent<MouseEventSystem>();
        // This adds the GameControl root, with its own continue and restart pictures, to this
        // scene before Done.
        GameControlButtons();
        Build.Done();
    }

    /// <summary>The licence check, with the key field grouping what is typed.</summary>
    public static void Drm() {
        // The InputField takes its input through this EventSystem.
        Build.Root("EventSystem").AddComponent<EventSystem>();
        GameObject root = Build.Root("DRM");
        root.AddComponent<DRM>();
        GameObject code = Build.Child(root, "code", 960, 540);
        CodeField field = code.AddComponent<CodeField>();
        field.field = code.AddComponent<InputField>();
        // Each edit of the text calls codeInputChanged on the CodeField.
        field.field.onValueChanged.AddListener(field.codeInputChanged);
        Build.Done();
    }

    /// <summary>The main menu: the intro and chapter buttons, the demo box, the close button.</summary>
    public static void Interface() {
        Build.Camera();
        GameObject root = Build.Root("Interface");
        MainInterface menu = root.AddComponent<MainInterface>();
        menu.demoBox = Build.Picture(root, "demo", 0, 0);
        menu.demoBox.SetActive(false);
        // One texture is shared by all five buttons as their hand cursor.
        Texture2D hand = new Texture2D(64, 64);
        hand.name = "hand";
        string[] names = { "intro", "cap1", "cap2", "cap3", "cap4" };
        // The buttons go left to right at y -2 with x = -6 + 3i: intro at -6, cap1 at -3, and so
        // on up to cap4 at 6.
        for (int i = 0; i < names.Length; i++) {
            CapButton button = Build.Picture(root, names[i], -6 + 3 * i, -2, true).AddComponent<CapButton>();
            // This reads the sprite from the object's SpriteRenderer; without one, GetComponent
            // gives null and this line throws.
            button.normalState = button.GetComponent<SpriteRenderer>().sprite;
            button.overState = Build.Blank(names[i] + "_over");
            button.handCursor = hand;
        }
        InterfaceCloseButton close = Build.Picture(root, "close", 8, 4.4f, true).AddComponent<InterfaceCloseButton>();
        close.spriteRenderer = close.GetComponent<SpriteRenderer>();
        Build.Done();
    }
}
