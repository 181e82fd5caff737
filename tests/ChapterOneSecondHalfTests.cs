/*
 * Plays chapter one's cave-exit, letter-rebus, tile-mahjong and animal-photo games through
 * scripted command lines, then checks lives, outro movies and game state. Each test seeds Unity's
 * random generator and loads its scene through Start. It then feeds lines such as "click path" or
 * "wait seconds" to Play. Helpers find objects by hierarchy path and read a sprite sequence's
 * current index to learn which picture was drawn. They also read non-public fields by reflection,
 * so a test can aim for a right or a wrong answer without hard-coding what the seed produced.
 */
using System.Collections.Generic;
using SelbeRio.GameUtil;
using SelbeRio.Interface;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

public class ChapterOneSecondHalfTests : FreshWorld {

    private static void Play(params string[] lines) {
        // A fresh Commands runs the lines in order with its output thrown away, so a "wait" line
        // advances game time between the clicks around it.
        Commands commands = new Commands(System.IO.TextWriter.Null);
        foreach (string line in lines) {
            commands.Run(line);
        }
    }

    private static void Start(string scene) {
        // Seeding before the scene loads makes the scene's random choices repeat from run to run,
        // which the fixed timings and life counts below depend on.
        UnityEngine.Random.InitState(1);
        Load(scene);
    }

    private static GameObject At(string path) {
        return EngineHost.FindPath(path);
    }

    private static int Index(string path) {
        // The shown sprite's index is how these games encode which picture an element displays;
        // CaveExit compares two of them and BookPath maps one to a word.
        return (int)At(path).GetComponent<SimpleSpriteSequence>().CurrentSpriteIndex;
    }

    /// <summary>The outro that die() set up ("c0o6g.mp4" for a won cap1game6), or null.</summary>
    private static string Outro() {
        MovieConfig config = MovieConfig.Consume();
        return config == null ? null : config.targetMovie;
    }

    private static T Private<T>(object owner, string field) {
        // GetField looks only at non-public instance fields of the runtime type, so a misspelt or
        // renamed field yields null and the GetValue call throws.
        return (T)owner.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
    }

    #region FindTheCaveExit

    private static string CaveExit(bool good) {
        // If exit0 shows the asked picture, CaveExit(true) clicks exit0 and CaveExit(false) clicks
        // exit1; if it does not, the two are swapped, so exit1 is taken to hold the other picture.
        bool first = Index("FindTheCaveExit/exit0") == Index("FindTheCaveExit/hud/question");
        return "click FindTheCaveExit/exit" + (first == good ? 0 : 1);
    }

    [Fact]
    public void CaveExitIsWonByPickingTheAskedPictureEachRound() {
        Start("cap1game6");
        // The game opens with the question hud showing; clicking it closes it, as the second test
        // also checks, so the exits can be picked.
        Play("click FindTheCaveExit/hud", "wait 1.5");
        for (int round = 0; round < 5; round++) {
            // No outro is set before the fifth correct pick; each pick waits 2.5 seconds for the
            // next round to open.
            Assert.Null(Outro());
            Play(CaveExit(true), "wait 2.5");
        }
        Assert.Equal("c0o6g.mp4", Outro());
    }

