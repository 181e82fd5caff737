/*
 * Builds the chapter, difficulty and audio player scenes from Build's helpers and registers each
 * builder under its scene name. Each public builder starts with a camera and a root, wires the
 * fields of the components it adds, and ends with Build.Done. GameControlButtons opens no camera
 * and calls no Done, so it only adds to whatever scene its caller is still building.
 */
using SelbeRio.Events;
using SelbeRio.Interface;
using SelbeRio.Interface.CapitolInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {

    /// <summary>
    /// These fields exist so that Add runs for each name and builder when the class is initialized;
    /// nothing here reads their bool values.
    /// </summary>
    private static readonly bool capitolScene = Add("Interface_Capitol", InterfaceCapitol);
    private static readonly bool dificultyScene = Add("Dificulty", Dificulty);
    private static readonly bool audioPlayerScene = Add("AudioPlayer", AudioPlayerScene);

    /// <summary>
    /// The chapter screen: chapter 1's numbered children (1, 3, … the lessons; 2, 4, … the games),
    /// which CapButtonResolver turns into elements; the indicator, back and play.
    /// </summary>
    public static void InterfaceCapitol() {
        Build.Camera();
        GameObject root = Build.Root("Interface_Capitol");
        CapitolInterface screen = root.AddComponent<CapitolInterface>();
        GameObject chapter = Build.Child(root, "chapter1");
        // The chapter is deactivated before CapButtonResolver is added, so the resolver's Awake
        // waits until something makes the chapter active.
        chapter.SetActive(false);
        // Pass n places two pictures in a column at x = -8 + 1.9n, the odd name on top and the
        // even one below: n = 1 gives 1 and 2 at x -6.1, and n = 9 gives 17 and 18 at x 9.1.
        for (int n = 1; n <= 9; n++) {
            Build.Picture(chapter, (2 * n - 1).ToString(), -8 + 1.9f * n, 1);
            Build.Picture(chapter, (2 * n).ToString(), -8 + 1.9f * n, -1);
        }
        chapter.AddComponent<CapButtonResolver>();
        screen.capitols = new[] { chapter };
        GameObject indicator = Build.Child(root, "indicator");
        InterfaceIndicator marks = indicator.AddComponent<InterfaceIndicator>();
        marks.indicators = new[] { Build.Picture(indicator, "lesson_mark"), Build.Picture(indicator, "game_mark") };
        screen.indicator = marks;
        screen.backButton = Build.Picture(root, "back", -8, 4.4f, true);
        screen.playButton = Build.Picture(root, "play", 8, -4.4f, true);
        // This is a one-second mono clip of 44100 samples at 44100 Hz, not streamed.
        screen.capitolInterfaceSounds = new[] { AudioClip.Create("capitol_voice1", 44100, 1, 44100, false) };
        Build.Done();
    }

    public static void Dificulty() {
        Build.Camera();
        GameObject root = Build.Root("Dificulty");
        DificultySelector selector = root.AddComponent<DificultySelector>();
        selector.medieButton = Build.Picture(root, "medie", -3, 0, true);
        selector.mareButton = Build.Picture(root, "mare", 3, 0, true);
        Build.Done();
    }

    /// <summary>The song of the chapter with its picture; the controls are UI in screen pixels.</summary>
    public static void AudioPlayerScene() {
        Build.Camera();
        Build.Root("EventSystem").AddComponent<EventSystem>();
        GameObject root = Build.Root("AudioPlayer");
        AudioPlayer player = root.AddComponent<AudioPlayer>();
        player.image = Build.Sequence(root, "image", 0, 1, "cap1", "cap2", "cap3", "cap4");
        player.backBtn = Build.Picture(root, "back", -8, 4.4f, true);
        // Play and pause are put at the same point.
        player.playButton = Build.Child(root, "play", 200, 100).AddComponent<Button>();
        player.pauseButton = Build.Child(root, "pause", 200, 100).AddComponent<Button>();
        player.stopButton = Build.Child(root, "stop", 400, 100).AddComponent<Button>();
        player.seekBar = Build.Child(root, "seek", 960, 160).AddComponent<Slider>();
        player.seekBar.hitSize = new Vector2(1400, 30);
        player.volume = Build.Child(root, "volume", 1620, 100).AddComponent<Slider>();
        Build.Done();
    }

    /// <summary>Continue and restart as sprite buttons, beside the video player's own.</summary>
    private static void GameControlButtons() {
        GameObject root = Build.Root("GameControl");
        GameControl control = root.AddComponent<GameControl>();
        control.continueButton = Build.Picture(root, "continue", -2, -4.4f, true);
        control.restartButton = Build.Picture(root, "restart", 2, -4.4f, true);
    }
}
