/*
 * Plays the first five games of chapter 1 (Crush, FindTheTreasure, SwapPuzzle, QuestionAndAnswer,
 * RocketCoordinateGame) through their loaded scenes, driving them with click commands on object
 * paths and with EngineHost frames or timed runs. Each test loads a scene through the hiding Load,
 * which also caches the LifeHUD so that Hearts can still count hearts after the game's scene has
 * made way for its outro. The result is read from the movie config the game set up: Outro gives
 * null while the game runs and the outro file name once it is won or lost. The helpers for each
 * game find right and wrong choices from the game's own fields rather than from fixed positions.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.GameUtil;
using SelbeRio.Interface;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

/// <summary>The first five games of chapter 1, played through their scenes.</summary>
public class ChapterOneGamesTests : FreshWorld {

    /// <summary>
    /// Builds the slash path of names from the scene root down to the target (a child "b" of a root
    /// "a" gives "a/b") and clicks it through a Commands run whose output is thrown away.
    /// </summary>
    private static void Click(GameObject target) {
        string path = target.name;
        for (Transform t = target.transform.parent; t != null; t = t.parent) {
            path = t.name + "/" + path;
        }
        new Commands(System.IO.TextWriter.Null).Run("click " + path);
    }

    private static void Click(Component target) {
        Click(target.gameObject);
    }

    /// <summary>The outro that die() set up ("c0o1g.mp4": game 1 won), or null while the game runs.</summary>
    private static string Outro() {
        MovieConfig config = MovieConfig.Consume();
        return config == null ? null : config.targetMovie;
    }

    /// <summary>
    /// Steps single frames until the condition holds, at most 120 * 60 = 7200 of them, and fails
    /// the test if it still does not hold.
    /// </summary>
    private static void RunUntil(System.Func<bool> done) {
        for (int i = 0; i < 120 * 60 && !done(); i++) {
            EngineHost.Frame();
        }
        Assert.True(done());
    }

    private static LifeHUD hud;

    /// <summary>
    /// Hides FreshWorld.Load so that each load also remembers the scene's LifeHUD for Hearts.
    /// </summary>
    private static new void Load(string scene) {
        FreshWorld.Load(scene);
        hud = Object.FindObjectOfType<LifeHUD>();
    }

    /// <summary>The hearts left; after the game's end its scene has made way for the outro.</summary>
    private static int Hearts() {
        // When no LifeHUD is found, the cached one is kept, and only enabled hearts count.
        LifeHUD found = Object.FindObjectOfType<LifeHUD>();
        hud = found != null ? found : hud;
        return hud.hearts.Count(h => h.enabled);
    }

    #region Crush
    private static CrushCandyElement Candy(Crush crush, int r, int c) {
        // grid[r][c] is the cell object, and the candy is looked up below it.
        return crush.grid[r][c].GetComponentInChildren<CrushCandyElement>();
    }

    /// <summary>Loads the board, lets it settle, then sets the candy kinds to a board without lines
    /// (kinds alternate along rows and step through all four down columns) with some changes.</summary>
    private static Crush CrushBoard(params int[] changes) {
        Load("cap1game1");
        // Four seconds let the first board finish before its kinds are overwritten.
        EngineHost.Run(4f);
        Crush crush = Crush.instance;
        for (int r = 0; r < 6; r++) {
            for (int c = 0; c < 6; c++) {
                // Row 0 reads 1,3,1,3,1,3 and column 0 reads 1,2,3,4,1,2 downward, so no three
                // equal kinds touch in any row or column.
                Candy(crush, r, c).type = 1 + (r + 2 * c) % 4;
            }
        }
        // Changes come as triples of row, column and kind: CrushBoard(1, 1, 1) turns cell (1,1)
        // from kind 4 into kind 1.
        for (int i = 0; i < changes.Length; i += 3) {
            Candy(crush, changes[i], changes[i + 1]).type = changes[i + 2];
        }
        return crush;
    }

    [Fact]
    public void CrushSwapIntoALinePopsItAndRefills() {
        // With (1,1) set to 1, and (2,1) being 1 + 4 % 4 = 1, moving the kind-1 candy of (0,0)
        // into (0,1), which was kind 3, makes three 1s down column 1; these three candies are the
        // expected line.
        Crush crush = CrushBoard(1, 1, 1);
        int popped = crush.popCount;
        CrushCandyElement[] line = { Candy(crush, 0, 0), Candy(crush, 1, 1), Candy(crush, 2, 1) };
        // A neighbour that is not movable is not swapped, even where the swap would make a line.
        Candy(crush, 0, 1).movable = false;
        Click(crush.grid[0][0]);
        Click(crush.grid[0][1]);
        Assert.Same(line[0], Candy(crush, 0, 0));
        Candy(crush, 0, 1).movable = true;
        Click(crush.grid[0][0]);
        Click(crush.grid[0][1]);
        // After 0.4 s the pop is counted and the explosions show, and the 3 s run that follows
        // lets the popped candies be removed and their cells refill.
        EngineHost.Run(0.4f);
        Assert.Equal(popped + 3, crush.popCount);
        Assert.Same(line[0], Candy(crush, 0, 1));
        Assert.All(line, candy => Assert.True(((BrarilinCrushElement)candy).explosionObject.activeSelf));
        EngineHost.Run(3f);
        Assert.All(line, candy => Assert.True(candy == null));
        for (int r = 0; r < 6; r++) {
            for (int c = 0; c < 6; c++) {
                Assert.NotNull(Candy(crush, r, c));
            }
        }
        // The bar's height is popCount over 30, checked to three decimals.
        Assert.Equal(crush.popCount / 30f, crush.progressBar.localScale.y, 3);
    }

    [Fact]
    public void CrushPopsWholeLinesDropsTheCandiesAboveAndRefusesSwapsWithoutLine() {
        Crush crush = CrushBoard();
        int popped = crush.popCount;
        // (5,0) is kind 2 and (5,1) is kind 4; swapped, they make no three equal kinds in row 5 or
        // in columns 0 and 1, so the swap is undone and nothing pops.
        CrushCandyElement a = Candy(crush, 5, 0), b = Candy(crush, 5, 1), far = Candy(crush, 3, 3);
        Click(a.transform.parent);
        Click(b.transform.parent);
        EngineHost.Run(0.5f);
        Assert.Same(a, Candy(crush, 5, 0));
        Assert.Same(b, Candy(crush, 5, 1));
        Click(a.transform.parent);
        // (3,3) is not next to (5,0), so the second click drops the selection instead of swapping.
        Click(far.transform.parent);
        Assert.Null(crush.selectedCandy);
        Assert.Equal(popped, crush.popCount);

        // On a scaled board a dropped candy still ends on the centre of its new cell.
        crush.grid.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        // Row 3 becomes 4,1,1,1,1,2, a line of exactly four.
        for (int c = 1; c < 5; c++) {
            Candy(crush, 3, c).type = 1;
        }
        CrushCandyElement above = Candy(crush, 2, 1), top = Candy(crush, 0, 4);
        EngineHost.Run(0.1f);
        Assert.Equal(popped + 4, crush.popCount);
        EngineHost.Run(2f);
        // The candies above the popped cells fall one row: (2,1) into (3,1) and (0,4) into (1,4),
        // while row 0 gets a new candy.
        Assert.Same(above, Candy(crush, 3, 1));
        Assert.Equal(0f, above.transform.localPosition.y, 3);
        Assert.Same(top, Candy(crush, 1, 4));
        Assert.NotNull(Candy(crush, 0, 4));

        // A piece of the highest type (12) leaves the bottom row along the last path.
        CrushCandyElement leaving = Candy(crush, 5, 0);
        leaving.type = 12;
        EngineHost.Run(2.5f);
        Assert.True(leaving == null);
        Assert.NotNull(Candy(crush, 5, 0));
    }

    [Fact]
    public void CrushIsWonAtTheNeededPopsAndLostWhenTheClockHasTurned() {
        Crush crush = CrushBoard(1, 1, 1);
        // The goal is set so that the single line of three made by the swap wins.
        crush.popNeededToWin = crush.popCount + 3;
        Click(crush.grid[0][0]);
        Click(crush.grid[0][1]);
        EngineHost.Run(1f);
        // Play stops at once on the win, but the outro is set up only later, after the grid has
        // been hidden.
        Assert.False(crush.game_enabled);
        Assert.Null(Outro());
        EngineHost.Run(4f);
        Assert.False(crush.grid.gameObject.activeSelf);
        Assert.Equal("c0o1g.mp4", Outro());

        UnityEngine.SceneManagement.SceneManager.LoadScene("cap1game1");
        Frames(1);
        // The clock is cut to 10 s, so the loss must come between 9.9 s and 10.1 s.
        Object.FindObjectOfType<Crush>().gameTime = 10;
        EngineHost.Run(9.9f);
        Assert.Null(Outro());
        EngineHost.Run(0.2f);
        Assert.Equal("c0o1b.mp4", Outro());
    }
    #endregion

    #region FindTheTreasure
    private static SimpleSpriteSequence Treasure(FindTheTreasure game, bool right) {
        // With right set, this takes the first active image whose sprite matches the requirement's
        // sprite, otherwise the first active image that does not.
        return game.images.First(i => (i.CurrentSpriteIndex == game.requirement.CurrentSpriteIndex) == right && i.gameObject.activeSelf);
    }

    [Fact]
    public void FindTheTreasureWinsAfterToAskRightClicksAndTheLegendSlides() {
        Load("cap1game2");
        FindTheTreasure game = Object.FindObjectOfType<FindTheTreasure>();
        GameObject legend = EngineHost.FindPath("FindTheTreasure/legend");
        Click(legend);
        Click(legend);
        EngineHost.Run(0.6f);
        Assert.Equal(-2.5f, legend.transform.position.y, 3);
        Click(legend);
        EngineHost.Run(0.6f);
        Assert.Equal(-4.5f, legend.transform.position.y, 3);

        // Each of the toAsk rounds takes one right click and 1.5 s for the next round to show, and
        // no heart is lost on the way.
        for (int i = 1; i <= game.toAsk; i++) {
            Assert.Null(Outro());
            Click(Treasure(game, true));
            EngineHost.Run(1.5f);
        }
        Assert.Equal("c0o2g.mp4", Outro());
        Assert.Equal(3, Hearts());
    }

    [Fact]
    public void FindTheTreasureWrongImagesCostOneHeartEachARoundUntilLost() {
        Load("cap1game2");
        FindTheTreasure game = Object.FindObjectOfType<FindTheTreasure>();
        SimpleSpriteSequence wrong = Treasure(game, false);
        // Clicking the same wrong image twice costs one heart, not two.
        Click(wrong);
        Click(wrong);
        Assert.Equal(2, Hearts());
        Click(Treasure(game, true));
        EngineHost.Run(1.5f);
        Click(Treasure(game, false));
        Assert.Equal(1, Hearts());
        Assert.Null(Outro());
        // A wrong image other than the one Treasure finds, in the same round, costs the last
        // heart.
        Click(game.images.First(i => i.CurrentSpriteIndex != game.requirement.CurrentSpriteIndex && i != Treasure(game, false)));
        Assert.Equal(0, Hearts());
        Assert.Equal("c0o2b.mp4", Outro());
    }
    #endregion

    #region SwapPuzzle
    /// <summary>Puts back every picture of the played grid by swapping it with the foreign picture
    /// standing where it belongs.</summary>
    private static void SolveSwapPuzzle(SwapPuzzle game) {
        PictureController[] all = Object.FindObjectsOfType<PictureController>();
        // Each side picture is clicked and then swapped with the bad picture standing on that side
        // picture's originalPosition.
        foreach (PictureController home in all.Where(p => p.isSidePicture).ToList()) {
            Click(home);
            Click(all.First(p => p.isBadPicture && p.transform.position == home.originalPosition));
        }
    }

    [Fact]
    public void SwapPuzzleIsWonWhenEveryGridIsPutBack() {
        Load("cap1game3");
        SwapPuzzle game = Object.FindObjectOfType<SwapPuzzle>();
        // Only one grid shows at a time, with six side pictures to put back.
        Assert.Equal(1, game.grids.Count(g => g.gameObject.activeSelf));
        Assert.Equal(6, Object.FindObjectsOfType<PictureController>().Count(p => p.isSidePicture));
        SolveSwapPuzzle(game);
        // A picture still selected at the submit does not carry into the next grid.
        GameObject selected = game.grids.First(g => g.gameObject.activeSelf)[0][0];
        Click(selected);
        Click(game.sendButton);
        // After the first solved grid the game goes on to a second one, and the picture selected
        // before the send has its alpha back at 1.
        EngineHost.Run(1.1f);
        Assert.Null(Outro());
        Assert.Equal(1f, selected.GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<SpriteRenderer>().color.a);
        // Solving and sending the second grid wins with no heart lost.
        SolveSwapPuzzle(game);
        Click(game.sendButton);
        EngineHost.Run(1.1f);
        Assert.Equal("c0o3g.mp4", Outro());
        Assert.Equal(3, Hearts());
    }

    [Fact]
    public void SwapPuzzleFailsAGridWithOnePictureOutOfPlaceAndRefusesItUnchanged() {
        Load("cap1game3");
        SwapPuzzle game = Object.FindObjectOfType<SwapPuzzle>();
        // Sending the unsolved grid twice without a change costs one heart in all.
        Click(game.sendButton);
        EngineHost.Run(0.6f);
        Click(game.sendButton);
        Assert.Equal(2, Hearts());

        SolveSwapPuzzle(game);
        GridRep grid = game.grids.First(g => g.gameObject.activeSelf);
        // Swapping (0,0) with (2,2) after solving spoils the grid and costs a heart; swapping them
        // back lets the grid pass, and a different grid shows.
        Click(grid[0][0]);
        Click(grid[2][2]);
        Click(game.sendButton);
        EngineHost.Run(0.6f);
        Assert.Equal(1, Hearts());
        Click(grid[0][0]);
        Click(grid[2][2]);
        Click(game.sendButton);
        EngineHost.Run(1.1f);
        Assert.NotSame(grid, game.grids.First(g => g.gameObject.activeSelf));

        // Sending the fresh, unsolved grid costs the last heart.
        Click(game.sendButton);
        Assert.Equal(0, Hearts());
        Assert.Equal("c0o3b.mp4", Outro());
    }
    #endregion

    #region QuestionAndAnswer
    private static SimpleSpriteSequence Answer(QuestionAndAnswer game, bool right) {
        // An answer is right when its sequence for the current question shows sprite 0;
        // answerSequences is indexed by the answer's position in answers.
        int q = (int)game.question.CurrentSpriteIndex;
        return game.answers.First(a => (game.answerSequences[System.Array.IndexOf(game.answers, a)][q].CurrentSpriteIndex == 0) == right);
    }

    [Fact]
    public void QuestionAndAnswerIsWonByAnsweringFirstAndRight() {
        Load("cap1game4");
        QuestionAndAnswer game = Object.FindObjectOfType<QuestionAndAnswer>();
        for (int i = 0; i < game.toAsk; i++) {
            Assert.Null(Outro());
            // The red button is pressed only once canRedButtonClick is set, so each round waits
            // for it.
            RunUntil(() => game.canRedButtonClick);
            Click(game.redButton);
            EngineHost.Run(0.3f);
            Click(Answer(game, true));
            EngineHost.Run(1.1f);
        }
        Assert.Equal("c0o4g.mp4", Outro());
        // The player's score digits are read through their sprite indices.
        Assert.Equal(new uint[] { 4, 2, 0, 0 }, game.playerScoreNumbers.Select(n => n.CurrentSpriteIndex));
    }

    [Fact]
    public void QuestionAndAnswerPayBackTurnsClockAndScores() {
        Load("cap1game4");
        QuestionAndAnswer game = Object.FindObjectOfType<QuestionAndAnswer>();
        // Three wrong answers in a row cost one heart each and end the game.
        for (int hearts = 2; hearts >= 0; hearts--) {
            RunUntil(() => game.canRedButtonClick);
            Click(game.redButton);
            EngineHost.Run(0.3f);
            SimpleSpriteSequence wrong = Answer(game, false);
            Click(wrong);
            Assert.Equal(hearts, Hearts());
            if (hearts == 2) {
                // The opponent's pay-back keeps one box on screen, never the one the player got wrong.
                EngineHost.Run(4.3f);
                SimpleSpriteSequence kept = game.answers.Single(a => a.transform.position.x < 7);
                Assert.NotSame(wrong, kept);
                Assert.Equal(kept == Answer(game, true) ? 6u : 0u, game.aliScoreNumbers[1].CurrentSpriteIndex);
            }
        }
        Assert.Equal("c0o4b.mp4", Outro());

        // Seed 6: the opponent presses first and answers right, next round wrong; the player's
        // pay-back runs out of time, which costs one heart and no more and leaves no answer open.
        UnityEngine.Random.InitState(6);
        Load("cap1game4");
        game = Object.FindObjectOfType<QuestionAndAnswer>();
        RunUntil(() => game.aliScoreNumbers[1].CurrentSpriteIndex == 6);
        RunUntil(() => Hearts() == 2);
        Assert.False(game.canClick);
        EngineHost.Run(15f);
        Assert.Equal(2, Hearts());

        // A tie after toAsk questions goes to the player.
        game.toAsk = 1;
        // The game goes on from the seeded round, and with toAsk cut to 1 this right answer ends
        // it.
        Click(game.redButton);
        EngineHost.Run(0.3f);
        Click(Answer(game, true));
        EngineHost.Run(1.1f);
        Assert.Equal("c0o4g.mp4", Outro());

        // A timeout on the last question ends the game (here a tie at 0).
        Load("cap1game4");
        game = Object.FindObjectOfType<QuestionAndAnswer>();
        game.toAsk = 1;
        // A 5 s clock makes the question time out soon, and the timeout costs the heart that
        // RunUntil waits for.
        game.clockTime = 5;
        RunUntil(() => Hearts() == 2);
        Assert.Equal("c0o4g.mp4", Outro());
    }
    #endregion

    #region RocketCoordinateGame
    private static void Dial(RocketCoordinateGame game, int number) {
        List<NumberPort> used = new List<NumberPort>();
        // Each digit uses a different port, never the same port twice in one number: 303 needs two
        // ports showing 3, and First throws if there are fewer.
        foreach (char digit in number.ToString()) {
            NumberPort port = game.ports.First(p => p.getNumber() == digit - '0' && !used.Contains(p));
            used.Add(port);
            Click(port);
        }
    }

    [Fact]
    public void RocketCoordinateGameIsWonByTheBoardsAnswers() {
        Load("cap1game5");
        RocketCoordinateGame game = Object.FindObjectOfType<RocketCoordinateGame>();
        // The board in play is the one whose numbers equal the ports' numbers, in port order.
        CoordinateBoard board = game.boards.First(b => b.numbers.Select((n, i) => n == game.ports[i].getNumber()).All(x => x));
        for (int q = 0; q < 3; q++) {
            Assert.Null(Outro());
            Dial(game, board.answers[q]);
            Assert.Equal(board.answers[q], game.dispalys[q].getNumber());
            EngineHost.Run(1f);
        }
        EngineHost.Run(2f);
        Assert.All(game.resultObjects, r => Assert.True(r.activeSelf));
        Assert.Equal("c0o5g.mp4", Outro());
    }

    [Fact]
    public void RocketCoordinateGameTakesDigitsInTurnAndChecksTheAnswer() {
        Load("cap1game5");
        RocketCoordinateGame game = Object.FindObjectOfType<RocketCoordinateGame>();
        NumberDisplay display = game.dispalys[0];
        NumberPort zero = game.ports.First(p => p.getNumber() == 0);
        NumberPort[] others = game.ports.Where(p => p != zero).ToArray();
        // A leading zero shows 0 but adds no digit, and the second click on others[0] adds none
        // either, so the display reads others[0] followed by 0.
        Click(zero);
        Assert.Equal(0, display.getNumber());
        Click(others[0]);
        Click(others[0]);
        Click(zero);
        Assert.Equal(others[0].getNumber() * 10, display.getNumber());
        // others[1] gives the third digit and fills the display, so others[2] is ignored: ports
        // showing 5 and 7 would give 507.
        Click(others[1]);
        Click(others[2]);
        int dialled = others[0].getNumber() * 100 + others[1].getNumber();
        Assert.Equal(dialled, display.getNumber());
        Assert.Equal(3, Hearts());
        // The dialled number costs its heart only when it is checked a second later, and the
        // display clears after two more seconds.
        EngineHost.Run(1f);
        Assert.Equal(2, Hearts());
        EngineHost.Run(2f);
        Assert.Equal(0, display.getNumber());

        // Two more three-digit numbers, each costing a heart, take the last two hearts.
        for (int i = 0; i < 2; i++) {
            Click(others[0]);
            Click(others[1]);
            Click(zero);
            EngineHost.Run(3f);
        }
        Assert.Equal(0, Hearts());
        Assert.Equal("c0o5b.mp4", Outro());
    }
    #endregion
}