    [Fact]
    public void CaveRoundsCostALifeForAWrongExitOnceAndForTheClockAndGetShorter() {
        Start("cap1game6");
        FindTheCaveExit game = Object.FindObjectOfType<FindTheCaveExit>();
        // Kept so its position can be checked after the wrong pick moves it.
        Transform ali = game.ali;
        Play(CaveExit(false), "wait 1.5");
        // Right after one wrong pick the count still reads 5, the hud is shrunk to zero scale and
        // ali has dropped to y = -2.5.
        Assert.Equal(5, game.lifeHud._currentLifes);
        Assert.False(game.isHudOpen);
        Assert.Equal(Vector3.zero, game.hud.localScale);
        Assert.Equal(-2.5f, ali.position.y, 3);
        Play(CaveExit(false), CaveExit(false));
        // The two further wrong picks in the same round lower the count by one only, from 5 to 4.
        Assert.Equal(4, game.lifeHud._currentLifes);

        // No life is lost within 17 seconds of waiting; the clock's loss shows only after 4.5
        // seconds more.
        Play("wait 17");
        Assert.Equal(4, game.lifeHud._currentLifes);
        Play("wait 4.5");
        Assert.Equal(3, game.lifeHud._currentLifes);

        Play(CaveExit(true), "wait 2.5");
        // After the correct pick the next round's clock starts at 18 seconds, and the closed hud
        // sits on its button until that button is clicked.
        Assert.Equal(18f, game.startingClockTime);
        Assert.Equal(game.hudButton.transform.position, game.hud.position);
        Play("click FindTheCaveExit/hudButton", "wait 0.6");
        Assert.True(game.isHudOpen);
        Assert.Equal(Vector3.zero, game.hud.position);
        Play("click FindTheCaveExit/hud", "wait 1");
        Assert.False(game.isHudOpen);
        // With the shorter clock, waiting 15.5 seconds after closing the hud costs nothing, and
        // the next 1.5 seconds cost a life.
        Play("wait 15.5");
        Assert.Equal(3, game.lifeHud._currentLifes);
        Play("wait 1.5");
        Assert.Equal(2, game.lifeHud._currentLifes);

        // Started from a chapter (here one without the outro's navigation), the clock taking the
        // last life ends the game: no new round opens the exits.
        ActionList.AddCapitol(new List<InterfaceAction> { new InterfaceAction(ActionType.CHAPTER, "cap1game6"), new InterfaceAction(ActionType.NONE, "none") });
        ActionList.currentChapterIndex = 0;
        // The wrong pick takes one of the two remaining lives and the clock takes the last; the
        // lost outro carries "c1" and "b" where the won one above carries "c0" and "g".
        Play(CaveExit(false), "wait 20");
        Assert.Equal("c1o6b.mp4", Outro());
        Assert.False(game.canClickAnswer);
    }

    #endregion

    #region RebusLitere

    private static string Cell(int row, int column) {
        // Row and column are spliced into the grid path, so Cell(2, 2) clicks
        // "RebusLitere/grid0/row2/cell2".
        return "click RebusLitere/grid0/row" + row + "/cell" + column;
    }

    private static string BookPath(string word) {
        // Position in this array is the book image's sprite index, so index 2 means the book shows
        // TIGLA.
        string[] words = { "CARTE", "BARCA", "TIGLA", "LAMPA" };
        // The scan stops only on a match: book0, book1 and so on are checked in turn, so the word
        // must be on one of the books.
        for (int b = 0; ; b++) {
            if (words[Index("RebusLitere/book" + b + "/image")] == word) {
                return "RebusLitere/book" + b + "/image";
            }
        }
    }

    private static string Book(string word) {
        return "click " + BookPath(word);
    }

    private static void Light(int row, int column, int dRow, int dColumn, int count) {
        // Each step moves by (dRow, dColumn): Light(1, 5, 1, 0, 5) clicks column 5 in rows 1 to 5.
        for (int k = 0; k < count; k++) {
            Play(Cell(row + k * dRow, column + k * dColumn));
        }
    }

    [Fact]
    public void RebusIsWonByLightingFourWordsAcrossRowsAndColumns() {
        Start("cap1game7");
        Light(0, 0, 0, 1, 5);
        Play(Book("CARTE"));
        Light(1, 5, 1, 0, 5);
        Play(Book("LAMPA"));
        // TIGLA needs only four clicks because its T is CARTE's letter at row 0, column 3, which
        // is already lit.
        Light(1, 3, 1, 0, 4);
        Play(Book("TIGLA"));
        Light(5, 0, 0, 1, 5);
        Play(Book("BARCA"));
        Assert.Null(Outro());
        LifeHUD lives = Object.FindObjectOfType<RebusLitere>().lifeHud;
        // The outro appears only after the wait, and no life has been spent.
        Play("wait 1");
        Assert.Equal("c0o7g.mp4", Outro());
        Assert.Equal(5, lives._currentLifes);
    }

