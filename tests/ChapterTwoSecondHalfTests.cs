/*
 * Drives chapter-two minigame scenes, a bomb grid and a pipe grid through text commands and
 * simulated time, then checks the result by hierarchy path. Each test loads a scene and sends
 * commands such as click, drag, down, hover, up, key, move, seed and wait. It advances the engine
 * by seconds or frames and reads component state, sorting layers, active flags and the queued
 * movie config. Paths must match the live hierarchy at the moment of the call, including the
 * "(Clone)" suffix on spawned level objects.
 */
using SelbeRio.Interface;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

public class ChapterTwoSecondHalfTests : FreshWorld {

    /// <summary>
    /// A new command interpreter is built for each line, with output sent to TextWriter.Null so
    /// command echo never reaches the test output; no interpreter instance carries over between
    /// lines.
    /// </summary>
    private static void Run(string line) {
        new Commands(System.IO.TextWriter.Null).Run(line);
    }

    private static GameObject At(string path) {
        return EngineHost.FindPath(path);
    }

    /// <summary>
    /// Reads the sorting layer of the SpriteRenderer at the path, which shows whether a held
    /// element is drawn above the rest or back in its normal layer.
    /// </summary>
    private static string Layer(string path) {
        return At(path).GetComponent<SpriteRenderer>().sortingLayerName;
    }

    /// <summary>
    /// Winning level one moves the manager's level index from 0 to 1; level two is only won after
    /// its bucket is dragged to (-2, -3). The 2.5 second runs give the physics time to land the
    /// ball.
    /// </summary>
    [Fact]
    public void MachineBallFallsIntoTheBucketThenTheLastLevelWins() {
        Load("cap2game5");
        Run("click level1(Clone)/ball");
        EngineHost.Run(2.5f);
        Assert.Equal(1, Object.FindObjectOfType<TheIncredibleMachineLevelManager>().currentLevelIndex);
        Run("drag level2(Clone)/bucket -2 -3");
        Run("click level2(Clone)/ball");
        EngineHost.Run(2.5f);
        // Consume hands a queued config out once, so this read also clears it.
        Assert.Equal("c0o5g.mp4", MovieConfig.Consume().targetMovie);
    }

