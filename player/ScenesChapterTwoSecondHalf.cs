/*
 * Builds four more scenes: a ball-and-bucket machine, a trash-sorting robot, a bomb on a pad grid
 * and a pipe grid. It also adds two Build helpers, for particle bursts and pipe pieces. The
 * level-based scenes put a manager on the root and build each level as a template under
 * Build.Prefabs(); a helper fills the level component's fields. The grid scenes fill arrays of
 * rows indexed as [row][column]. Every builder ends with Build.Done().
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;

public static partial class Scenes {

    private static readonly bool machineScene = Add("cap2game5", MachineScene);
    private static readonly bool wallEScene = Add("cap2game6", WallEScene);
    private static readonly bool bomberScene = Add("Bomber", BomberScene);
    private static readonly bool pipesScene = Add("Pipes", PipesScene);

    /// <summary>Two levels: the bucket under the ball, then beside it with a magnet on the way down.</summary>
    public static void MachineScene() {
        // Only this scene's camera gets an EDUCam component.
        Build.Camera().gameObject.AddComponent<EDUCam>();
        GameObject root = Build.Root("cap2game5");
        TheIncredibleMachineLevelManager manager = root.AddComponent<TheIncredibleMachineLevelManager>();
        manager.lifeHud = Build.Lives(root, 3);
        Build.Close(root);
        manager.clickFX = Build.Sound("click");
        manager.goodFX = Build.Sound("good");
        manager.badFX = Build.Sound("bad");
        manager.replayButton = Build.Picture(root, "replay", 8.2f, 3.2f, true);
        GameObject prefabs = Build.Prefabs();
        // In level 1 the bucket sits at x = -2, directly under the ball at x = -2, with no magnet.
        // In level 2 the bucket sits at x = 4 and a magnet is added.
        manager.levels = new[] { MachineLevel(prefabs, "level1", -2, false), MachineLevel(prefabs, "level2", 4, true) };
        Build.Done();
    }

    private static TheIncredibleMachine MachineLevel(GameObject prefabs, string name, float bucketX, bool magnet) {
        GameObject level = Build.Child(prefabs, name);
        TheIncredibleMachine machine = level.AddComponent<TheIncredibleMachine>();
        // The separate clickArea at the ball's start point has its own box collider, apart from
        // the ball's circle collider.
        GameObject ball = Build.Picture(level, "ball", -2, 3);
        ball.AddComponent<CircleCollider2D>();
        machine.ballRigidBody2D = ball.AddComponent<Rigidbody2D>();
        machine.ballClickableEmptyObject = Build.Child(level, "clickArea", -2, 3);
        machine.ballClickableEmptyObject.AddComponent<BoxCollider2D>();

        HandController hand = Build.Picture(level, "hand", -4, 3, true).AddComponent<HandController>();
        hand.mainScript = machine;
        // One Rigidbody2D is shared by the hand and the machine. A gravity scale of 0 keeps it out
        // of gravity, and its mass is very small.
        hand.thisRigidbody2D = machine.handRigidbody2D = hand.gameObject.AddComponent<Rigidbody2D>();
        hand.thisRigidbody2D.gravityScale = 0;
        hand.thisRigidbody2D.mass = 0.05f;
        machine.handController = hand;

        GameObject bucket = Build.Picture(level, "bucket", bucketX, -3, true);
        bucket.AddComponent<ElementController>().mainScript = machine;
        // The bottom trigger strip, 0.8 by 0.2, sits 0.4 below the bucket's centre.
        machine.bucketBottom = Build.Picture(bucket, "bucketBottom", 0, -0.4f);
        machine.bucketBottom.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.2f);
        machine.bucketBottom.GetComponent<Collider2D>().isTrigger = true;
        // The chained assignment puts both the bucket and its bottom on the "foreground1" sorting
        // layer.
        bucket.GetComponent<SpriteRenderer>().sortingLayerName = machine.bucketBottom.GetComponent<SpriteRenderer>().sortingLayerName = "foreground1";
        // The bottom wall is an 18-wide collider at y = -4.8.
        machine.bottomWall = Build.Child(level, "bottomWall", 0, -4.8f);
        machine.bottomWall.AddComponent<BoxCollider2D>().size = new Vector2(18, 0.4f);

        machine.remainingBalls = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            // Marks sit at x = -8 + 0.6i (-8, -7.4, -6.8, -6.2, -5.6) along y = 4.4.
            machine.remainingBalls[i] = Build.Picture(level, "mark" + i, -8 + i * 0.6f, 4.4f);
        }
        if (magnet) {
            // The magnet sits at (-3.5, 0). Its trigger zone, 1.5 to the right, starts hidden, as
            // do both lights. The button has "off" and "on" sprites.
            MagnetController controller = Build.Picture(level, "magnet", -3.5f, 0).AddComponent<MagnetController>();
            controller.effectZone = Build.Child(controller.gameObject, "zone", 1.5f, 0);
            controller.effectZone.AddComponent<BoxCollider2D>().isTrigger = true;
            controller.effectZone.SetActive(false);
            controller.button = Build.Sequence(controller.gameObject, "button", 0, -1.2f, "off", "on");
            controller.lights = new[] { Build.Picture(controller.gameObject, "light0", -0.4f, 0.7f), Build.Picture(controller.gameObject, "light1", 0.4f, 0.7f) };
            controller.lights[0].SetActive(false);
            controller.lights[1].SetActive(false);
        }
        return machine;
    }

    /// <summary>Two levels of three trash objects and three bins (paper, plastic, glass), the robot moved by hand.</summary>
    public static void WallEScene() {
        Build.Camera();
        GameObject root = Build.Root("cap2game6");
        WallELevelManager manager = root.AddComponent<WallELevelManager>();
        manager.lifeHUD = Build.Lives(root, 3);
        Build.Close(root);
        manager.pickUpFX = Build.Sound("pickUp");
        manager.goodFX = Build.Sound("good");
        manager.badFX = Build.Sound("bad");
        manager.bombFX = Build.Sound("bomb");
        GameObject prefabs = Build.Prefabs();
        // One goodEffect template is shared by both levels.
        ParticleSystemCleaner effect = Build.OneShot(prefabs, "goodEffect");
        manager.levels = new[] {
            WallELevel(prefabs, "level1", effect, new[] { "paper", "plastic", "glass" }, -3, 2),
            WallELevel(prefabs, "level2", effect, new[] { "glass", "paper", "plastic" }, 5, -1)
        };
        Build.Done();
    }

    private static WallE WallELevel(GameObject prefabs, string name, ParticleSystemCleaner effect, string[] bins, float trashX, float trashStep) {
        // This order is the sprite order of both the carrying sequence and every trash sequence.
        string[] kinds = { "paper", "plastic", "glass" };
        GameObject level = Build.Child(prefabs, name);
        WallE wallE = level.AddComponent<WallE>();
        wallE.goodEffectPrefab = effect;
        GameObject robot = Build.Picture(level, "robot", -7, -3.5f, true);
        robot.AddComponent<Rigidbody2D>().isKinematic = true;
        // The carried-trash display is a child of the robot, so it moves with it, and it starts
        // hidden.
        wallE.wallECarryingTrash = Build.Sequence(robot, "carrying", 0, 1, kinds);
        wallE.wallECarryingTrash.gameObject.SetActive(false);

        wallE.trashObjects = new SimpleSpriteSequence[3];
        wallE.trashCans = new GameObject[3];
        wallE.trashCanCovers = new SimpleSpriteSequence[3];
        for (int i = 0; i < 3; i++) {
            // Trash x is trashX + 1.5 * trashStep * i, and y is 2 - i. Level 1 gives x = -3, 0, 3
            // and level 2 gives x = 5, 3.5, 2, both at y = 2, 1, 0.
            wallE.trashObjects[i] = Build.Sequence(level, "trash" + i, trashX + i * trashStep * 1.5f, 2 - i, kinds);
            // This relies on the trash sequence already having a Collider2D, since GetComponent
            // returns null otherwise.
            wallE.trashObjects[i].GetComponent<Collider2D>().isTrigger = true;
            // Bins sit at x = -2, 1, 4, with lids 1.2 higher. Index 1 is "open", so every lid
            // starts open.
            wallE.trashCans[i] = Build.Picture(level, "bin_" + bins[i], -2 + i * 3, -3.5f, true);
            wallE.trashCanCovers[i] = Build.Sequence(level, "lid_" + bins[i], -2 + i * 3, -2.3f, "closed", "open");
            wallE.trashCanCovers[i].setCurrentSpriteIndex(1);
        }
        return wallE;
    }

    /// <summary>A 5 x 7 pad grid (o open, g green, x gray), a bomb of reach 2 on pad (2,3), four characters.</summary>
    public static void BomberScene() {
        Build.Camera();
        GameObject root = Build.Root("Bomber");
        // Five rows by seven columns. The 'x' is at row 1, column 3 (gray) and the 'g' at row 2,
        // column 5 (green).
        string[] layout = { "ooooooo", "oooxooo", "ooooogo", "ooooooo", "ooooooo" };
        PadGrid grid = Build.Child(root, "grid").AddComponent<PadGrid>();
        grid.gridRows = new MultiDimensionalGameObjectArray[5];
        for (int x = 0; x < 5; x++) {
            GameObject row = Build.Child(grid.gameObject, "row" + x);
            grid.gridRows[x] = new MultiDimensionalGameObjectArray(7);
            for (int y = 0; y < 7; y++) {
                // A pad's position is ((y - 3) * 1.2, (2 - x) * 1.2), so row 2, column 3 is at the
                // origin. For example, pad (0, 0) is at (-3.6, 2.4).
                BomberPad pad = Build.Picture(row, "pad" + y, (y - 3) * 1.2f, (2 - x) * 1.2f).AddComponent<BomberPad>();
                pad.padType = layout[x][y] == 'x' ? BomberPad.PadType.Gray : layout[x][y] == 'g' ? BomberPad.PadType.Green : BomberPad.PadType.Open;
                grid.gridRows[x][y] = pad.gameObject;
            }
        }
        // Five [row, column] pairs. One character shares pad (2, 3) with the bomb.
        int[,] standing = { { 2, 1 }, { 2, 0 }, { 0, 3 }, { 2, 6 }, { 2, 3 } };
        for (int i = 0; i < 5; i++) {
            Build.Picture(grid.gridRows[standing[i, 0]][standing[i, 1]], "character" + i).AddComponent<BomberCharacter>();
        }

        GameObject bomb = Build.Child(grid.gridRows[2][3], "bomb");
        BomberBomb bomber = bomb.AddComponent<BomberBomb>();
        bomber.grid = grid;
        // The bomb is a child of pad (2, 3), and currentParent refers to that same pad's
        // BomberPad.
        bomber.currentParent = grid.gridRows[2][3].GetComponent<BomberPad>();
        bomber.length = 2;
        bomber.bombSprite = Build.Picture(bomb, "bombSprite");
        bomber.explosionEmitter = Build.Burst(bomb, "explosion");
        bomber.flameUp = Build.Burst(bomb, "flameUp");
        bomber.flameDown = Build.Burst(bomb, "flameDown");
        bomber.flameLeft = Build.Burst(bomb, "flameLeft");
        bomber.flameRight = Build.Burst(bomb, "flameRight");
        // Passing true also finds systems on inactive children, so every burst under the bomb is
        // hidden here.
        foreach (ParticleSystem flame in bomb.GetComponentsInChildren<ParticleSystem>(true)) {
            flame.gameObject.SetActive(false);
        }
        Build.Done();
    }

    /// <summary>A 3 x 3 grid of pipe elements, straight and curved in turn; each pipe has its two ends.</summary>
    public static void PipesScene() {
        Build.Camera();
        GameObject root = Build.Root("Pipes");
        PipeElementGrid grid = Build.Child(root, "grid").AddComponent<PipeElementGrid>();
        grid.gridRows = new PipeElementArray[3];
        for (int x = 0; x < 3; x++) {
            GameObject row = Build.Child(grid.gameObject, "row" + x);
            grid.gridRows[x] = new PipeElementArray(3);
            for (int y = 0; y < 3; y++) {
                // A cell sits at (y - 1, 1 - x), so row 0 is at the top with spacing 1.
                PipeElement element = Build.Child(row, "cell" + y, y - 1, 1 - x).AddComponent<PipeElement>();
                // (x + y) % 2 gives a checkerboard: corners and centre are straight, edges are
                // curved. Every cell still gets both pipe pieces.
                element.elementType = (x + y) % 2 == 0 ? PipeElement.PipeElementType.STRAIT : PipeElement.PipeElementType.CURVE;
                element.pipes = new[] { Build.PipePiece(element, "strait", 0.5f, 0), Build.PipePiece(element, "curve", 0, 0.5f) };
                grid.gridRows[x][y] = element;
            }
        }
        Build.Done();
    }
}

public static partial class Build {

    /// <summary>A one-shot particle system that lasts that long.</summary>
    public static ParticleSystem Burst(GameObject parent, string name, float seconds = 0.3f) {
        // Looping is off and start lifetime equals duration, so the burst plays once and its
        // particles end with it. MainModule is a struct, but its setters write through to the
        // system.
        ParticleSystem system = Child(parent, name).AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = system.main;
        main.loop = false;
        main.duration = seconds;
        main.startLifetime = seconds;
        return system;
    }

    /// <summary>A pipe whose one pair of ends lies at (-0.5, 0) and at the point given.</summary>
    public static Pipe PipePiece(PipeElement element, string name, float endX, float endY) {
        // The end1 collider is always at (-0.5, 0). The straight piece puts end2 at (0.5, 0), on
        // the opposite side; the curve puts it at (0, 0.5), on top. Each pipe gets exactly one
        // pair of 0.2 square colliders.
        Pipe pipe = Picture(element.gameObject, name).AddComponent<Pipe>();
        pipe.parentElement = element;
        Pipe.ColliderPair pair = new Pipe.ColliderPair();
        pair.col1 = Child(pipe.gameObject, "end1", -0.5f, 0).AddComponent<BoxCollider2D>();
        pair.col2 = Child(pipe.gameObject, "end2", endX, endY).AddComponent<BoxCollider2D>();
        pair.col1.size = pair.col2.size = new Vector2(0.2f, 0.2f);
        pipe.colliders = new[] { pair };
        return pipe;
    }
}