    [Fact]
    public void RebusPictureScoresOnlyForAFullWordWithNoStrayLetters() {
        Start("cap1game7");
        RebusLitere game = Object.FindObjectOfType<RebusLitere>();
        // Only four of CARTE's five letters are lit, so choosing CARTE scores nothing and costs
        // nothing.
        Light(0, 0, 0, 1, 4);
        Play(Book("CARTE"), "wait 0.5");
        Assert.Equal(5, game.lifeHud._currentLifes);

        // With the stray cell (2, 2) lit next to the full word, choosing CARTE twice costs one
        // life between the two clicks.
        Play(Cell(0, 4), Cell(2, 2), Book("CARTE"), Book("CARTE"));
        Assert.Equal(4, game.lifeHud._currentLifes);
        // The second click on (2, 2) takes the stray letter away, as CARTE's later scoring shows;
        // TIGLA does not match the lit letters and costs a life.
        Play(Cell(2, 2), Book("TIGLA"));
        Assert.Equal(3, game.lifeHud._currentLifes);
        Play(Book("CARTE"));
        Assert.Equal(3, game.lifeHud._currentLifes);
        // A scored book is dimmed to the game's usedAlphaValue.
        Assert.Equal(game.usedAlphaValue, At(BookPath("CARTE")).GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<SpriteRenderer>().color.a);

        // Letters of a scored word stop being readable, except the one at column 3 that TIGLA
        // shares.
        Assert.False(At("RebusLitere/grid0/row0/cell0").GetComponent<LetterController>().canBeRead);
        Assert.True(At("RebusLitere/grid0/row0/cell3").GetComponent<LetterController>().canBeRead);
        Light(1, 3, 1, 0, 4);
        Play(Book("TIGLA"));
        Assert.Equal(3, game.lifeHud._currentLifes);
        Assert.True(At(BookPath("TIGLA")).GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<SpriteRenderer>().color.a < 1);
    }

    #endregion

    #region TileMahjong

    /// <summary>
    /// The layer number and the row, column and tile parts are appended to this prefix, as in
    /// Level1 + "1/r0/c0/tile".
    /// </summary>
    private const string Level1 = "level1(Clone)/layer";

    [Fact]
    public void MahjongIsWonByMatchingEveryPairOfBothLevels() {
        Start("cap1game8");
        // The two layer-1 tiles are matched first, which opens the layer-0 tiles under them; the
        // remaining layer-0 tiles are matched in pairs.
        Play("click " + Level1 + "1/r0/c0/tile", "click " + Level1 + "1/r0/c1/tile",
            "click " + Level1 + "0/r0/c0/tile", "click " + Level1 + "0/r0/c1/tile", "click " + Level1 + "0/r0/c2/tile", "click " + Level1 + "0/r0/c3/tile", "wait 1.2");
        // Clearing level 1 removes its clone, and level 2 is then played the same way.
        Assert.Null(At("level1(Clone)"));
        string level2 = "level2(Clone)/layer";
        Play("click " + level2 + "1/r0/c0/tile", "click " + level2 + "0/r0/c2/tile",
            "click " + level2 + "0/r0/c0/tile", "click " + level2 + "0/r0/c1/tile", "wait 1.2");
        Assert.Equal("c0o8g.mp4", Outro());
    }

