/*
 * Plays chapter two's fruit-slicing, dessert-making, volcano-photo and bomb-steering games through
 * command lines, pointer moves and direct frame stepping, then checks lives, outros and game
 * state. Load hides FreshWorld.Load so each load also caches the scene's LifeHUD, which lets Lives
 * answer even after the scene has given way to the outro. Until steps frames until a condition
 * holds or a time budget runs out, counting 60 frames a second. Slice swipes the pointer across
 * one spawned object. Private fields such as goodFruitType are read by reflection to learn which
 * fruit is asked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelbeRio.GameUtil;
using SelbeRio.Interface;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

public class ChapterTwoFirstHalfTests : FreshWorld {

    private static void Run(params string[] lines) {
        Commands commands = new Commands(System.IO.TextWriter.Null);
        foreach (string line in lines) {
            commands.Run(line);
        }
    }

    /// <summary>The outro movie that die() asked for, or null.</summary>
    private static string Outro() {
        MovieConfig config = MovieConfig.Consume();
        return config == null ? null : config.targetMovie;
    }

    private static LifeHUD hud;

    /// <summary>
    /// Every Load in this class goes through here, so hud always belongs to the scene loaded last.
    /// </summary>
    private static new void Load(string scene) {
        FreshWorld.Load(scene);
        hud = Object.FindObjectOfType<LifeHUD>();
    }

    /// <summary>The lives left; after the game's end its scene has made way for the outro.</summary>
    private static int Lives() {
        return hud._currentLifes;
    }

    private static bool Until(System.Func<bool> done, float seconds) {
        // The budget is seconds × 60 frames, so 20 seconds allows at most 1200 frames; done is
        // checked once more on return, so a condition met on the last frame still counts.
        for (int i = 0; i < seconds * 60 && !done(); i++) {
            EngineHost.Frame();
        }
        return done();
    }

    #region FruitNinja

    private static string GoodFruit(FruitNinja game) {
        return game.fruitPrefabs[GoodType(game)].name;
    }

    private static int GoodType(FruitNinja game) {
        // goodFruitType is an index into fruitPrefabs and into the wrong table of the waves test.
        return (int)typeof(FruitNinja).GetField("goodFruitType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
    }

    /// <summary>Moves the pointer onto the first flying object of that name not touched yet, then off the playfield.</summary>
    private static GameObject Slice(string name, HashSet<GameObject> touched) {
        GameObject target = null;
        // Waits up to 20 seconds for an untouched clone of that name above y = -4, that is, one
        // that has risen into the playfield.
        Until(() => (target = EngineHost.RootObjects().FirstOrDefault(o => o.name == name + "(Clone)" && !touched.Contains(o) && o.transform.position.y > -4)) != null, 20);
        touched.Add(target);
        // One frame with the pointer on the object and one with it at the screen corner make the
        // swipe; recording the target in touched makes the next call pick a different object.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
        EngineHost.Frame();
        Input.SetMousePosition(Vector3.zero);
        EngineHost.Frame();
        return target;
    }

    [Fact]
    public void FruitNinjaSlicesUnderThePointerAndIsWonInSlowMotion() {
        Random.InitState(1);
        Load("cap2game1");
        FruitNinja game = Object.FindObjectOfType<FruitNinja>();
        // The game starts at half time scale and returns it to 1 when it ends.
        Assert.Equal(0.5f, Time.timeScale);
        HashSet<GameObject> touched = new HashSet<GameObject>();

        GameObject good = Slice(GoodFruit(game), touched);
        // The FruitController child at the fruit's current sprite index holds that fruit's whole
        // and halved pieces.
        FruitController parts = good.GetComponentsInChildren<FruitController>()[good.GetComponent<SimpleSpriteSequence>().CurrentSpriteIndex];
        Assert.False(parts.fullFruit.activeSelf);
        Assert.True(parts.puffEffect.activeSelf && parts.halfFruits.All(h => h.activeSelf));
        Assert.Equal(3, Lives());
        Slice("pear", touched);
        // The pear is a wrong fruit here and costs a life.
        Assert.Equal(2, Lives());

        EngineHost.Run(40);
        Assert.Equal("c0o1g.mp4", Outro());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FruitNinjaWavesHoldTheAnnouncedFruitsOtherFruitsOfItsSetAndOneBombWaveARound() {
        Random.InitState(3);
        Load("cap2game1");
        // the pointer rests away from the fruits' paths, so that none is sliced
        Input.SetMousePosition(new Vector3(1900, 1000, 0));
        FruitNinja game = Object.FindObjectOfType<FruitNinja>();
        // Row i lists the fruits allowed beside the asked fruit when goodFruitType is i; for
        // example, with type 4, cherry and grape.
        string[][] wrong = { new[] { "pear" }, new[] { "apple" }, new[] { "lemon" }, new[] { "orange" }, new[] { "cherry", "grape" }, new[] { "plum", "grape" }, new[] { "plum", "cherry" } };
        HashSet<GameObject> seen = new HashSet<GameObject>();
        List<int> bombWaves = new List<int>();
        GameObject first = null;
        float highest = -10;
        int wave = 0;
        // Runs until ten waves have been seen or 3000 frames have passed.
        for (int f = 0; wave < 10 && f < 3000; f++) {
            EngineHost.Frame();
            // seen.Add is true only the first time an object is met, so this keeps just the
            // objects with a Rigidbody2D that appeared this frame.
            List<GameObject> spawned = EngineHost.RootObjects().Where(o => seen.Add(o) && o.GetComponent<Rigidbody2D>() != null).ToList();
            if (first != null) {
                // Tracks how high the first spawned object flies.
                highest = Mathf.Max(highest, first.transform.position.y);
            }
            if (spawned.Count == 0) {
                continue;
            }
            first = first ?? spawned[0];
            string good = GoodFruit(game);
            List<GameObject> goods = spawned.Where(o => o.name == good + "(Clone)").ToList();
            List<GameObject> others = spawned.Except(goods).ToList();
            Assert.Equal(3, spawned.Count);
            Assert.InRange(goods.Count, 1, 2);
            // Asked fruits in one wave all show different sprites.
            Assert.Equal(goods.Count, goods.Select(o => o.GetComponent<SimpleSpriteSequence>().CurrentSpriteIndex).Distinct().Count());
            // A wave whose others are all bombs counts as a bomb wave.
            if (others.All(o => o.name == "bomb(Clone)")) {
                bombWaves.Add(wave);
            } else {
                string[] allowed = wrong[GoodType(game)];
                Assert.All(others, o => Assert.Contains(o.name.Replace("(Clone)", ""), allowed));
            }
            wave++;
        }
        Assert.InRange(wave, 9, 10);
        Assert.Equal(2, bombWaves.Count);
        // One bomb wave falls in the first five waves and one in the next five.
        Assert.True(bombWaves[0] < 5 && bombWaves[1] >= 5);
        Assert.InRange(highest, -2, 5);
        // The first object is destroyed within 10 seconds; Unity's == reports a destroyed object
        // as null.
        Assert.True(Until(() => first == null, 10));
    }

    [Fact]
    public void FruitNinjaWrongSlicesAndBombsCostLivesRefilledEachRoundUntilTheGameIsLost() {
        Random.InitState(1);
        Load("cap2game1");
        FruitNinja game = Object.FindObjectOfType<FruitNinja>();
        HashSet<GameObject> touched = new HashSet<GameObject>();
        Slice("pear", touched);
        Slice("bomb", touched);
        // A wrong fruit and a bomb take two of the three lives, and the bomb leaves a blast clone
        // behind.
        Assert.Equal(1, Lives());
        Assert.NotNull(EngineHost.FindPath("blast(Clone)"));

        string good = GoodFruit(game);
        // A new asked fruit marks a new round, which refills the lives and re-enables every heart.
        Assert.True(Until(() => GoodFruit(game) != good, 20));
        Assert.Equal(3, Lives());
        Assert.All(game.lifeHud.hearts, h => Assert.True(h.enabled));
        Assert.Equal("grape", GoodFruit(game));
        // With one life refilled to three, a bomb and two plums use them all up.
        foreach (string wrong in new[] { "bomb", "plum", "plum" }) {
            Slice(wrong, touched);
        }
        Assert.Equal("c0o1b.mp4", Outro());
        Assert.Equal(1f, Time.timeScale);
    }

    #endregion

    #region MakeDesert

    [Fact]
    public void MakeDesertIsWonByMakingTwoRecipes() {
        Random.InitState(1);
        Load("cap2game2");
        // Each recipe is opened, its shape picked, then its items added in order; the 2-second
        // waits let the finished dessert clear before the next recipe.
        Run("wait 1", "click recipe(Clone)", "click MakeDesert/form/round", "wait 1",
            "click MakeDesert/desert/cake/leftShelf/cream_white", "click MakeDesert/rightShelf/star", "click MakeDesert/rightShelf/star", "wait 2",
            "click recipe(Clone)", "click MakeDesert/form/square", "wait 1",
            "click MakeDesert/desert/icecream/leftShelf/scoop_vanilla", "click MakeDesert/rightShelf/planet", "click MakeDesert/rightShelf/planet", "wait 2");
        Assert.Equal("c0o2g.mp4", Outro());
        Assert.Equal(3, Lives());
    }

    [Fact]
    public void MakeDesertAsksTheShapeThenTheIngredientsInOrderAndCountsStars() {
        Random.InitState(1);
        Load("cap2game2");
        Run("wait 1", "click recipe(Clone)");
        RecipeController recipe = Object.FindObjectOfType<RecipeController>();
        Assert.Equal(new[] { "round", "cream", "star" }, recipe.recipeItems.Select(i => i.name));
        // With the same seed, the first test's first recipe is done with two stars; after this
        // change, it is the third star that completes it.
        recipe.recipeItems[2].GetComponent<SimpleSpriteSequence>().setCurrentSpriteIndex(1);

        // Two clicks on the wrong shape cost one life between them.
        Run("click MakeDesert/form/square", "click MakeDesert/form/square");
        Assert.Equal(2, Lives());
        // A star before the cream is out of order and costs a life.
        Run("click MakeDesert/form/round", "wait 1", "click MakeDesert/rightShelf/star");
        Assert.Equal(1, Lives());
        Run("click MakeDesert/desert/cake/leftShelf/cream_white");
        Assert.True(EngineHost.FindPath("MakeDesert/desert/cake/items/cream").activeSelf);
        GameObject stars = EngineHost.FindPath("MakeDesert/desert/cake/items/star");
        Run("click MakeDesert/rightShelf/star", "click MakeDesert/rightShelf/star");
        // Each star click turns on the next star child; two clicks show two of three.
        Assert.Equal(new[] { true, true, false }, stars.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.Null(Object.FindObjectOfType<SelbeRio.Events.ParticleSystemCleaner>());
        Run("click MakeDesert/rightShelf/star");
        // The particle cleaner appears only once the recipe is complete.
        Assert.NotNull(Object.FindObjectOfType<SelbeRio.Events.ParticleSystemCleaner>());

        Run("wait 2", "click recipe(Clone)", "click MakeDesert/form/heart");
        // The wrong shape with one life left loses the game.
        Assert.Equal("c0o2b.mp4", Outro());

        // Seed 3: a cake with pink cream, three stars and a cherry; a dessert cherry with a sprite
        // sequence, for the recipe's without one, still counts as placed.
        Random.InitState(3);
        Load("cap2game2");
        // The cherry in the dessert gets a SimpleSpriteSequence that the recipe's cherry lacks.
        EngineHost.FindPath("MakeDesert/desert/cake/items/cherry").AddComponent<SimpleSpriteSequence>();
        Run("wait 1", "click recipe(Clone)", "click MakeDesert/form/round", "wait 1", "click MakeDesert/desert/cake/leftShelf/cream_pink",
            "click MakeDesert/rightShelf/star", "click MakeDesert/rightShelf/star", "click MakeDesert/rightShelf/star", "click MakeDesert/desert/cake/leftShelf/cherry");
        Assert.NotNull(Object.FindObjectOfType<SelbeRio.Events.ParticleSystemCleaner>());
        Assert.Equal(3, Lives());
    }

    #endregion

    #region WhackAVolcano

    [Fact]
    public void WhackAVolcanoIsWonByPhotographingThreeEruptions() {
        Random.InitState(1);
        Load("cap2game3");
        WhackAVolcano game = Object.FindObjectOfType<WhackAVolcano>();
        // The waits are timed to seed 1's eruptions, so changing the seed or the game's timings
        // moves them.
        Run("wait 8", "click WhackAVolcano/volcano2", "wait 5", "click WhackAVolcano/volcano0", "wait 19.5", "click WhackAVolcano/volcano2", "wait 1");
        Assert.Equal("c0o3g.mp4", Outro());
        Assert.All(game.pictures, p => Assert.False(p.enabled));
    }

    [Fact]
    public void WhackAVolcanoPhotoColoursTheNextPictureWhileAQuietClickOrAMissedEruptionCostsALife() {
        Random.InitState(2);
        Load("cap2game3");
        WhackAVolcano game = Object.FindObjectOfType<WhackAVolcano>();
        // Two clicks on a quiet volcano leave two lives.
        Run("click WhackAVolcano/volcano1", "click WhackAVolcano/volcano1");
        Assert.Equal(2, Lives());

        foreach (VolcanoMole v in game.volcanos) {
            // With explodeChance 1 every volcano erupts when it can, so the waits below are short.
            v.explodeChance = 1;
        }
        VolcanoMole erupting = null;
        Assert.True(Until(() => (erupting = game.volcanos.FirstOrDefault(v => v.isExploding)) != null, 10));
        Run("click WhackAVolcano/" + erupting.name, "wait 1");
        // A photo turns off the current picture and turns on the next one.
        Assert.False(game.pictures[0].enabled);
        Assert.True(game.pictures[1].enabled);
        Assert.Equal(2, Lives());

        VolcanoMole missed = null;
        Assert.True(Until(() => (missed = game.volcanos.FirstOrDefault(v => v.isExploding && !v.explosionClicked)) != null, 10));
        // Waits for an eruption that nobody clicked to end, which costs a life.
        Assert.True(Until(() => !missed.isExploding, 6));
        Assert.Equal(1, Lives());
    }

    #endregion

    #region XPilot

    [Fact]
    public void XPilotIsWonByFlyingToTheFinishOfBothLevels() {
        Load("cap2game4");
        // In level 1 the bomb goes up three and right three to the finish.
        Run("click level1(Clone)/up", "click level1(Clone)/n3", "wait 1", "click level1(Clone)/right", "click level1(Clone)/n3", "wait 0.5");
        Transform grid = EngineHost.FindPath("level2(Clone)/grid").transform;
        // Half a second in, level 2's grid is still sliding in; 2.5 seconds later it rests at x =
        // -7.5 and level 1 is destroyed.
        Assert.InRange(grid.position.x, -4.5f, -3.9f);
        Run("wait 2.5");
        Assert.Equal(-7.5f, grid.position.x, 1);
        Assert.Null(EngineHost.FindPath("level1(Clone)"));
        Run("click level2(Clone)/down", "click level2(Clone)/n2", "wait 1", "click level2(Clone)/n2", "click level2(Clone)/right", "wait 1",
            "click level2(Clone)/down", "click level2(Clone)/n1", "wait 1");
        Assert.Equal("c0o4g.mp4", Outro());
        Assert.Equal(3, Lives());
    }

    [Fact]
    public void XPilotBombStopsOnSeaExplodesOnLandAndIsLostOutsideTheGrid() {
        Load("cap2game4");
        Run("click level1(Clone)/up", "click level1(Clone)/n1", "wait 1");
        XPilot level = Object.FindObjectOfType<XPilot>();
        // Moving up one leaves the bomb at bombX 2, bombY 0, with the arrows back on and the sea
        // cell under it greyed.
        Assert.Equal(new[] { 2, 0 }, new[] { level.bombX, level.bombY });
        Assert.True(level.canClick && level.commandArrows[0].gameObject.activeSelf);
        Assert.Equal(Color.gray, EngineHost.FindPath("level1(Clone)/grid/row2/c_2_0/sea").GetComponent<SpriteRenderer>().color);

        // Going right two greys the sea cell it crosses and blows up on land, which hides the bomb
        // and costs a life.
        Run("click level1(Clone)/right", "click level1(Clone)/n2", "wait 1");
        Assert.Equal(Color.gray, EngineHost.FindPath("level1(Clone)/grid/row2/c_2_1/sea").GetComponent<SpriteRenderer>().color);
        Assert.False(level.bomb.gameObject.activeSelf);
        Assert.Equal(2, Lives());

        Run("wait 1", "click level1(Clone)/left", "click level1(Clone)/n1", "wait 0.5");
        // Moving left one takes the bomb off the grid, to about x = -10, and costs a life.
        Assert.Equal(-10f, Object.FindObjectOfType<XPilot>().bomb.position.x, 1);
        Assert.Equal(1, Lives());
        Run("wait 1", "click level1(Clone)/down", "click level1(Clone)/n1", "wait 1");
        Assert.Equal(0, Lives());
        Assert.Equal("c0o4b.mp4", Outro());
    }

    [Fact]
    public void XPilotBombIsLostPastTheEndOfAShorterRow() {
        Load("cap2game4");
        XPilot level = Object.FindObjectOfType<XPilot>();
        // Row 0 is cut to two cells by destroying the others and shortening the elements array to
        // match.
        foreach (GameObject cell in level.grid[0].elements.Skip(2)) {
            Object.Destroy(cell);
        }
        level.grid[0].elements = level.grid[0].elements.Take(2).ToArray();
        // Right three runs past the end of the two-cell row and loses the bomb; the rest of the
        // run costs no further life.
        Run("click level1(Clone)/right", "click level1(Clone)/n3", "wait 1", "click level1(Clone)/up", "click level1(Clone)/n3", "wait 2");
        Assert.Equal(2, Lives());
    }

    #endregion
}
