/*
 * Registers the builders for cap1game1 to cap1game5 and adds Build helpers for sounds, name lists,
 * hearts, the close button, particle effects, grids and nested sprite sequences. Each builder
 * makes the camera and a root, adds the game component, fills its fields with pictures, sequences
 * and grids placed by coordinates, adds the close button and ends with Build.Done. That order
 * means the component's Awake runs with all fields set. Sprites and sounds are blanks that carry
 * only their names.
 */
using System;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;

public static partial class Scenes {

    /// <summary>
    /// These keys are the scene names that `load` and the Init check look up.
    /// </summary>
    private static readonly bool crushScene = Add("cap1game1", CrushScene);
    private static readonly bool treasureScene = Add("cap1game2", TreasureScene);
    private static readonly bool swapScene = Add("cap1game3", SwapScene);
    private static readonly bool quizScene = Add("cap1game4", QuizScene);
    private static readonly bool rocketScene = Add("cap1game5", RocketScene);

    /// <summary>A 6 x 6 board of clickable cells, a hidden board above it that new candies drop
    /// from, four candy kinds each with an explosion, the replay button, clock and progress bar.</summary>
    public static void CrushScene() {
        Build.Camera();
        GameObject root = Build.Root("Crush");
        Crush crush = root.AddComponent<Crush>();
        crush.goodFX = Build.Sound("good");
        crush.badFX = Build.Sound("bad");
        crush.clickFX = Build.Sound("click");
        // A 6 x 6 grid with step 1, centred on (0, 0): cell x = c - 2.5 and y = 2.5 - r. Each cell
        // is a clickable picture.
        crush.grid = Build.Grid(root, "grid", 6, 6, 0, 1, (row, r, c, x, y) => Build.Picture(row, "cell" + c, x, y, true));
        // The same layout raised by 6, with rows from y 8.5 down to 3.5, above the board. These
        // cells are bare children with no sprite or collider.
        crush.invisibleGrid = Build.Grid(root, "invisible", 6, 6, 6, 1, (row, r, c, x, y) => Build.Child(row, "cell" + c, x, y));
        crush.screenOverlay = Build.Child(root, "overlay").AddComponent<UnityStandardAssets.ImageEffects.ScreenOverlay>();
        crush.clockArrow = Build.Picture(root, "clockArrow", 6.5f, 3).transform;
        crush.progressBar = Build.Picture(root, "progress", -6.5f, -3).transform;
        // A y scale of 0 makes the progress bar start empty.
        crush.progressBar.localScale = new Vector3(1, 0, 1);
        crush.replayButton = Build.Picture(root, "replay", 6.5f, -3, true);
        crush.popNeededToWin = 30;
        Build.Close(root);

        // The prefab root is made after Close; it is never added to the roots, so the candies stay
        // inactive.
        GameObject prefabs = Build.Prefabs();
        // A 0.5 s clip whose single event, at its very end, calls dispatchAnimDoneEvent.
        AnimationClip explode = new AnimationClip { name = "explode", length = 0.5f };
        explode.events = new[] { new AnimationEvent { time = 0.5f, functionName = "dispatchAnimDoneEvent" } };
        string[] kinds = { "red", "green", "blue", "yellow" };
        // The generator goes on the root, which is still inactive, so its Awake also waits for
        // Done.
        BrarilinCandyGenerator generator = root.AddComponent<BrarilinCandyGenerator>();
        generator.candiePrefabs = new CrushCandyElement[kinds.Length];
        for (int i = 0; i < kinds.Length; i++) {
            BrarilinCrushElement candy = Build.Picture(prefabs, kinds[i]).AddComponent<BrarilinCrushElement>();
            // Candy types run from 1 (red) to 4 (yellow).
            candy.type = i + 1;
            candy.matchable = true;
            candy.movable = true;
            candy.explosionObject = Build.Picture(candy.gameObject, "explosion");
            // The explosion's object starts hidden and its Animator disabled.
            candy.explosionObject.SetActive(false);
            candy.explosionEvent = candy.explosionObject.AddComponent<ExplosionEvent>();
            candy.explosionAnimation = candy.explosionObject.AddComponent<Animator>();
            // The controller holds only the explode clip.
            candy.explosionAnimation.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { explode } };
            candy.explosionAnimation.enabled = false;
            generator.candiePrefabs[i] = candy;
        }
        crush.generator = generator;
        Build.Done();
    }

    /// <summary>The required item, three images (each item in two drawings), the legend panel.</summary>
    public static void TreasureScene() {
        Build.Camera();
        GameObject root = Build.Root("FindTheTreasure");
        FindTheTreasure game = root.AddComponent<FindTheTreasure>();
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");
        game.lifeHud = Build.Lives(root, 3);
        game.goodEffectPrefab = Build.Effect(Build.Prefabs());
        // Four names, item0 to item3.
        string[] items = Build.Names("item", 4);
        // The required item shows one of the four items, starting with item0.
        game.requirement = Build.Sequence(root, "requirement", -6, 2, items);
        game.images = new SimpleSpriteSequence[3];
        game.imageSequences = new MultiDimensionalSpriteArray[3];
        for (int i = 0; i < 3; i++) {
            // Images at x -2, 1.5 and 5. Each item has two drawings, for example item2 shows
            // item20 and item21.
            game.images[i] = Build.Nested(root, "image" + i, -2 + 3.5f * i, 0, items, 2, out game.imageSequences[i]);
        }
        LegendPanelController legend = Build.Picture(root, "legend", -6, -4.5f, true).AddComponent<LegendPanelController>();
        legend.mainScript = game;
        legend.thisTransform = legend.transform;
        // The legend starts at y -4.5 and is given -2.5 as its target y.
        legend.YPositionToMove = -2.5f;
        Build.Close(root);
        Build.Done();
    }

    /// <summary>Two 3 x 3 picture grids in the same place (hidden until played), six side places,
    /// the send button and the corner that solved pictures fly to.</summary>
    public static void SwapScene() {
        Build.Camera();
        GameObject root = Build.Root("SwapPuzzle");
        SwapPuzzle game = root.AddComponent<SwapPuzzle>();
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");
        game.lifeHud = Build.Lives(root, 3);
        game.grids = new GridRep[2];
        for (int g = 0; g < 2; g++) {
            // "a" for g = 0, "b" for g = 1.
            string letter = "ab".Substring(g, 1);
            game.grids[g] = Build.Grid(root, "grid" + letter, 3, 3, 0, 1.6f, (row, r, c, x, y) => {
                // The cell's name and its single sprite share the text letter + row + column, so
                // "a12" is grid a, row 1, column 2. With step 1.6, columns sit at x -1.6, 0 and
                // 1.6.
                GameObject cell = Build.Sequence(row, letter + r + c, x, y, letter + r + c).gameObject;
                cell.AddComponent<PictureController>();
                return cell;
            });
            // Both grids start inactive. Their own flag stays false after Done activates the root,
            // so they remain hidden.
            game.grids[g].gameObject.SetActive(false);
        }
        game.goodPicturePositions = new Transform[6];
        for (int i = 0; i < 6; i++) {
            // Places 0 to 2 are at x -5 and places 3 to 5 at x 5, each side at y 2, 0 and -2.
            game.goodPicturePositions[i] = Build.Child(root, "side" + i, i < 3 ? -5 : 5, 2 - 2 * (i % 3)).transform;
        }
        game.rightDownCorner = Build.Child(root, "corner", 7.5f, -4.2f).transform;
        game.sendButton = Build.Picture(root, "send", 0, -4, true);
        Build.Picture(root, "reload", 6.8f, 4.5f, true).AddComponent<PuzzleReloadButton>();
        Build.Close(root);
        Build.Done();
    }

    /// <summary>The question, three answer boxes (each question's answer in a good and two bad
    /// forms), the red button, the opponent's head and hand, both light bulbs and four-digit scores.</summary>
    public static void QuizScene() {
        Build.Camera();
        GameObject root = Build.Root("QuestionAndAnswer");
        QuestionAndAnswer game = root.AddComponent<QuestionAndAnswer>();
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");
        game.lifeHud = Build.Lives(root, 3);
        game.goodEffectPrefab = Build.Effect(Build.Prefabs());
        // Question names q0 to q3 also serve as the item names for the answers.
        string[] questions = Build.Names("q", 4);
        game.question = Build.Sequence(root, "question", -12, 1, questions);
        game.answers = new SimpleSpriteSequence[3];
        game.answerSequences = new MultiDimensionalSpriteArray[3];
        for (int i = 0; i < 3; i++) {
            // Answer boxes at x 12 and y 2.5, 0 and -2.5. Each question has three answer forms,
            // for example q1 shows q10, q11 and q12.
            game.answers[i] = Build.Nested(root, "answer" + i, 12, 2.5f - 2.5f * i, questions, 3, out game.answerSequences[i]);
        }
        // Three states, with aliWaits shown first.
        game.aliHead = Build.Sequence(root, "ali", 2, 3, "aliWaits", "aliListens", "aliAnswers");
        game.aliHandTransform = Build.Picture(root, "aliHand", 2, -3).transform;
        game.redButton = Build.Picture(root, "redButton", 0, -3, true);
        game.redButtonTransform = game.redButton.transform;
        game.playerLightBulb = Build.Sequence(root, "playerBulb", -2, -1, "off", "on");
        game.aliLightBulb = Build.Sequence(root, "aliBulb", 2, -1, "off", "on");
        game.playerScoreNumbers = new SimpleSpriteSequence[4];
        game.aliScoreNumbers = new SimpleSpriteSequence[4];
        for (int i = 0; i < 4; i++) {
            // Player digits at x -4.8, -4.2, -3.6 and -3.0, and Ali's at 1.2 to 3.0. Each digit
            // shows d0 to d9 by index and starts at d0.
            game.playerScoreNumbers[i] = Build.Sequence(root, "playerScore" + i, 0.6f * i - 4.8f, 4, Build.Names("d", 10));
            game.aliScoreNumbers[i] = Build.Sequence(root, "aliScore" + i, 0.6f * i + 1.2f, 4, Build.Names("d", 10));
        }
        game.clockArrow = Build.Picture(root, "clockArrow", 0, 1).transform;
        game.answerBoxShrinkScale = new Vector3(0.8f, 0.8f, 1);
        Build.Close(root);
        Build.Done();
    }

    /// <summary>Six digit ports with their doors, one three-digit display a question, the count-down
    /// results, the re-listen button, two boards.</summary>
    public static void RocketScene() {
        Build.Camera();
        GameObject root = Build.Root("RocketCoordinateGame");
        RocketCoordinateGame game = root.AddComponent<RocketCoordinateGame>();
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");
        // The speech clips line up by index with the three debug texts.
        game.speechFX = new[] { Build.Sound("speech1"), Build.Sound("speech2"), Build.Sound("speech3") };
        game.debugTexts = new[] { "Where does the rocket start?", "Where does it turn?", "Where does it land?" };
        game.lifeHud = Build.Lives(root, 3);
        game.relistenButton = Build.Picture(root, "relisten", 7.5f, -4.3f, true);
        // Each board's six port numbers are the digits 0 to 5 in some order. Every answer's three
        // digits come from them, one per digit of a display: 305 is 3, 0, 5.
        game.boards = new[] {
            new CoordinateBoard { boardName = "board A", numbers = new[] { 1, 2, 3, 0, 4, 5 }, qTypes = new[] { 1, 2, 3 }, answers = new[] { 305, 120, 451 } },
            new CoordinateBoard { boardName = "board B", numbers = new[] { 5, 3, 0, 1, 2, 4 }, qTypes = new[] { 2, 3, 1 }, answers = new[] { 430, 215, 103 } }
        };
        game.resultNumbers = new[] { 3, 2, 1 };
        game.resultObjects = new GameObject[3];
        game.dispalys = new NumberDisplay[3];
        for (int i = 0; i < 3; i++) {
            // Objects result3, result2 and result1 are stacked at y 1.5, 0.3 and -0.9, and start
            // hidden.
            game.resultObjects[i] = Build.Picture(root, "result" + game.resultNumbers[i], -7.5f, 1.5f - 1.2f * i);
            game.resultObjects[i].SetActive(false);
            // Displays at x -4, 0 and 4. Inside each, the light sits 1 above and the three digits
            // sit at x -1, 0 and 1.
            NumberDisplay display = Build.Child(root, "display" + i, -4 + 4 * i, 2.5f).AddComponent<NumberDisplay>();
            display.lightBulb = Build.Sequence(display.gameObject, "light", 0, 1, "off", "on");
            display.numbers = new SimpleSpriteSequence[3];
            for (int d = 0; d < 3; d++) {
                display.numbers[d] = Build.Sequence(display.gameObject, "digit" + d, d - 1, 0, Build.Names("d", 10));
            }
            game.dispalys[i] = display;
        }
        game.ports = new NumberPort[6];
        for (int i = 0; i < 6; i++) {
            // Six ports at x -5 to 5, 2 apart. The port's digit sequence and the NumberPort share
            // one object.
            SimpleSpriteSequence digits = Build.Sequence(root, "port" + i, -5 + 2 * i, -2.5f, Build.Names("d", 10));
            NumberPort port = digits.gameObject.AddComponent<NumberPort>();
            port.sprite = digits;
            // The doors sit 1.14 above and below the digit.
            port.upperDoor = Build.Picture(digits.gameObject, "upper", 0, 1.14f);
            port.lowerDoor = Build.Picture(digits.gameObject, "lower", 0, -1.14f);
            game.ports[i] = port;
        }
        Build.Close(root);
        Build.Done();
    }
}

