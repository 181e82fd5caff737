/*
 * Builds four minigame scenes in code: fruit slicing, dessert assembly, volcano whacking and grid
 * piloting. Each public builder follows the same order: it makes the camera, then a root holding
 * the game component, then the lives HUD via Build.Lives and Build.Close, then the sounds. It then
 * builds the visible objects under the root and the templates under Build.Prefabs(), and ends with
 * Build.Done(). Private helpers build the repeated pieces: dessert looks, recipe sprites, pilot
 * levels and rows of clickable sprites. Each helper writes straight into the fields of the
 * component it is given. The builders share only the static name tables.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes {

    /// <summary>
    /// These static initializers call Add with a scene key and its builder when the class
    /// initializes, not when a field is read. Within this file they run in textual order, but the
    /// language does not fix their order relative to the initializers in the other partial file.
    /// </summary>
    private static readonly bool fruitNinjaScene = Add("cap2game1", FruitNinjaScene);
    private static readonly bool makeDesertScene = Add("cap2game2", MakeDesertScene);
    private static readonly bool whackAVolcanoScene = Add("cap2game3", WhackAVolcanoScene);
    private static readonly bool xPilotScene = Add("cap2game4", XPilotScene);

    /// <summary>
    /// Index f in FruitNinjaScene is shared by fruitPrefabs and speechFX, so prefab f and the clip
    /// "say_" + fruitNames[f] always line up. Adding a name adds both a prefab and a clip.
    /// </summary>
    private static readonly string[] fruitNames = { "apple", "pear", "orange", "lemon", "plum", "cherry", "grape" };

    /// <summary>Seven fruit prefabs of two colours and a bomb, launched from five points under the screen.</summary>
    public static void FruitNinjaScene() {
        Build.Camera();
        GameObject root = Build.Root("FruitNinja");
        FruitNinja game = root.AddComponent<FruitNinja>();
        game.toAsk = 2;
        game.lifeHud = Build.Lives(root, 3);
        Build.Close(root);
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.bombFX = Build.Sound("bomb");
        game.relistenButton = Build.Picture(root, "relisten", 8.4f, 3.3f, true);
        // Two identical light sequences, mirrored at x = -8.4 and x = 8.4, each holding red, green
        // and blue sprites.
        game.lights = new SimpleSpriteSequence[] {
            Build.Sequence(root, "light1", -8.4f, 2, "red", "green", "blue"),
            Build.Sequence(root, "light2", 8.4f, 2, "red", "green", "blue")
        };
        game.fruitSpawnPositions = new Transform[5];
        for (int i = 0; i < 5; i++) {
            // Spawn x is 3 * i - 6, giving -6, -3, 0, 3, 6, evenly spaced at y = -6.
            game.fruitSpawnPositions[i] = Build.Child(root, "spawn" + i, 3 * i - 6, -6).transform;
        }

        // Fruit and bomb templates go under the Prefabs() object rather than the root, so they are
        // not part of the visible scene layout.
        GameObject prefabs = Build.Prefabs();
        game.fruitPrefabs = new GameObject[fruitNames.Length];
        game.speechFX = new AudioClip[fruitNames.Length];
        for (int f = 0; f < fruitNames.Length; f++) {
            // Each fruit is a two-sprite sequence. For example, "apple" yields the sprites
            // "apple_red" and "apple_green", at indexes 0 and 1.
            SimpleSpriteSequence fruit = Build.Sequence(prefabs, fruitNames[f], 0, 0, fruitNames[f] + "_red", fruitNames[f] + "_green");
            // Same mass as the bomb, so both are launched with equal weight.
            fruit.gameObject.AddComponent<Rigidbody2D>().mass = 1.3f;
            FruitTypeController type = fruit.gameObject.AddComponent<FruitTypeController>();
            type.fruits = new FruitController[2];
            for (int i = 0; i < 2; i++) {
                // Sprite index i (0 red, 1 green) gets its own FruitController, stored at the same
                // index in type.fruits.
                FruitController parts = type.fruits[i] = fruit.sprites[i].AddComponent<FruitController>();
                parts.fullFruit = Build.Picture(fruit.sprites[i], "whole");
                // The two halves sit 0.2 either side of centre.
                parts.halfFruits = new GameObject[] { Build.Picture(fruit.sprites[i], "half", -0.2f), Build.Picture(fruit.sprites[i], "half", 0.2f) };
                foreach (GameObject half in parts.halfFruits) {
                    // Halves start hidden and out of the physics simulation, so they stay put
                    // until a controller enables them.
                    half.AddComponent<Rigidbody2D>().simulated = false;
                    half.SetActive(false);
                }
                parts.puffEffect = Build.Picture(fruit.sprites[i], "puff");
                parts.puffEffect.SetActive(false);
            }
            game.fruitPrefabs[f] = fruit.gameObject;
            game.speechFX[f] = Build.Sound("say_" + fruitNames[f]);
        }
        GameObject bomb = Build.Picture(prefabs, "bomb", 0, 0, true);
        bomb.AddComponent<Rigidbody2D>().mass = 1.3f;
        // The bomb's controller receives a one-shot "blast" template built under the same prefabs
        // object.
        bomb.AddComponent<BombController>().bombEffectPrefab = Build.OneShot(prefabs, "blast");
        game.bombPrefab = bomb;
        Build.Done();
    }

    /// <summary>
    /// Two recipes (cake: round, cream, stars, maybe a cherry; ice cream: square, scoop, planets,
    /// maybe a cherry), the shapes to pick, the dessert with its left shelf, the right shelf.
    /// </summary>
    public static void MakeDesertScene() {
        Build.Camera();
        GameObject root = Build.Root("MakeDesert");
        MakeDesert game = root.AddComponent<MakeDesert>();
        game.toAsk = 2;
        // The left shelf offset is local to each dessert look, while the right shelf uses a plain
        // Y value. Both are read by the MakeDesert component.
        game.leftShelfLocalY = -2.5f;
        game.rightShelfY = 0;
        game.recipeSpawnPosition = new Vector3(10, 3.5f, 0);
        game.lifeHUD = Build.Lives(root, 3);
        Build.Close(root);
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");

        // The form group at y = -3.5 holds the three shape icons. It is hidden at the end of this
        // block, together with the glows.
        game.form = Build.Child(root, "form", 0, -3.5f);
        string[] shapes = { "round", "square", "heart" };
        game.formsToClick = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            // Icon x is 3 * i - 3, giving -3, 0, 3 for round, square and heart.
            game.formsToClick[i] = Build.Picture(game.form, shapes[i], 3 * i - 3, 0, true);
            // Each icon gets a hidden glow child, which is handed to its FormController as the
            // highlight.
            GameObject glow = Build.Picture(game.formsToClick[i], "glow");
            glow.SetActive(false);
            game.formsToClick[i].AddComponent<FormController>().highlight = glow;
        }
        game.form.SetActive(false);

        // Sprite 0 is the cake and sprite 1 the ice cream. The two Dessert calls below use those
        // same indexes.
        game.desert = Build.Sequence(root, "desert", 0, 2.5f, "cake", "icecream");
        // The cake's left shelf holds both cream variants and a cherry, and its sky items are
        // stars. The ice cream gets scoops and planets.
        Dessert(game.desert.sprites[0], "cream", "star", "cream_white", "cream_pink", "cherry");
        Dessert(game.desert.sprites[1], "scoop", "planet", "scoop_vanilla", "scoop_choco", "cherry");
        game.desert.gameObject.SetActive(false);

        // The right shelf sits at (6, 8), with its three items stacked at local y 1.5, 0 and -1.5.
        game.rightShelfTransform = Build.Child(root, "rightShelf", 6, 8).transform;
        game.rightShelfItems = new GameObject[] {
            Build.Picture(game.rightShelfTransform.gameObject, "star", 0, 1.5f, true),
            Build.Picture(game.rightShelfTransform.gameObject, "planet", 0, 0, true),
            Build.Picture(game.rightShelfTransform.gameObject, "sprinkles", 0, -1.5f, true)
        };

        GameObject prefabs = Build.Prefabs();
        game.goodEffectPrefab = Build.OneShot(prefabs, "sparkle");
        SimpleSpriteSequence recipe = Build.Sequence(prefabs, "recipe", 0, 0, "recipe_cake", "recipe_icecream");
        // GetComponent returns null if the sequence carries no BoxCollider2D, so this line relies
        // on Build.Sequence adding one.
        recipe.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        recipe.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
        RecipeController recipeController = recipe.gameObject.AddComponent<RecipeController>();
        // The four corner slots at ±0.6 match the offsets RecipeOf uses for a recipe's needed
        // items.
        recipeController.itemPositions = new Vector3[] { new Vector3(-0.6f, 0.6f, 0), new Vector3(0.6f, 0.6f, 0), new Vector3(-0.6f, -0.6f, 0), new Vector3(0.6f, -0.6f, 0) };
        RecipeOf(recipe.sprites[0], "round", "cream", "star", "cream_white", "cream_pink");
        RecipeOf(recipe.sprites[1], "square", "scoop", "planet", "scoop_vanilla", "scoop_choco");
        game.recipePrefab = recipe.gameObject;
        Build.Done();
    }

    /// <summary>
    /// A dessert: its left shelf of three items, sliding down from above, and what it shows as it
    /// is made: the topping's two variants, three stars or planets, a cherry.
    /// </summary>
    private static void Dessert(GameObject look, string topping, string sky, params string[] shelf) {
        // The shelf sits at (-6, 4) inside the look. Entry i goes to y = 1.5 - 1.5 * i, so three
        // entries land at 1.5, 0 and -1.5.
        DesertController dessert = look.AddComponent<DesertController>();
        dessert.leftShelfTransform = Build.Child(look, "leftShelf", -6, 4).transform;
        dessert.leftShelfItems = new GameObject[shelf.Length];
        for (int i = 0; i < shelf.Length; i++) {
            dessert.leftShelfItems[i] = Build.Picture(dessert.leftShelfTransform.gameObject, shelf[i], 0, 1.5f - 1.5f * i, true);
        }
        GameObject items = Build.Child(look, "items");
        // The sky holder sits at y = 1.5, with three hidden children at x -1, 0 and 1, named sky +
        // i (for example star0, star1, star2).
        GameObject skyItem = Build.Child(items, sky, 0, 1.5f);
        for (int i = 0; i < 3; i++) {
            Build.Picture(skyItem, sky + i, i - 1, 0).SetActive(false);
        }
        // Item order is topping sequence, sky holder, cherry. All three start hidden.
        dessert.items = new GameObject[] { Build.Sequence(items, topping, 0, 0.5f, topping + "_1", topping + "_2").gameObject, skyItem, Build.Picture(items, "cherry", 0, 1) };
        foreach (GameObject item in dessert.items) {
            item.SetActive(false);
        }
    }

    /// <summary>A recipe sprite: its shape, a topping of two variants, 2 or 3 stars/planets; a cherry maybe.</summary>
    private static void RecipeOf(GameObject look, string shape, string topping, string sky, params string[] toppings) {
        // Needed items fill three corners: the shape top-left, the topping variants top-right, and
        // a two-or-three count sequence ("stars_2"/"stars_3") bottom-left. The cherry, at the
        // centre, is kept apart as optional.
        RecipeItems items = look.AddComponent<RecipeItems>();
        items.neededItems = new GameObject[] {
            Build.Picture(look, shape, -0.6f, 0.6f),
            Build.Sequence(look, topping, 0.6f, 0.6f, toppings).gameObject,
            Build.Sequence(look, sky, -0.6f, -0.6f, sky + "s_2", sky + "s_3").gameObject
        };
        items.optionalItems = new GameObject[] { Build.Picture(look, "cherry") };
    }

    /// <summary>Three volcanoes with smoke, eruption and lava flow, three grey pictures, the photo frame prefab.</summary>
    public static void WhackAVolcanoScene() {
        // The camera is kept so a ScreenOverlay can be added to it. Intensity starts at 0.
        Camera camera = Build.Camera();
        GameObject root = Build.Root("WhackAVolcano");
        WhackAVolcano game = root.AddComponent<WhackAVolcano>();
        game.overlay = camera.gameObject.AddComponent<ScreenOverlay>();
        game.overlay.intensity = 0;
        game.lifeHud = Build.Lives(root, 3);
        Build.Close(root);
        game.badFX = Build.Sound("bad");
        game.photoFX = Build.Sound("photo");
        game.pictures = new _2dxFX_GrayScale[3];
        game.volcanos = new VolcanoMole[3];
        for (int i = 0; i < 3; i++) {
            // Pictures sit at x -4, 0, 4 (y = 3), each with a grayscale effect. The volcanoes sit
            // at x -5, 0, 5 (y = -2).
            game.pictures[i] = Build.Picture(root, "picture" + i, 4 * i - 4, 3).AddComponent<_2dxFX_GrayScale>();
            GameObject volcano = Build.Picture(root, "volcano" + i, 5 * i - 5, -2, true);
            VolcanoMole mole = game.volcanos[i] = volcano.AddComponent<VolcanoMole>();
            // The smoke, explosion and flow children sit 0.8, 1 and 0.3 above each volcano.
            mole.smoke = Build.Child(volcano, "smoke", 0, 0.8f).AddComponent<ParticleSystemEvent>();
            mole.explosion = Build.Child(volcano, "explosion", 0, 1).AddComponent<ParticleSystemEvent>();
            mole.flow = Build.Child(volcano, "flow", 0, 0.3f).AddComponent<ParticleSystemEvent>();
            foreach (ParticleSystemEvent effect in new ParticleSystemEvent[] { mole.smoke, mole.explosion, mole.flow }) {
                // Each effect object gets a ParticleSystem and starts hidden.
                effect.gameObject.AddComponent<ParticleSystem>();
                effect.gameObject.SetActive(false);
            }
        }
        // The photo is built as a template under Prefabs, not under the root.
        game.photoView = Build.Picture(Build.Prefabs(), "photo");
        Build.Done();
    }

    /// <summary>The level manager and two 4 x 4 levels ('.' sea, '#' land, 'F' finish, 'S' the bomb on sea).</summary>
    public static void XPilotScene() {
        Build.Camera();
        GameObject root = Build.Root("XPilot");
        XPilotLevelManager manager = root.AddComponent<XPilotLevelManager>();
        manager.lifeHud = Build.Lives(root, 3);
        Build.Close(root);
        manager.clickFX = Build.Sound("click");
        manager.goodFX = Build.Sound("good");
        manager.badFX = Build.Sound("bad");
        manager.bamfFX = Build.Sound("bamf");
        GameObject prefabs = Build.Prefabs();
        // One blast template is shared by both levels.
        ParticleSystemCleaner blast = Build.OneShot(prefabs, "blast");
        // Each map string is one row, with row 0 at the top. Level 1 starts at the bottom-left and
        // finishes top-right.
        manager.levels = new XPilot[] {
            XPilotLevel(prefabs, "level1", blast, "...F", ".##.", "..#.", "S..."),
            XPilotLevel(prefabs, "level2", blast, "S#..", ".#..", "...#", "##F.")
        };
        Build.Done();
    }

    /// <summary>
    /// The arrow order is up, right, down, left. Because XPilotRow shows sprite i on entry i,
    /// button i always shows direction i.
    /// </summary>
    private static readonly string[] arrowNames = { "1_a_up", "1_a_right", "1_a_down", "1_a_left" };
    private static readonly string[] numberNames = { "1", "2", "3" };

    private static XPilot XPilotLevel(GameObject prefabs, string name, ParticleSystemCleaner blast, params string[] map) {
        GameObject level = Build.Child(prefabs, name);
        XPilot pilot = level.AddComponent<XPilot>();
        pilot.bombEffectPrefab = blast;
        pilot.usedCellColor = Color.gray;
        pilot.finishSequenceIndex = 2;
        // The out-of-grid limits are ±7 vertically and ±10 horizontally.
        pilot.outOfGridTop = 7;
        pilot.outOfGridDown = -7;
        pilot.outOfGridRight = 10;
        pilot.outOfGridLeft = -10;

        // The grid object sits at (-7.5, 3). Cell (r, c) is offset (1.2c, -1.2r) from it, so rows
        // go downward.
        GameObject gridObject = Build.Child(level, "grid", -7.5f, 3);
        pilot.grid = gridObject.AddComponent<GridRep>();
        pilot.grid.gridRows = new MultiDimensionalGameObjectArray[map.Length];
        for (int r = 0; r < map.Length; r++) {
            GameObject row = Build.Child(gridObject, "row" + r);
            pilot.grid.gridRows[r] = new MultiDimensionalGameObjectArray(map[r].Length);
            for (int c = 0; c < map[r].Length; c++) {
                SimpleSpriteSequence cell = Build.Sequence(row, "c_" + r + "_" + c, 1.2f * c, -1.2f * r, "sea", "land", "finish");
                // IndexOf maps '.' to 0 (sea), '#' to 1 (land) and 'F' to 2 (finish), matching
                // finishSequenceIndex. 'S' gives -1, which Max clamps to 0, so the bomb's start
                // cell shows sea.
                cell.setCurrentSpriteIndex(Mathf.Max(0, ".#F".IndexOf(map[r][c])));
                pilot.grid.gridRows[r][c] = cell.gameObject;
                // The bomb gets a small 0.4 trigger box and a kinematic body. If a map has several
                // 'S' cells, pilot.bomb keeps the last one; with none, it is left unset.
                if (map[r][c] == 'S') {
                    GameObject bomb = Build.Picture(cell.gameObject, "bomb", 0, 0, true);
                    bomb.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
                    bomb.GetComponent<BoxCollider2D>().isTrigger = true;
                    bomb.AddComponent<Rigidbody2D>().isKinematic = true;
                    pilot.bomb = bomb.transform;
                }
            }
        }

        // Clickable rows start at x = 2 and command rows at x = -2, with entries spaced 1.3 apart.
        pilot.arrowsToClick = XPilotRow(level, new string[] { "up", "right", "down", "left" }, arrowNames, 2, -2.3f);
        pilot.numbersToClick = XPilotRow(level, new string[] { "n1", "n2", "n3" }, numberNames, 2, -3.8f);
        pilot.commandArrows = XPilotRow(level, new string[] { "arrow0", "arrow1", "arrow2" }, arrowNames, -2, -2.3f);
        pilot.commandNumbers = XPilotRow(level, new string[] { "number0", "number1", "number2" }, numberNames, -2, -3.5f);
        // Each command row has three entries, since each name array passed above has three. All
        // six entries start hidden.
        for (int i = 0; i < 3; i++) {
            pilot.commandArrows[i].gameObject.SetActive(false);
            pilot.commandNumbers[i].gameObject.SetActive(false);
        }
        return pilot;
    }

    /// <summary>A row of sequences of the same sprites, the i-th showing sprite i.</summary>
    private static SimpleSpriteSequence[] XPilotRow(GameObject level, string[] names, string[] sprites, float x, float y) {
        // The row length comes from names. All entries share the same sprite list.
        SimpleSpriteSequence[] row = new SimpleSpriteSequence[names.Length];
        for (int i = 0; i < names.Length; i++) {
            row[i] = Build.Sequence(level, names[i], x + 1.3f * i, y, sprites);
            row[i].setCurrentSpriteIndex(i);
        }
        return row;
    }
}

public static partial class Build {
}
