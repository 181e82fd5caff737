/*
 * Walks the chapter menus and players, with progress and menu selection checked across scene
 * changes. Covered are the chapter screen and video player, difficulty choice, outro naming, saved
 * progress across a restart, the puzzle reload button and the audio player. The constructor loads
 * Init and registers a scene builder for cap1game1 to cap1game3. Each built scene has a
 * MainGameScript object and a clickable close button, so games can be won or lost by calling die
 * directly. One static Commands instance, with its output discarded, is shared by every test.
 * After each click that changes scene, Frames lets the load finish before the next check.
 */
using SelbeRio.Data;
using SelbeRio.GameUtil;
using SelbeRio.Interface;
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChapterTests : FreshWorld {

    /// <summary>
    /// Static, so every test in the class sends its lines through the same Commands instance.
    /// </summary>
    private static readonly Commands player = new Commands(System.IO.TextWriter.Null);

    public ChapterTests() {
        Load("Init");
        // a game scene of chapter 1 as the games have it: the game script and the close button
        foreach (string game in new[] { "cap1game1", "cap1game2", "cap1game3" }) {
            // The builder runs when the scene loads; the BoxCollider2D gives the close object
            // something to be clicked on, so the click reaches GameCloseButton.
            EngineHost.RegisterScene(game, () => {
                new GameObject("game").AddComponent<MainGameScript>();
                GameObject close = new GameObject("close");
                close.AddComponent<BoxCollider2D>();
                close.AddComponent<GameCloseButton>();
            });
        }
    }

    private static string Scene {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// Two frames let the Interface scene load before cap1 is clicked, and three more let the
    /// chapter screen open.
    /// </summary>
    private static void Open() {
        SceneManager.LoadScene("Interface");
        Frames(2);
        player.Run("click Interface/cap1");
        Frames(3);
    }

    private static Element Active {
        // ActiveELement is the element the chapter screen has selected, read from the first
        // CapitolInterface found.
        get { return Object.FindObjectOfType<CapitolInterface>().ActiveELement; }
    }

    [Fact]
    public void ChapterScreenSelectsAnElementAndStartsItWithADoubleClickOrPlay() {
        Open();
        Assert.Equal("Interface_Capitol", Scene);
        // On opening, the first lesson is selected.
        Assert.Equal(CapElementType.LESSON, Active.type);
        Assert.Equal(1, Active.ElementID);

        // A single click only selects; child 4 of chapter1 is game 2, and the indicator moves onto
        // it with its game mark shown.
        player.Run("click Interface_Capitol/chapter1/4");
        Assert.Equal(CapElementType.GAME, Active.type);
        Assert.Equal(2, Active.ElementID);
        Assert.Equal(EngineHost.FindPath("Interface_Capitol/chapter1/4").transform.position, EngineHost.FindPath("Interface_Capitol/indicator").transform.position);
        Assert.True(EngineHost.FindPath("Interface_Capitol/indicator/game_mark").activeSelf);

        // Clicking the same element twice starts it; child 3 opens the video player with the
        // chapter's index on 3.
        player.Run("click Interface_Capitol/chapter1/3");
        player.Run("click Interface_Capitol/chapter1/3");
        Frames(3);
        Assert.Equal("VideoPlayer", Scene);
        Assert.Equal(3, ActionList.currentChapter.currentIndex);
        Assert.True(EngineHost.FindPath("VideoPlayer/frame").activeSelf);

        player.Run("click VideoPlayer/back");
        Frames(3);
        Assert.Equal("Interface_Capitol", Scene);
        // Coming back keeps the element selected before the lesson was started.
        Assert.Equal(2, Active.ElementID);
        player.Run("click Interface_Capitol/chapter1/6");
        player.Run("click Interface_Capitol/play");
        Frames(3);
        Assert.Equal("Dificulty", Scene);
        player.Run("click Dificulty/mare");
        Frames(3);
        // The "mare" button sets the difficulty to HIGH and then loads the game chosen with play.
        Assert.Equal(DificultyTypes.HIGH, DificultyLevel.SelectedDifficulty);
        Assert.Equal("cap1game3", Scene);

        player.Run("click close");
        Frames(3);
        Assert.Equal("Interface_Capitol", Scene);
        // Closing the game moves the chapter index past it, to 7, and the screen selects game 3.
        Assert.Equal(7, ActionList.currentChapter.currentIndex);
        Assert.Equal(CapElementType.GAME, Active.type);
        Assert.Equal(3, Active.ElementID);
        player.Run("click Interface_Capitol/back");
        Frames(3);
        Assert.Equal("Interface", Scene);
    }

    [Fact]
    public void LessonLeadsToItsGameWhoseOutroContinuesOrRestarts() {
        Open();
        player.Run("click Interface_Capitol/play");
        Frames(3);
        Assert.Equal("VideoPlayer", Scene);
        // 4.2 seconds of the lesson's video lets it end and hand over to the game that follows it.
        EngineHost.Run(4.2f);
        Assert.Equal("cap1game1", Scene);

        // A lost game (die(0)) shows the video player with a restart button and records chapter 1,
        // game 1 as the last outro.
        Object.FindObjectOfType<MainGameScript>().die(0);
        Frames(3);
        Assert.Equal("VideoPlayer", Scene);
        Assert.True(EngineHost.FindPath("VideoPlayer/restart").activeSelf);
        Assert.Equal(1, GameControl.lastOutroCapIndex);
        Assert.Equal(1, GameControl.lastOutroGameIndex);
        Assert.Equal(ActionType.NONE, ActionList.currentChapter.CurrentAction.type);
        // Restart reloads the lost game.
        player.Run("click VideoPlayer/restart");
        Frames(3);
        Assert.Equal("cap1game1", Scene);

        // A won game's continue moves on to the next action, cap1part2, saved at index 3.
        Object.FindObjectOfType<MainGameScript>().die(1);
        Frames(3);
        player.Run("click VideoPlayer/continue");
        Frames(3);
        Assert.Equal("cap1part2", ActionList.currentChapter.CurrentAction.target);
        Assert.Equal(3, ActionListSave.getInstance().currentActionIndex);

        player.Run("click GameControl/restart");
        Frames(3);
        Assert.Equal("cap1game1", Scene);
        Object.FindObjectOfType<MainGameScript>().die(1);
        Frames(3);
        player.Run("click GameControl/continue");
        Frames(3);
        Assert.Equal("Interface_Capitol", Scene);

        // a game started from the chapter screen and lost: the screen selects it again
        player.Run("click Interface_Capitol/chapter1/2");
        player.Run("click Interface_Capitol/chapter1/2");
        Frames(3);
        Object.FindObjectOfType<MainGameScript>().die(0);
        Frames(3);
        player.Run("click GameControl/continue");
        Frames(3);
        Assert.Equal(CapElementType.GAME, Active.type);
        Assert.Equal(1, Active.ElementID);
        player.Run("click Interface_Capitol/play");
        Frames(3);
        Assert.Equal("cap1game1", Scene);
    }

    [Fact]
    public void OutroIsNamedAfterTheGameAndItsOutcome() {
        SceneManager.LoadScene("cap1game2");
        Frames(2);
        // Makes the first chapter current, at the action index of game 2, without going through
        // the menus.
        ActionList.currentChapterIndex = 0;
        ActionList.currentChapter.currentIndex = 4;
        MainGameScript game = Object.FindObjectOfType<MainGameScript>();
        game.die(0);
        // The lost outro's name is built from the chapter number, the game number and "b".
        Assert.Equal("c1o2b.mp4", MovieConfig.Consume().targetMovie);
        game.die(1);
        // Winning here sets no movie; it moves the chapter on to index 5 instead.
        Assert.Null(MovieConfig.Consume());
        Assert.Equal(5, ActionList.currentChapter.currentIndex);
    }

    [Fact]
    public void ProgressResumesAfterLeavingAndAfterARestartAndResetsAtTheChapterEnd() {
        Open();
        player.Run("click Interface_Capitol/chapter1/5");
        player.Run("click Interface_Capitol/play");
        Frames(3);
        player.Run("click VideoPlayer/back");
        Frames(3);
        player.Run("click Interface_Capitol/back");
        Frames(3);

        player.Run("click Interface/cap1");
        Frames(3);
        // Reopening the chapter after leaving selects lesson 3, where it was left.
        Assert.Equal(3, Active.ElementID);
        Assert.Equal(CapElementType.LESSON, Active.type);

        // Restarting and reloading Init begins a new session; lesson 3 is still selected, so the
        // progress came from the save.
        Restart();
        EngineHost.Reset();
        Load("Init");
        Open();
        Assert.Equal(3, Active.ElementID);

        // From index 26 two ProccessAction calls reach the chapter's end, which returns to
        // Interface and resets the saved index to 0.
        ActionList.currentChapter.currentIndex = 26;
        ActionList.currentChapter.ProccessAction();
        ActionList.currentChapter.ProccessAction();
        Frames(3);
        Assert.Equal("Interface", Scene);
        Assert.Equal(0, ActionListSave.getInstance().currentActionIndex);
    }

    [Fact]
    public void PuzzleReloadButtonReloadsItsScene() {
        Load("cap1game3");
        GameObject first = EngineHost.FindPath("SwapPuzzle");
        player.Run("click SwapPuzzle/reload");
        Frames(3);
        GameObject second = EngineHost.FindPath("SwapPuzzle");
        // Assert.True with == is used because Unity's == reports a destroyed object as null, while
        // Assert.Null checks only whether the C# reference itself is null.
        Assert.True(first == null);
        Assert.NotNull(second);
        Assert.Equal("cap1game3", Scene);
    }

    [Fact]
    public void AudioPlayerPlaysPausesSeeksSavesItsVolumeAndGoesBack() {
        // The chapter index is set before loading, so the player picks the first chapter's song,
        // "cap1".
        ActionList.currentChapterIndex = 0;
        Load("AudioPlayer");
        AudibleSound song = SoundManager.getInstance().getAudibleSoundByName("cap1")[0];
        Assert.True(song.isPlaying);
        // The seek slider's maximum follows the song's 3-second length.
        Assert.Equal(3f, EngineHost.FindPath("AudioPlayer/seek").GetComponent<Slider>().maxValue, 2);

        player.Run("click AudioPlayer/pause");
        Assert.False(song.isPlaying);
        player.Run("click AudioPlayer/play");
        Assert.True(song.isPlaying);
        // Pressing on the slider, setting it and releasing it seeks the song to about 2 seconds.
        player.Run("down AudioPlayer/seek");
        player.Run("set AudioPlayer/seek 2");
        player.Run("up");
        Assert.InRange(song.Position, 2f, 2.1f);
        player.Run("set AudioPlayer/volume 0.3");
        // The volume is saved as MovieVolume and applied to the playing song.
        Assert.Equal(0.3f, SaveDataManager.getInstance().MovieVolume);
        Assert.Equal(0.3f, song.ActualVolume);
        player.Run("click AudioPlayer/stop");
        Assert.False(song.isPlaying);
        // Stopping shows the play button again.
        Assert.True(EngineHost.FindPath("AudioPlayer/play").activeSelf);

        player.Run("click AudioPlayer/back");
        Frames(3);
        Assert.Equal("Interface_Capitol", Scene);
    }
}