    /// <summary>
    /// Holding an element lifts it and its bucketBottom child to foreground4, and dropping it on
    /// mark0 returns both to foreground1 at (-8, 4.4). Space puts a falling ball back at (-2, 3),
    /// unsimulated, without spending one of the five balls. Each missed run spends a ball and hides
    /// the matching mark.
    /// </summary>
    [Fact]
    public void MachineMissCostsABallFiveMissesAHeartSpaceResetsAndHeldElementsRise() {
        Load("cap2game5");
        Run("down level1(Clone)/bucket");
        Assert.Equal("foreground4", Layer("level1(Clone)/bucket"));
        Assert.Equal("foreground4", Layer("level1(Clone)/bucket/bucketBottom"));
        Run("hover level1(Clone)/mark0");
        Run("up");
        Assert.Equal("foreground1", Layer("level1(Clone)/bucket"));
        Assert.Equal("foreground1", Layer("level1(Clone)/bucket/bucketBottom"));
        // Compared by distance with a 0.01 tolerance, since the snapped position is a float.
        Assert.True(Vector3.Distance(new Vector3(-8, 4.4f, 0), At("level1(Clone)/bucket").transform.position) < 0.01f);

        TheIncredibleMachine level = Object.FindObjectOfType<TheIncredibleMachine>();
        Run("click level1(Clone)/ball");
        EngineHost.Run(0.5f);
        // After half a second the ball is below y 2, so the Space that follows resets a moving
        // ball rather than one at rest.
        Assert.True(level.ballRigidBody2D.transform.position.y < 2);
        Run("key Space");
        Assert.Equal(new Vector3(-2, 3, 0), level.ballRigidBody2D.transform.position);
        Assert.False(level.ballRigidBody2D.simulated);
        Assert.Equal(5, level.remainingLifeBalls);

        Run("click level1(Clone)/ball");
        EngineHost.Run(2.5f);
        Assert.Equal(4, level.remainingLifeBalls);
        Assert.False(At("level1(Clone)/mark4").activeSelf);
        Assert.Equal(new Vector3(-2, 3, 0), level.ballRigidBody2D.transform.position);
        // Four more misses make five in all. The last ball runs out, the count refills to 5, mark4
        // shows again and heart2 is hidden while heart1 stays shown.
        for (int i = 0; i < 4; i++) {
            Run("click level1(Clone)/ball");
            EngineHost.Run(2.5f);
        }
        Assert.Equal(5, level.remainingLifeBalls);
        Assert.True(At("level1(Clone)/mark4").activeSelf);
        Assert.False(At("cap2game5/lives/heart2").GetComponent<SpriteRenderer>().enabled);
        Assert.True(At("cap2game5/lives/heart1").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void MagnetHoldsTheBallsHeightUntilSwitchedOff() {
        Load("cap2game5");
        // The index is set to 1 before replay, so the replayed level is level2(Clone) and the
        // magnet path below exists.
        Object.FindObjectOfType<TheIncredibleMachineLevelManager>().currentLevelIndex = 1;
        Run("click cap2game5/replay");
        Run("click level2(Clone)/magnet/button");
        Assert.True(At("level2(Clone)/magnet/zone").activeSelf);
        Assert.True(At("level2(Clone)/magnet/light0").activeSelf);
        Run("click level2(Clone)/ball");
        // Two seconds let the ball reach the magnet zone, which holds it between y 0.5 and 1 by
        // freezing its Y position.
        EngineHost.Run(2);
        Transform ball = At("level2(Clone)/ball").transform;
        Assert.InRange(ball.position.y, 0.5f, 1f);
        Assert.Equal(RigidbodyConstraints2D.FreezePositionY, ball.GetComponent<Rigidbody2D>().constraints);

        // Switching off hides the zone and both lights and clears the constraint, so half a second
        // later the ball has fallen below 0.
        Run("click level2(Clone)/magnet/button");
        Assert.False(At("level2(Clone)/magnet/zone").activeSelf);
        Assert.False(At("level2(Clone)/magnet/light0").activeSelf);
        Assert.False(At("level2(Clone)/magnet/light1").activeSelf);
        Assert.Equal(RigidbodyConstraints2D.None, ball.GetComponent<Rigidbody2D>().constraints);
        EngineHost.Run(0.5f);
        Assert.True(ball.position.y < 0);
    }

    /// <summary>
    /// The loop sends the robot to (i * 3 - 3, 2 - i), that is (-3, 2), (0, 1) and (3, 0) for i =
    /// 0, 1, 2. With seed 1 each stop picks up an item whose carried sprite index equals i, and
    /// that index matches the bins array order.
    /// </summary>
    [Fact]
    public void WallEPicksUpTrashAndEmptiesItIntoTheMatchingBins() {
        Run("seed 1");
        Load("cap2game6");
        string[] bins = { "paper", "plastic", "glass" };
        for (int i = 0; i < 3; i++) {
            Run("move level1(Clone)/robot " + (i * 3 - 3) + " " + (2 - i));
            Run("wait 0.1");
            Assert.True(At("level1(Clone)/robot/carrying").activeSelf);
            Assert.Equal((uint)i, At("level1(Clone)/robot/carrying").GetComponent<SimpleSpriteSequence>().CurrentSpriteIndex);
            Run("click level1(Clone)/bin_" + bins[i]);
            Run("wait 1.5");
            // The empty-hands check is skipped for i == 2, the last delivery, after which the next
            // assertion finds the VideoPlayer scene active.
            Assert.True(i == 2 || !At("level1(Clone)/robot/carrying").activeSelf);
        }
        // the won game's outro plays
        Assert.Equal("VideoPlayer", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// A click on glass with empty hands costs nothing. Two clicks on the wrong bin while carrying
    /// cost only one heart. With the glass lid sprite at index 0 a click costs nothing, and at
    /// index 1 the same click takes the last heart and queues the movie checked at the end.
    /// </summary>
    [Fact]
    public void WallEWrongBinCostsALifeOnceAndOnlyWhileCarryingThroughAnOpenLid() {
        Run("seed 1");
        Load("cap2game6");
        SpriteRenderer[] hearts = Object.FindObjectOfType<SelbeRio.GameUtil.LifeHUD>().hearts;
        Run("click level1(Clone)/bin_glass");
        Assert.True(hearts[2].enabled);

        Run("move level1(Clone)/robot -3 2");
        Run("wait 0.1");
        Run("move level1(Clone)/robot 0 1");
        Run("wait 0.1");
        // The robot already carries the item from (-3, 2), so passing (0, 1) leaves trash1 in
        // place and the carried sprite at 0; it holds one item at a time.
        Assert.True(At("level1(Clone)/trash1").activeInHierarchy);
        Assert.Equal(0u, At("level1(Clone)/robot/carrying").GetComponent<SimpleSpriteSequence>().CurrentSpriteIndex);

        Run("click level1(Clone)/bin_plastic");
        Run("click level1(Clone)/bin_plastic");
        Assert.False(hearts[2].enabled);
        Assert.True(hearts[1].enabled);
        // Paper is the right bin for sprite 0, so this delivery costs no heart and empties the
        // robot before it moves on.
        Run("click level1(Clone)/bin_paper");
        Run("wait 1.5");

        Run("move level1(Clone)/robot -7 -3");
        Run("wait 0.1");
        Run("move level1(Clone)/robot 0 1");
        Run("wait 0.1");
        Run("click level1(Clone)/bin_paper");
        Run("click level1(Clone)/bin_paper");
        Assert.False(hearts[1].enabled);
        SimpleSpriteSequence lid = At("level1(Clone)/lid_glass").GetComponent<SimpleSpriteSequence>();
        lid.setCurrentSpriteIndex(0);
        Run("click level1(Clone)/bin_glass");
        Assert.True(hearts[0].enabled);
        lid.setCurrentSpriteIndex(1);
        Run("click level1(Clone)/bin_glass");
        Assert.False(hearts[0].enabled);
        Assert.Equal("c0o6b.mp4", MovieConfig.Consume().targetMovie);
    }

    /// <summary>
    /// The first index is the row, so Pad(2, 5) is row2/pad5.
    /// </summary>
    private static BomberPad Pad(int x, int y) {
        return At("Bomber/grid/row" + x + "/pad" + y).GetComponent<BomberPad>();
    }

    /// <summary>
    /// The bomb on row 2 pad 3 goes off at about 3 seconds. Fire reaches pads 1, 2, 4 and 5 of its
    /// row and row 4 pad 3, but not pads 0 and 6 of the row, nor row 1 or row 0 of its column. The
    /// flameUp emitter is off, and flameLeft starts at speed 4.
    /// </summary>
    [Fact]
    public void BombBurnsItsReachKillsWhoStandsThereOpensGreenPadsAndGoes() {
        Load("Bomber");
        EngineHost.Run(3.05f);
        Assert.True(Pad(2, 1).hasFire && Pad(2, 2).hasFire && Pad(2, 4).hasFire && Pad(2, 5).hasFire && Pad(4, 3).hasFire);
        Assert.False(Pad(2, 0).hasFire || Pad(2, 6).hasFire || Pad(1, 3).hasFire || Pad(0, 3).hasFire);
        Assert.False(At("Bomber/grid/row2/pad3/bomb/flameUp").GetComponent<ParticleSystem>().emission.enabled);
        Assert.Equal(4f, At("Bomber/grid/row2/pad3/bomb/flameLeft").GetComponent<ParticleSystem>().main.startSpeed);
        Run("wait 0.1");
        // Characters standing on burning pads are destroyed a tenth of a second later; those at
        // row2/pad0, row0/pad3 and row2/pad6 survive.
        Assert.Null(At("Bomber/grid/row2/pad1/character0"));
        Assert.Null(At("Bomber/grid/row2/pad3/character4"));
        Assert.NotNull(At("Bomber/grid/row2/pad0/character1"));
        Assert.NotNull(At("Bomber/grid/row0/pad3/character2"));
        Assert.NotNull(At("Bomber/grid/row2/pad6/character3"));

        // Once the fire dies, pad (2, 5) has become Open while the gray pad at (1, 3) keeps its
        // type; the bomb object is gone 0.7 seconds after that.
        Run("wait 0.6");
        Assert.Equal(BomberPad.PadType.Open, Pad(2, 5).padType);
        Assert.Equal(BomberPad.PadType.Gray, Pad(1, 3).padType);
        Assert.False(Pad(2, 5).hasFire || Pad(2, 1).hasFire);
        Run("wait 0.7");
        Assert.Null(At("Bomber/grid/row2/pad3/bomb"));
    }

    /// <summary>
    /// Moved to the corner pad (0, 0) with length 3, the bomb burns three pads along row 0 and
    /// three rows down pad 0, with nothing past the edge or on the diagonal.
    /// </summary>
    [Fact]
    public void BombInACornerBurnsOnlyInsideTheGrid() {
        Load("Bomber");
        BomberBomb bomb = Object.FindObjectOfType<BomberBomb>();
        // Both fields are set before the 3.05 second run, so the explosion uses the corner
        // position and length 3 rather than the loaded ones.
        bomb.currentParent = Pad(0, 0);
        bomb.length = 3;
        EngineHost.Run(3.05f);
        Assert.True(Pad(1, 0).hasFire && Pad(3, 0).hasFire && Pad(0, 3).hasFire);
        Assert.False(Pad(4, 0).hasFire || Pad(0, 4).hasFire || Pad(1, 1).hasFire);
        Assert.Null(At("Bomber/grid/row0/pad3/character2"));
        // getToLeft of a left-edge pad returns null.
        Assert.Null(Object.FindObjectOfType<PadGrid>().getToLeft(Pad(0, 0)));
    }

    /// <summary>
    /// Each cell activates the child of its elementType. After the type changes, one frame is
    /// enough for cell0 to swap strait for curve and point activePipe at pipes[1].
    /// </summary>
    [Fact]
    public void PipeElementsShowThePipeOfTheirType() {
        Load("Pipes");
        PipeElement straight = At("Pipes/grid/row0/cell0").GetComponent<PipeElement>();
        Assert.True(At("Pipes/grid/row0/cell0/strait").activeSelf);
        Assert.False(At("Pipes/grid/row0/cell0/curve").activeSelf);
        Assert.True(At("Pipes/grid/row0/cell1/curve").activeSelf);
        Assert.False(At("Pipes/grid/row0/cell1/strait").activeSelf);
        straight.elementType = PipeElement.PipeElementType.CURVE;
        Frames(1);
        Assert.True(At("Pipes/grid/row0/cell0/curve").activeSelf);
        Assert.False(At("Pipes/grid/row0/cell0/strait").activeSelf);
        Assert.Same(straight.pipes[1], straight.activePipe);
    }

    /// <summary>
    /// getExitCollider maps each end of a pipe to its other end, with or without the true flag, and
    /// gives null for an end of another pipe. getColision finds the end a probe overlaps and names
    /// the pipe it belongs to.
    /// </summary>
    [Fact]
    public void PipeLeadsFromOneEndToTheOtherAndFindsTheEndAColliderTouches() {
        Load("Pipes");
        Pipe pipe = At("Pipes/grid/row1/cell1/strait").GetComponent<Pipe>();
        BoxCollider2D end1 = pipe.colliders[0].col1, end2 = pipe.colliders[0].col2;
        Assert.Same(end2, pipe.getExitCollider(end1));
        Assert.Same(end1, pipe.getExitCollider(end2));
        Assert.Same(end1, pipe.getExitCollider(end2, true));
        Assert.Null(pipe.getExitCollider(At("Pipes/grid/row0/cell0/strait/end1").GetComponent<BoxCollider2D>()));

        BoxCollider2D probe = new GameObject("probe").AddComponent<BoxCollider2D>();
        probe.size = new Vector2(0.2f, 0.2f);
        // A 0.2 box at x 0.55 overlaps end2; moved to the origin it touches neither end, so
        // getColision returns null.
        probe.transform.position = new Vector3(0.55f, 0, 0);
        PipePathCollision hit = pipe.getColision(probe);
        Assert.Same(end2, hit.collider);
        Assert.Same(pipe, hit.pipe);
        probe.transform.position = new Vector3(0, 0, 0);
        Assert.Null(pipe.getColision(probe));
    }
}
