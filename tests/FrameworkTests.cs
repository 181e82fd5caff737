/*
 * Exercises framework pieces one at a time: randomizer rules, pointer events from mouse input,
 * chapter action lists with scene loads and progress saves, action name parsing, the navigator,
 * the one-shot movie config, the life HUD and a pointer-following object. Pointer tests place a
 * camera and collider-backed objects, then feed mouse position and button state one frame at a
 * time. Chapter and navigator tests register scene builders that record each name as it is built,
 * so the order of loads can be compared.
 */
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.GameUtil.RandomizerRules;
using SelbeRio.Interface;
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Navigation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FrameworkTests : FreshWorld {

    /// <summary>
    /// NumberRange(3, 6) includes both ends. Four draws give 3, 4, 5 and 6 in some order, the rule
    /// is then empty and a fifth draw throws until Reset refills it.
    /// </summary>
    [Fact]
    public void DefaultRuleDrawsEveryNumberOnceUntilReset() {
        Randomizer random = new Randomizer(new NumberRange(3, 6));
        List<int> drawn = new List<int>();
        for (int i = 0; i < 4; i++) {
            drawn.Add(random.getRandom());
        }
        drawn.Sort();
        Assert.Equal(new[] { 3, 4, 5, 6 }, drawn);
        Assert.False(random.randomRule.hasNumbersLeft());
        Assert.Throws<System.Exception>(() => random.getRandom());

        random.randomRule.Reset();
        Assert.InRange(random.getRandom(), 3, 6);
    }

    /// <summary>
    /// With values 0 and 1 and no repeat of the last draw, draws must alternate. With one value the
    /// rule returns it again, and CreateRandomizer&lt;T&gt; installs T as the rule.
    /// </summary>
    [Fact]
    public void SemiRandomNeverRepeatsTheLastDraw() {
        Randomizer random = Randomizer.CreateRandomizer<SemiRandom>(0, 1);
        int last = random.getRandom();
        for (int i = 0; i < 20; i++) {
            int next = random.getRandom();
            Assert.NotEqual(last, next);
            last = next;
        }
        Randomizer single = Randomizer.CreateRandomizer<SemiRandom>(new int[1]);
        Assert.Equal(0, single.getRandom());
        Assert.Equal(0, single.getRandom());
        Assert.IsType<DefaultRandomRule>(Randomizer.CreateRandomizer<DefaultRandomRule>(new int[5]).randomRule);
    }

    /// <summary>
    /// Creates an orthographic main camera at z -10 on first use, since Pointer converts world
    /// points through Camera.main. Each call adds a BoxCollider2D object at (x, 0) for the pointer
    /// to hit.
    /// </summary>
    private GameObject Clickable(string name, float x) {
        if (Camera.main == null) {
            GameObject cam = new GameObject("cam");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>().orthographic = true;
        }
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    /// <summary>
    /// A null target moves the mouse to world (100, 100), well away from the test objects. Each
    /// call is one input step: position, button 0 state, then one frame.
    /// </summary>
    private static void Pointer(GameObject over, bool down) {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(over == null ? new Vector3(100, 100, 0) : over.transform.position));
        Input.SetMouseButton(0, down);
        EngineHost.Frame();
    }

    /// <summary>
    /// A press and release on the object give DOWN, RELEASED, CLICK, and a second pair right after
    /// adds DOUBLE_CLICK after its CLICK.
    /// </summary>
    [Fact]
    public void PointerInputRaisesDownReleasedClickAndDoubleClick() {
        GameObject button = Clickable("button", 0);
        List<MouseEventType> events = new List<MouseEventType>();
        button.AddComponent<MouseEventSystem>().MouseEvent += (target, type) => { Assert.Same(button, target); events.Add(type); };

        Pointer(button, true);
        Pointer(button, false);
        Pointer(button, true);
        Pointer(button, false);
        Assert.Equal(new[] { MouseEventType.DOWN, MouseEventType.RELEASED, MouseEventType.CLICK,
            MouseEventType.DOWN, MouseEventType.RELEASED, MouseEventType.CLICK, MouseEventType.DOUBLE_CLICK }, events);

        // Releasing away from the object after pressing on it gives only DOWN.
        events.Clear();
        Pointer(button, true);
        Pointer(null, false);
        Assert.Equal(new[] { MouseEventType.DOWN }, events);
    }

    [Fact]
    public void EnterAndExitComeOnlyWhileMoveCaptureIsOn() {
        GameObject button = Clickable("button", 0);
        List<MouseEventType> events = new List<MouseEventType>();
        button.AddComponent<MouseEventSystem>().MouseEvent += (target, type) => events.Add(type);

        Pointer(button, false);
        Pointer(null, false);
        Assert.Empty(events);

        // Moving onto and off the object raised nothing before this flag was set on the shared
        // processor; afterwards the same moves give ENTER then EXIT.
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        Pointer(button, false);
        Pointer(null, false);
        Assert.Equal(new[] { MouseEventType.ENTER, MouseEventType.EXIT }, events);
    }

    /// <summary>
    /// Makes the new chapter current by storing the index AddCapitol returns.
    /// </summary>
    private static ActionList Chapter(params InterfaceAction[] actions) {
        ActionList.currentChapterIndex = ActionList.AddCapitol(new List<InterfaceAction>(actions));
        return ActionList.currentChapter;
    }

    [Fact]
    public void ChapterStepsOverNoneActionsSavesAtMoviesAndResetsAtItsEnd() {
        ActionList chapter = Chapter(
            new InterfaceAction(ActionType.MOVIE, "cap1part1", ActionSubType.PART),
            new InterfaceAction(ActionType.CHAPTER, "cap1game1"),
            new InterfaceAction(ActionType.NONE, "none"),
            new InterfaceAction(ActionType.JUMPER, "cap1game2"),
            new InterfaceAction(ActionType.NONE, "none"));

        List<string> built = new List<string>();
        foreach (string scene in new[] { "VideoPlayer", "cap1game1", "cap1game2", "Interface" }) {
            EngineHost.RegisterScene(scene, () => built.Add(scene));
        }
        SelbeRio.Data.ActionListSave save = SelbeRio.Data.ActionListSave.getInstance();

        // One action per call. The first call, given false, builds VideoPlayer and queues
        // cap1part1.mp4. The second builds cap1game1 while the saved index stays 0. The third only
        // moves currentIndex to 2, the NONE action, and builds nothing. The fourth builds
        // cap1game2 and saves 3. The last two pass the final NONE and reach the end, which builds
        // Interface and sets both indices back to 0.
        chapter.ProccessAction(false);
        Frames(3);
        Assert.Equal("cap1part1.mp4", MovieConfig.Consume().targetMovie);
        chapter.ProccessAction();
        Frames(3);
        Assert.Equal(0, save.currentActionIndex);
        chapter.ProccessAction();
        Assert.Equal(2, chapter.currentIndex);
        chapter.ProccessAction();
        Frames(3);
        Assert.Equal(3, save.currentActionIndex);
        chapter.ProccessAction();
        chapter.ProccessAction();
        Frames(3);

        Assert.Equal(new[] { "VideoPlayer", "cap1game1", "cap1game2", "Interface" }, built);
        Assert.Equal(0, chapter.currentIndex);
        Assert.Equal(0, save.currentActionIndex);
    }

    /// <summary>
    /// (GAME, 2) selects cap1game2 at index 3, and (LESSON, 2) selects cap1part2 at index 2. An
    /// element with no action throws, and an index past the end gives null.
    /// </summary>
    [Fact]
    public void ActionIsFoundFromItsChapterElement() {
        ActionList chapter = Chapter(
            new InterfaceAction(ActionType.MOVIE, "cap1part1", ActionSubType.PART),
            new InterfaceAction(ActionType.CHAPTER, "cap1game1"),
            new InterfaceAction(ActionType.MOVIE, "cap1part2", ActionSubType.PART),
            new InterfaceAction(ActionType.CHAPTER, "cap1game2"));

        chapter.setCurrentActionFromElement(new VirtualElement(CapElementType.GAME, 2));
        Assert.Equal(3, chapter.currentIndex);
        chapter.setCurrentActionFromElement(new VirtualElement(CapElementType.LESSON, 2));
        Assert.Equal(2, chapter.currentIndex);
        Assert.Throws<System.Exception>(() => chapter.getActionFromElement(new VirtualElement(CapElementType.GAME, 9)));
        Assert.Null(chapter.getActionAt(7));
    }

    /// <summary>
    /// The trailing number of the name becomes the element ID. Part names with PART give LESSON,
    /// game names give GAME for MOVIE and JUMPER alike, and NONE actions and NON_VISUAL movies give
    /// null.
    /// </summary>
    [Fact]
    public void ActionNamesParseIntoLessonsAndGames() {
        IElement lesson = new InterfaceAction(ActionType.MOVIE, "cap1part4", ActionSubType.PART).parseName();
        Assert.Equal(CapElementType.LESSON, lesson.getElementType());
        Assert.Equal(4, lesson.getElementID());
        Assert.Equal(CapElementType.GAME, new InterfaceAction(ActionType.MOVIE, "cap1game3").parseName().getElementType());
        Assert.Equal(CapElementType.GAME, new InterfaceAction(ActionType.JUMPER, "cap1game7").parseName().getElementType());
        Assert.Null(new InterfaceAction(ActionType.NONE, "x").parseName());
        Assert.Null(new InterfaceAction(ActionType.MOVIE, "x", ActionSubType.NON_VISUAL).parseName());
    }

    /// <summary>
    /// Targets map CAPITOL to Interface_Capitol, GAME to the named scene, GAME_DIFICULTY to
    /// Dificulty, MOVIE to VideoPlayer and MAIN to Interface. LoadLevel("Elsewhere") during a load
    /// never appears among the builds. Three frames leave the navigator idle with sceneToLoad empty
    /// and one completion per target.
    /// </summary>
    [Fact]
    public void NavigatorLoadsTheSceneOfEachTargetAndTellsWhenDone() {
        List<string> built = new List<string>();
        foreach (string scene in new[] { "Interface_Capitol", "cap1game4", "Dificulty", "VideoPlayer", "Interface" }) {
            EngineHost.RegisterScene(scene, () => built.Add(scene));
        }
        List<NavigationEventParams> completed = new List<NavigationEventParams>();
        NavigationEventParams.NavigationTargetType[] targets = {
            NavigationEventParams.NavigationTargetType.CAPITOL, NavigationEventParams.NavigationTargetType.GAME,
            NavigationEventParams.NavigationTargetType.GAME_DIFICULTY, NavigationEventParams.NavigationTargetType.MOVIE,
            NavigationEventParams.NavigationTargetType.MAIN };

        NavigationEventSystem.getInstance().NavigationCompleteEvent += completed.Add;
        foreach (NavigationEventParams.NavigationTargetType target in targets) {
            NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(
                new NavigationEventParams(NavigationEventParams.EventType.START, target, "cap1game4"));
            Assert.True(Navigator.getInstance().isLoading);
            Navigator.getInstance().LoadLevel("Elsewhere");
            Frames(3);
            Assert.False(Navigator.getInstance().isLoading);
            Assert.Equal(string.Empty, Navigator.getInstance().sceneToLoad);
        }

        Assert.Equal(new[] { "Interface_Capitol", "cap1game4", "Dificulty", "VideoPlayer", "Interface" }, built);
        Assert.Equal(5, completed.Count);
        Assert.Equal(NavigationEventParams.NavigationTargetType.MOVIE, completed[3].targetType);
        Assert.Equal("Interface", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MovieConfigIsHandedOutOnce() {
        MovieConfig.Create("intro.mp4", "Interface", "Interface", true, true, false, false, true);
        MovieConfig config = MovieConfig.Consume();
        Assert.Equal("intro.mp4", config.targetMovie);
        Assert.True(config.isNonChapterVideo);
        Assert.Null(MovieConfig.Consume());
    }

    /// <summary>
    /// The hearts are assigned while the object is inactive and it is activated afterwards. With
    /// two hearts the first loss returns 1 and hides heart index 1, the second returns 0, and
    /// further losses stay at 0.
    /// </summary>
    [Fact]
    public void LifeHudHidesAHeartForEachLifeLostAndStopsAtZero() {
        GameObject go = new GameObject("hud");
        go.SetActive(false);
        LifeHUD hud = go.AddComponent<LifeHUD>();
        hud.hearts = new[] { go.AddComponent<SpriteRenderer>(), new GameObject("h2").AddComponent<SpriteRenderer>() };
        go.SetActive(true);

        Assert.Equal(1, hud.decreaseLifes());
        Assert.False(hud.hearts[1].enabled);
        Assert.True(hud.hearts[0].enabled);
        Assert.Equal(0, hud.decreaseLifes());
        Assert.Equal(0, hud.decreaseLifes());
    }

    /// <summary>
    /// Clickable is called here for its camera. The Rigidbody2D already exists once LookAtMouse is
    /// added, and is made kinematic so gravity does not move the eye. With the pointer at (3, 0)
    /// the eye's z angle is 270.
    /// </summary>
    [Fact]
    public void LookAtMouseTurnsUpTowardsThePointerUnlessAsleep() {
        Clickable("target", 3);
        GameObject eye = new GameObject("eye");
        LookAtMouse look = eye.AddComponent<LookAtMouse>();
        eye.GetComponent<Rigidbody2D>().isKinematic = true;
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(3, 0, 0)));
        Frames(1);
        Assert.Equal(270f, eye.transform.eulerAngles.z, 1);

        // Asleep, the eye ignores the move to (0, 3) and keeps 270. After 0.6 seconds it wakes and
        // turns to 0, pointing up at the pointer.
        look.Sleep(0.5f);
        Frames(1);
        Assert.True(look.IsSleeping);
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(0, 3, 0)));
        Frames(2);
        Assert.Equal(270f, eye.transform.eulerAngles.z, 1);
        EngineHost.Run(0.6f);
        Assert.False(look.IsSleeping);
        Assert.Equal(0f, eye.transform.eulerAngles.z, 1);
    }
}