    [Fact]
    public void MahjongMatchesOnlyPartnerPicturesOfOneKindAndOpensTheTileBelow() {
        Start("cap1game8");
        LifeHUD lives = Object.FindObjectOfType<LifeHUD>();
        // Layer 0 lies under layer 1, so this tile starts with its collider and clickable flag
        // off.
        GameObject closed = At(Level1 + "0/r0/c0/tile");
        Assert.False(closed.GetComponent<BoxCollider2D>().enabled);
        Assert.False(closed.GetComponent<TileController>().clickable);

        // A second click on the same tile deselects it.
        Play("click " + Level1 + "0/r0/c3/tile", "click " + Level1 + "0/r0/c3/tile");
        Assert.False(At(Level1 + "0/r0/c3/tile/highlight").activeSelf);
        // The pointer passing over a tile selects nothing; a click does.
        Play("hover " + Level1 + "1/r0/c0/tile");
        Assert.False(At(Level1 + "1/r0/c0/tile/highlight").activeSelf);
        Play("click " + Level1 + "1/r0/c0/tile");
        Assert.True(At(Level1 + "1/r0/c0/tile/highlight").activeSelf);
        // Pairing the selected tile with a non-partner costs a life and clears the selection.
        Play("click " + Level1 + "0/r0/c2/tile");
        Assert.Equal(4, lives._currentLifes);
        Assert.False(At(Level1 + "1/r0/c0/tile/highlight").activeSelf);

        // A partner pair vanishes, and the tile beneath gets its collider and clickable flag back,
        // with no life lost.
        Play("click " + Level1 + "1/r0/c1/tile", "click " + Level1 + "1/r0/c0/tile");
        Assert.False(At(Level1 + "1/r0/c0/tile").activeSelf);
        Assert.True(closed.GetComponent<BoxCollider2D>().enabled);
        Assert.True(closed.GetComponent<TileController>().clickable);
        Assert.Equal(4, lives._currentLifes);

        Play("click " + Level1 + "0/r0/c0/tile", "click " + Level1 + "0/r0/c3/tile");
        // Two pictures whose symbols differ are not partners.
        Assert.NotEqual(closed.GetComponent<TileController>().symbol, At(Level1 + "0/r0/c3/tile").GetComponent<TileController>().symbol);
        Assert.Equal(3, lives._currentLifes);
        // c2 and c3 are partners even though c3's symbol differs from c0's, so the match follows
        // the pictures' pairing rather than equal symbols alone.
        Play("click " + Level1 + "0/r0/c2/tile", "click " + Level1 + "0/r0/c3/tile");
        Assert.False(At(Level1 + "0/r0/c2/tile").activeSelf);
        Assert.Equal(3, lives._currentLifes);
    }

    #endregion

    #region PhotoBombAnimals

    private static GameObject Asked(PhotoBombAnimals game) {
        // goodAnimalIndex indexes the private chosenAnimals list; the object returned is that
        // animal's currently shown sprite, which is what gets clicked and photographed.
        GameObject animal = Private<List<GameObject>>(game, "chosenAnimals")[Private<int>(game, "goodAnimalIndex")];
        return animal.GetComponent<SimpleSpriteSequence>().CurrentSprite;
    }

    private static string PathOf(GameObject animal) {
        // Builds the path from the parent's and the animal's own names, so the parent is taken to
        // sit directly under PhotoBombAnimals.
        return "PhotoBombAnimals/" + animal.transform.parent.name + "/" + animal.name;
    }