public static partial class Build {

    public static AudioClip Sound(string name) {
        // 4410 samples at 44100 Hz mono, so each clip is 0.1 s long and not streamed.
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }

    /// <summary>
    /// For example, Names("d", 10) gives d0 to d9.
    /// </summary>
    public static string[] Names(string prefix, int count) {
        string[] names = new string[count];
        for (int i = 0; i < count; i++) {
            names[i] = prefix + i;
        }
        return names;
    }

    /// <summary>A LifeHUD at the top left with that many hearts.</summary>
    public static LifeHUD Lives(GameObject parent, int count) {
        GameObject go = Child(parent, "lives", -8, 4.5f);
        LifeHUD hud = go.AddComponent<LifeHUD>();
        hud.hearts = new SpriteRenderer[count];
        for (int i = 0; i < count; i++) {
            // Hearts are 0.8 apart, starting at the lives object: with a parent at the origin,
            // three hearts land at x -8, -7.2 and -6.4.
            hud.hearts[i] = Picture(go, "heart" + i, 0.8f * i, 0).GetComponent<SpriteRenderer>();
        }
        return hud;
    }

    /// <summary>The GameCloseButton at the top right.</summary>
    public static GameObject Close(GameObject parent) {
        // The close button sits at the top right, (8.3, 4.5), and gets a collider so it can be
        // clicked.
        GameObject close = Picture(parent, "close", 8.3f, 4.5f, true);
        close.AddComponent<GameCloseButton>();
        return close;
    }

