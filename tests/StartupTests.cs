/*
 * Follows the program from start-up through the logo video, the licence-check scene and the menu.
 * It also exercises the key field, the Activator's answer handlers, the menu buttons and the
 * fullscreen video player. Scenes advance through Load, Frames and EngineHost.Run, and user input
 * goes through one shared Commands instance whose output is discarded. Answer calls Activator's
 * private handlers by reflection with a built HTTPResult, so each reply shape is checked without a
 * network.
 */
using System.Collections.Generic;
using System.Reflection;
using SelbeRio.Android;
using SelbeRio.Data;
using SelbeRio.Interface;
using SelbeRio.Interface.Video;
using SelbeRio.Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests : FreshWorld {

    /// <summary>
    /// Shared by all tests in the class; writing to TextWriter.Null drops everything it prints.
    /// </summary>
    private static readonly Commands player = new Commands(System.IO.TextWriter.Null);

    /// <summary>
    /// Runs after the base constructor has cleared the settings reference through Restart, so
    /// settings writes reach the save data again.
    /// </summary>
    public StartupTests() {
        // as GlobalInit has set it when the program started
        SettingsFactory.setSettingsReference(SaveDataManager.getInstance());
    }

    private static string Scene {
        get { return SceneManager.GetActiveScene().name; }
    }

    [Fact]
    public void StartUpAppliesSettingsPlaysTheLogoAndTheLicenceCheckOpensTheMenuAsDemo() {
        // Restart keeps the files, so the Init scene must read these values back as quality level
        // 2 and VOICE volume 0.25.
        SaveDataManager.getInstance().QualityLevel = 2;
        SaveDataManager.getInstance().voiceVolume = 0.25f;
        Restart();

        Load("Init");
        Frames(2);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(0.25f, SoundManager.getInstance().getLayerByName("VOICE").Volume);
        // After Init, the logo plays in VideoPlayer with frame and back hidden. After 3.1 s the
        // DRM scene is up, and one second later the menu opens with status DEMO. A further Restart
        // shows the saved data does not own the full version.
        Assert.Equal("VideoPlayer", Scene);
        Assert.False(EngineHost.FindPath("VideoPlayer/frame").activeSelf);
        Assert.False(EngineHost.FindPath("VideoPlayer/back").activeSelf);

        EngineHost.Run(3.1f);
        Assert.Equal("DRM", Scene);
        EngineHost.Run(1f);
        Assert.Equal("Interface", Scene);
        Assert.Equal(Activator.Status.DEMO, Activator.lastStatus);
        Restart();
        Assert.False(SaveDataManager.getInstance().OwnsFullVersion);
    }

    [Fact]
    public void TypedKeyIsGroupedAndItsActivationIsRefused() {
        Load("DRM");
        // The typed key gets a dash after every three characters, so "ab12cd3" becomes
        // "ab1-2cd-3". A value that is already grouped and has one more character is kept as
        // typed.
        player.Run("set DRM/code ab12cd3");
        Assert.Equal("ab1-2cd-3", EngineHost.FindPath("DRM/code").GetComponent<InputField>().text);
        player.Run("set DRM/code ab1-2cd-3e");
        Assert.Equal("ab1-2cd-3e", EngineHost.FindPath("DRM/code").GetComponent<InputField>().text);

        // The host survives scene loads so the activator's coroutines keep running. The key is
        // sent without dashes, and within 40 frames exactly one answer, DEMO, arrives.
        Host host = new GameObject("host").AddComponent<Host>();
        Object.DontDestroyOnLoad(host.gameObject);
        Activator activator = new Activator(host);
        List<Activator.Status> answers = new List<Activator.Status>();
        activator.ActivationStatusChanged += (status, target) => answers.Add(status);
        activator.Activate("ab12cd3e");
        Frames(40);
        Assert.Equal(new[] { Activator.Status.DEMO }, answers);
        Assert.Equal("IMEI(0,learning)", activator.getMeta());
    }

    private class Host : MonoBehaviour { }

    /// <summary>
    /// Calls the named private handler with a null sender and an HTTPResult built from content and
    /// error, the same two arguments a LoadComplete handler receives.
    /// </summary>
    private static void Answer(Activator activator, string handler, string content, string error) {
        typeof(Activator).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(activator,
            new object[] { null, new HTTPLoader.HTTPResult(content, error, null) });
    }

    [Fact]
    public void ActivatorReadsActivatedDemoAndErrorAnswers() {
        Activator activator = new Activator(new GameObject("drm").AddComponent<DRM>());
        List<Activator.Status> answers = new List<Activator.Status>();
        activator.ActivationStatusChanged += (status, target) => answers.Add(status);

        // Traced in order: activated true gives ACTIVATED, false gives DEMO, an error field (with
        // lastStatus already ERROR) gives ERROR, and a transport error gives ERROR. For activation
        // replies, both success true and text that is not JSON give ACTIVATED.
        Answer(activator, "IMEILoadComplete", "{\"activated\": true}", string.Empty);
        Answer(activator, "IMEILoadComplete", "{\"activated\": false}", string.Empty);
        Activator.lastStatus = Activator.Status.ERROR;
        Answer(activator, "IMEILoadComplete", "{\"error\": \"x\"}", string.Empty);
        Answer(activator, "IMEILoadComplete", string.Empty, "Cannot resolve host");
        Answer(activator, "activationLoadComplete", "{\"success\": true}", string.Empty);
        Answer(activator, "activationLoadComplete", "not json", string.Empty);

        Assert.Equal(new[] { Activator.Status.ACTIVATED, Activator.Status.DEMO, Activator.Status.ERROR,
            Activator.Status.ERROR, Activator.Status.ACTIVATED, Activator.Status.ACTIVATED }, answers);
    }

    [Fact]
    public void MenuOpensChapterOneOnlyShowsTheDemoBoxHoversAndQuits() {
        Load("Interface");
        // Hovering cap2 swaps its sprite to cap2_over and shows the hand cursor. Moving on to demo
        // restores the sprite and clears the cursor.
        player.Run("hover Interface/cap2");
        Assert.Equal("cap2_over", EngineHost.FindPath("Interface/cap2").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("hand", Cursor.currentTexture.name);
        player.Run("hover Interface/demo");
        Assert.Equal("cap2", EngineHost.FindPath("Interface/cap2").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Null(Cursor.currentTexture);

        // In demo mode cap4 only shows the demo box, and the scene does not change.
        player.Run("click Interface/cap4");
        Assert.True(EngineHost.FindPath("Interface/demo").activeSelf);
        Assert.Equal("Interface", Scene);

        // An empty Interface_Capitol scene and one empty chapter let cap1 load that scene and set
        // currentChapterIndex to 0.
        EngineHost.RegisterScene("Interface_Capitol", () => { });
        SelbeRio.Interface.InterfacePlayList.ActionList.AddCapitol(new List<SelbeRio.Interface.InterfacePlayList.InterfaceAction>());
        player.Run("click Interface/cap1");
        Frames(3);
        Assert.Equal("Interface_Capitol", Scene);
        Assert.Equal(0, SelbeRio.Interface.InterfacePlayList.ActionList.currentChapterIndex);

        // The menu is reloaded because cap1 left it. Close then sets the engine's quit request.
        Load("Interface");
        player.Run("click Interface/close");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void IntroPlaysSkippableAndReturnsToTheMenu() {
        Load("Interface");
        // The intro shows skip but not back, and Escape returns to the menu within three frames.
        player.Run("click Interface/intro");
        Frames(3);
        Assert.Equal("VideoPlayer", Scene);
        Assert.True(EngineHost.FindPath("VideoPlayer/skip").activeSelf);
        Assert.False(EngineHost.FindPath("VideoPlayer/back").activeSelf);
        player.Run("key Escape");
        Frames(3);
        Assert.Equal("Interface", Scene);
    }

    /// <summary>
    /// VideoPlayer reads the MovieConfig on load, so Create must come first. Only the names,
    /// controls and nonChapter vary here.
    /// </summary>
    private static FullscreenPlayer Play(string movie, string target, string prev, bool controls, bool nonChapter) {
        MovieConfig.Create(movie, target, prev, false, true, controls, false, nonChapter);
        Load("VideoPlayer");
        return Object.FindObjectOfType<FullscreenPlayer>();
    }

    [Fact]
    public void VideoPlayerPlaysPausesStopsSeeksAndSavesItsVolume() {
        FullscreenPlayer video = Play("intro.mp4", "Interface", "DRM", true, true);
        RenderHeads.Media.AVProVideo.MediaPlayer media = video.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
        Frames(2);
        Assert.True(media.Player.IsPlaying());
        Assert.True(EngineHost.FindPath("VideoPlayer/back").activeSelf);

        player.Run("click VideoPlayer/frame/pause");
        Assert.False(media.Player.IsPlaying());
        player.Run("click VideoPlayer/frame/play");
        Assert.True(media.Player.IsPlaying());

        // Seeking is a press, a value of 4000 and a release, after which the player sits between
        // 4000 and 4100 ms.
        player.Run("down VideoPlayer/frame/seek");
        player.Run("set VideoPlayer/frame/seek 4000");
        player.Run("up");
        Assert.InRange(media.Player.GetCurrentTimeMs(), 4000, 4100);

        // The volume is written both to the save data and to the player.
        player.Run("set VideoPlayer/frame/volume 0.4");
        Assert.Equal(0.4f, SaveDataManager.getInstance().MovieVolume);
        Assert.Equal(0.4f, media.Player.GetVolume());

        // Stop also sets the seek slider's maximum to 0. Back loads the prev scene, DRM.
        player.Run("click VideoPlayer/frame/stop");
        Assert.False(media.Player.IsPlaying());
        Assert.Equal(0, EngineHost.FindPath("VideoPlayer/frame/seek").GetComponent<Slider>().maxValue);
        player.Run("click VideoPlayer/back");
        Frames(2);
        Assert.Equal("DRM", Scene);
    }

    [Fact]
    public void VideoPlayerWithoutAConfigGoesToTheMenuAndAVideoOutsideAChapterEndsInItsTarget() {
        // The empty scenes make loading a target do nothing else. With no MovieConfig, since
        // Restart consumed it, VideoPlayer goes straight to Interface.
        EngineHost.RegisterScene("Interface", () => { });
        EngineHost.RegisterScene("DRM", () => { });
        Load("VideoPlayer");
        Frames(2);
        Assert.Equal("Interface", Scene);

        // Without controls, frame and back stay hidden, and after 3.2 s the logo has ended and its
        // target DRM is loaded.
        FullscreenPlayer video = Play("logo.mp4", "DRM", string.Empty, false, true);
        Assert.False(EngineHost.FindPath("VideoPlayer/back").activeSelf);
        Assert.False(EngineHost.FindPath("VideoPlayer/frame").activeSelf);
        EngineHost.Run(3.2f);
        Assert.Equal("DRM", Scene);

        // a chapter video while no chapter is open
        Play("logo.mp4", "Interface", string.Empty, false, false);
        // currentChapterIndex is -1 from Restart, so no chapter is open, and the video still ends
        // in its target, Interface.
        EngineHost.Run(3.2f);
        Assert.Equal("Interface", Scene);
    }
}