    /// <summary>Puts the camera at x, the pointer in the middle of the view so it stays.</summary>
    private static void View(float x) {
        // InvariantCulture keeps the decimal point a dot whatever the machine's locale, so the
        // command parser reads the number.
        Play("move camera " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0", "hover camera/blitz");
    }

    [Fact]
    public void PhotoBombIsWonByPhotographingEachAskedAnimalAloneOnScreen() {
        Start("cap1game9");
        PhotoBombAnimals game = Object.FindObjectOfType<PhotoBombAnimals>();
        for (int round = 0; round < game.nrOfAnimalsToShow; round++) {
            GameObject animal = Asked(game);
            // The camera's x stays between 0 and 19, as the next test shows, so the target is
            // clamped to that range.
            View(Mathf.Clamp(animal.transform.position.x, 0, 19));
            // Clicking the animal brings it out, 0.6 seconds lets it settle before the photo, and
            // a good photo hides the animal's parent.
            Play("click " + PathOf(animal), "wait 0.6", "click camera/photo", "wait 0.5");
            Assert.False(animal.transform.parent.gameObject.activeSelf);
        }
        Assert.Equal("c0o9g.mp4", Outro());
        Assert.Equal(5, game.lifeHud._currentLifes);
    }

    [Fact]
    public void PhotoBombCameraFollowsThePointerWithinItsBoundsAndWaitsWhenAnAnimalMoves() {
        Start("cap1game9");
        Transform camera = Camera.main.transform;
        // With the pointer on the photo button the camera slides toward its right bound of 19, and
        // toward 0 with it on the first heart.
        Play("hover camera/photo", "wait 8");
        Assert.InRange(camera.position.x, 18.9f, 19f);
        Play("hover camera/lives/heart0", "wait 0.5");
        Assert.InRange(camera.position.x, 0.1f, 16f);
        Play("wait 8");
        Assert.InRange(camera.position.x, 0f, 0.1f);

        GameObject animal = Asked(Object.FindObjectOfType<PhotoBombAnimals>());
        View(Mathf.Clamp(animal.transform.position.x, 0, 19));
        // The pointer goes to the side away from the animal, so that once the pause ends the
        // camera is sure to move.
        Play("click " + PathOf(animal), animal.transform.position.x < 10 ? "hover camera/photo" : "hover camera/lives/heart0");
        float x = camera.position.x;
        Play("wait 2.9");
        // For 2.9 seconds after an animal is clicked, the camera holds still.
        Assert.Equal(x, camera.position.x);
        Play("wait 0.5");
        Assert.True(Mathf.Abs(camera.position.x - x) > 1);
    }

    [Fact]
    public void PhotoBombPhotoCostsALifeUnlessTheAskedAnimalIsOutAloneAndOnScreen() {
        Start("cap1game9");
        PhotoBombAnimals game = Object.FindObjectOfType<PhotoBombAnimals>();
        GameObject asked = Asked(game);
        GameObject other = null;
        foreach (GameObject chosen in Private<List<GameObject>>(game, "chosenAnimals")) {
            // Picks the first chosen animal whose shown sprite is not the asked one.
            if (chosen.GetComponent<SimpleSpriteSequence>().CurrentSprite != asked && other == null) {
                other = chosen.GetComponent<SimpleSpriteSequence>().CurrentSprite;
            }
        }
        string photo = "click camera/photo";
        View(0);
        // A photo with no animal out costs a life.
        Play(photo, "wait 0.5");
        Assert.Equal(4, game.lifeHud._currentLifes);

        View(Mathf.Clamp(other.transform.position.x, 0, 19));
        // A photo of an animal that was not asked costs a life.
        Play("click " + PathOf(other), "wait 0.6", photo, "wait 0.5");
        Assert.Equal(3, game.lifeHud._currentLifes);

        View(Mathf.Clamp(asked.transform.position.x, 0, 19));
        // The other animal clicked above is still out, so the asked one is not alone; the photo
        // costs a life and the asked animal stays.
        Play("click " + PathOf(asked), "wait 0.6", photo, "wait 0.5");
        Assert.Equal(2, game.lifeHud._currentLifes);
        Assert.True(asked.transform.parent.gameObject.activeSelf);

        // Five seconds give the animals time to go back before the asked one is brought out alone.
        Play("wait 5");
        View(Mathf.Clamp(asked.transform.position.x, 0, 19));
        Play("click " + PathOf(asked), "wait 0.6");
        // Moves the camera to the far bound so the asked animal is off screen when the photo is
        // taken.
        View(asked.transform.position.x < 10 ? 19 : 0);
        Play(photo, "wait 0.5");
        Assert.Equal(1, game.lifeHud._currentLifes);
        Assert.True(asked.transform.parent.gameObject.activeSelf);

        View(Mathf.Clamp(asked.transform.position.x, 0, 19));
        // Back on screen and alone, the asked animal is photographed with no life lost, and its
        // parent is hidden.
        Play(photo, "wait 0.5");
        Assert.Equal(1, game.lifeHud._currentLifes);
        Assert.False(asked.transform.parent.gameObject.activeSelf);
    }

    #endregion
}