    /// <summary>A one-shot particle effect that removes itself, under the prefabs root.</summary>
    public static ParticleSystemCleaner Effect(GameObject prefabs) {
        // Every game's effect is named "sparkle" and lasts 0.5 s.
        return OneShot(prefabs, "sparkle", 0.5f);
    }

    /// <summary>A particle effect that plays once for a short while, then removes itself.</summary>
    public static ParticleSystemCleaner OneShot(GameObject parent, string name, float seconds = 0.3f) {
        return Burst(parent, name, seconds).gameObject.AddComponent<ParticleSystemCleaner>();
    }

    /// <summary>A grid of rows "row0".. whose cells `cell` makes, `step` apart, centred on (0, y).</summary>
    public static GridRep Grid(GameObject parent, string name, int rows, int cols, float y, float step, Func<GameObject, int, int, float, float, GameObject> cell) {
        GameObject go = Child(parent, name, 0, y);
        GridRep grid = go.AddComponent<GridRep>();
        grid.gridRows = new MultiDimensionalGameObjectArray[rows];
        for (int r = 0; r < rows; r++) {
            GameObject row = Child(go, "row" + r);
            grid.gridRows[r] = new MultiDimensionalGameObjectArray(cols);
            for (int c = 0; c < cols; c++) {
                // Offsets are centred with a float half so that even counts land on half steps.
                // For 6 columns with step 1, x = c - 2.5; for 3 rows with step 1.6, row 0 has y
                // 1.6.
                grid.gridRows[r][c] = cell(row, r, c, step * (c - (cols - 1) / 2f), step * ((rows - 1) / 2f - r));
            }
        }
        return grid;
    }

    /// <summary>A clickable sequence of items, each item itself a sequence of `variants` drawings
    /// ("item0" shows "item00", "item01"..); the item sequences come out in `inner`.</summary>
    public static SimpleSpriteSequence Nested(GameObject parent, string name, float x, float y, string[] items, int variants, out MultiDimensionalSpriteArray inner) {
        // The outer sequence is built first; its item pictures then become the inner sequences.
        SimpleSpriteSequence outer = Sequence(parent, name, x, y, items);
        inner = new MultiDimensionalSpriteArray(items.Length);
        for (int i = 0; i < items.Length; i++) {
            // The inner sequence sits on the outer item picture itself. Only item 0 is active, so
            // the other items' drawings are hidden until shown.
            SimpleSpriteSequence item = outer.sprites[i].AddComponent<SimpleSpriteSequence>();
            item.sprites = new GameObject[variants];
            for (int v = 0; v < variants; v++) {
                item.sprites[v] = Picture(outer.sprites[i], items[i] + v);
                // Only drawing 0 of each item is active.
                item.sprites[v].SetActive(v == 0);
            }
            inner[i] = item;
        }
        return outer;
    }
}
