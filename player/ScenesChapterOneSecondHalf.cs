/*
 * Registers the builders for cap1game6 to cap1game9 and adds Build.Plain, a sprite sequence with
 * no collider of its own. Each builder sets up the game component in the same order as the first
 * half: lives, sounds, pictures and sequences, then Close and Done. The rebus grid reads its
 * letters from a table. The mahjong levels are laid out by MahjongLevel from rows of {layer,
 * column, partner}, under the inactive prefab root. The photo scene puts its HUD on the camera and
 * spreads the animals' hiding places past the view.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Interface;
using SelbeRio.Visual;
using UnityEngine;

public static partial class Scenes {

    private static readonly bool caveScene = Add("cap1game6", CaveScene);
    private static readonly bool rebusScene = Add("cap1game7", RebusScene);
    private static readonly bool mahjongScene = Add("cap1game8", MahjongScene);
    private static readonly bool photoScene = Add("cap1game9", PhotoScene);

    /// <summary>The HUD (open) with the asked picture, two exits, the clock, Ali and the HUD button.</summary>
    public static void CaveScene() {
        Build.Camera();
        GameObject root = Build.Root("FindTheCaveExit");
        FindTheCaveExit game = root.AddComponent<FindTheCaveExit>();
        // Nine names, pic_0 to pic_8, shared by the question and both exits.
        string[] pictures = Build.Names("pic_", 9);
        game.lifeHud = Build.Lives(root, 5);
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");
        game.hud = Build.Child(root, "hud").transform;
        // The question is Plain, so it has no collider. The two exits are clickable sequences.
        game.question = Build.Plain(game.hud.gameObject, "question", 0, 0, pictures);
        game.answers = new[] { Build.Sequence(root, "exit0", -5, 0, pictures), Build.Sequence(root, "exit1", 5, 0, pictures) };
        // Move targets sit 1 above each exit, at x -5 and 5.
        game.aliMovePositions = new[] { Build.Child(root, "path0", -5, 1).transform, Build.Child(root, "path1", 5, 1).transform };
        game.hudButton = Build.Picture(root, "hudButton", 6.5f, 4.3f, true);
        game.clockArrow = Build.Picture(root, "clock", 0, 4.3f).transform;
        game.ali = Build.Picture(root, "ali", 0, -4.5f).transform;
        game.aliArriveYCoord = -2.5f;
        game.aliMoveScale = new Vector3(0.5f, 0.5f, 1);
        Build.Close(root);
        Build.Done();
    }

    // The grid's letters, row by row; "TA" and "AA" stand for the letters that the game reads
    // as T and A. Words: CARTE (row 0), BARCA (row 5), TIGLA (column 3, sharing the T of
    // CARTE), LAMPA (column 5).
    private static readonly string[][] rebusLetters = {
        new[] { "C", "A", "R", "TA", "E", "O" },
        new[] { "U", "S", "N", "I", "D", "L" },
        new[] { "M", "E", "V", "G", "O", "A" },
        new[] { "O", "P", "D", "L", "S", "M" },
        new[] { "Z", "I", "F", "A", "N", "P" },
        new[] { "B", "A", "R", "C", "AA", "A" },
    };
    /// <summary>
    /// The word order is also the sprite order of each book image.
    /// </summary>
    private static readonly string[] rebusWords = { "CARTE", "BARCA", "TIGLA", "LAMPA" };

    /// <summary>A 6 x 6 letter grid and four book images, each able to show any of the four words' pictures.</summary>
    public static void RebusScene() {
        Build.Camera();
        GameObject root = Build.Root("RebusLitere");
        RebusLitere game = root.AddComponent<RebusLitere>();
        game.lifeHud = Build.Lives(root, 5);
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");
        game.goodEffectPrefab = Build.Effect(Build.Prefabs());
        game.letterBackgroundColor = new Color(0.5f, 0.5f, 0.5f, 1);
        game.letterColor = new Color(1, 0.8f, 0, 1);

        GameObject gridObject = Build.Child(root, "grid0");
        // The grid starts inactive and stays hidden after Done.
        gridObject.SetActive(false);
        GridRep grid = gridObject.AddComponent<GridRep>();
        grid.gridRows = new MultiDimensionalGameObjectArray[6];
        for (int i = 0; i < 6; i++) {
            GameObject row = Build.Child(gridObject, "row" + i);
            grid.gridRows[i] = new MultiDimensionalGameObjectArray(6);
            for (int j = 0; j < 6; j++) {
                // Cells are 1.1 apart: column j at x -8 + 1.1j and row i at y 3 - 1.1i, so cell
                // [0][0] is at (-8, 3).
                SimpleSpriteSequence cell = Build.Sequence(row, "cell" + j, j * 1.1f - 8, 3 - i * 1.1f, "off", "on");
                // True only for row 0, column 3, the "TA" cell that CARTE and TIGLA share.
                cell.gameObject.AddComponent<LetterController>().dontChangeReadProperty = i == 0 && j == 3;
                foreach (GameObject layer in cell.sprites) {
                    // The off and on layers each get the same letter, so the letter shows in
                    // either state.
                    Build.Plain(layer, "letter", 0, 0, rebusLetters[i][j]);
                }
                grid.gridRows[i][j] = cell.gameObject;
            }
        }
        game.grids = new[] { grid };

        game.bookImages = new SimpleSpriteSequence[4];
        game.bookImageParts = new MultiDimensionalSpriteArray[4];
        for (int b = 0; b < 4; b++) {
            // Books form a 2 x 2 block: b % 2 * 4 gives x 1.5 or 5.5, and integer b / 2 * 4 gives
            // y 2 or -2.
            GameObject book = Build.Child(root, "book" + b, 1.5f + b % 2 * 4, 2 - b / 2 * 4);
            Build.Picture(book, "light");
            game.bookImages[b] = Build.Sequence(book, "image", 0, 0, rebusWords);
            game.bookImageParts[b] = new MultiDimensionalSpriteArray(4);
            for (int w = 0; w < 4; w++) {
                // Each word's picture gets a one-sprite "parts" sequence, for example CARTE_0.
                game.bookImageParts[b][w] = Build.Plain(game.bookImages[b].sprites[w], "parts", 0, 0, rebusWords[w] + "_0");
            }
        }
        Build.Close(root);
        Build.Done();
    }

    /// <summary>The level manager and two levels of two layers, a close button that hovers (InterfaceButton).</summary>
    public static void MahjongScene() {
        Build.Camera();
        GameObject root = Build.Root("TileMahjong");
        TileMahjongLevelManager game = root.AddComponent<TileMahjongLevelManager>();
        game.lifeHUD = Build.Lives(root, 5);
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.clickFX = Build.Sound("click");
        GameObject prefabs = Build.Prefabs();
        // One effect prefab is shared by both levels.
        ParticleSystemCleaner effect = Build.Effect(prefabs);
        // Tiles as {layer, column, partner}: a pair over a closed pair, and an open pair; then a
        // layer 1 tile paired with an open layer 0 tile, over a tile paired with the other open one.
        game.levels = new[] {
            MahjongLevel(prefabs, "level1", effect, new[,] { { 1, 0, 1 }, { 1, 1, -1 }, { 0, 0, 3 }, { 0, 1, -1 }, { 0, 2, 5 }, { 0, 3, -1 } }),
            MahjongLevel(prefabs, "level2", effect, new[,] { { 1, 0, 3 }, { 0, 0, 2 }, { 0, 1, -1 }, { 0, 2, -1 } }),
        };
        // The close button also gets an InterfaceButton.
        Build.Close(root).AddComponent<InterfaceButton>();
        Build.Done();
    }

    /// <summary>
    /// Builds one level from tile rows of {layer, column, partner index, or -1 for none}. It first
    /// makes two one-row layers of four cells, then places the tiles, then links pairs and decides
    /// which tiles are clickable.
    /// </summary>
    private static TileMahjong MahjongLevel(GameObject prefabs, string name, ParticleSystemCleaner effect, int[,] tiles) {
        GameObject level = Build.Child(prefabs, name);
        TileMahjong mahjong = level.AddComponent<TileMahjong>();
        mahjong.goodEffectPrefab = effect;
        GridRep[] grids = new GridRep[2];
        for (int l = 0; l < 2; l++) {
            grids[l] = Build.Child(level, "layer" + l).AddComponent<GridRep>();
            grids[l].gridRows = new[] { new MultiDimensionalGameObjectArray(4) };
            GameObject row = Build.Child(grids[l].gameObject, "r0");
            for (int y = 0; y < 4; y++) {
                // Columns sit at x -4.5, -1.5, 1.5 and 4.5. Layer 1 is shifted 0.2 right and up.
                grids[l].gridRows[0][y] = Build.Child(row, "c" + y, y * 3 - 4.5f + l * 0.2f, l * 0.2f);
                // Layer 1 gets z -1, which puts it nearer the camera at z -10.
                grids[l].gridRows[0][y].transform.position += new Vector3(0, 0, -l);
            }
        }
        int count = tiles.GetLength(0);
        TileController[] made = new TileController[count];
        for (int i = 0; i < count; i++) {
            int layer = tiles[i, 0];
            // Each tile is made as a child of its layer's cell at that column.
            GameObject tile = Build.Child(grids[layer][0][tiles[i, 1]], "tile");
            tile.AddComponent<BoxCollider2D>();
            made[i] = tile.AddComponent<TileController>();
            made[i].layer = layer;
            made[i].y = tiles[i, 1];
            tile.AddComponent<TilePair>();
            SimpleSpriteSequence faces = tile.AddComponent<SimpleSpriteSequence>();
            faces.sprites = new[] {
                Build.Plain(tile, "pictures", 0, 0, "cat", "kitten", "dog", "puppy", "hen", "chick").gameObject,
                Build.Plain(tile, "words", 0, 0, "MAMA", "mama", "TATA", "tata", "CASA", "casa").gameObject,
            };
            // Shows the pictures face first.
            faces.setCurrentSpriteIndex(0);
            Build.Picture(tile, "highlight").SetActive(false);
            Build.Plain(tile, "colour", 0, 0, "bg0", "bg1", "bg2");
            Build.Plain(tile, "decoration", 0, 0, "deco0", "deco1");
            Build.Plain(tile, "decorationShade", 0, 0, "deco0", "deco1");
        }
        for (int i = 0; i < count; i++) {
            if (tiles[i, 2] >= 0) {
                // Only the tile that names a partner gets tilePair set. In level1, tile 0 points
                // to tile 1, while tile 1's own field stays unset.
                made[i].GetComponent<TilePair>().tilePair = made[tiles[i, 2]];
            }
            // This relies on the first loop having placed every tile: a layer 0 tile is clickable
            // only when no layer 1 tile sits in its column. In level1, columns 0 and 1 are covered
            // and 2 and 3 are open.
            made[i].clickable = made[i].layer == 1 || grids[1][0][made[i].y].transform.childCount == 0;
        }
        mahjong.gridLayer0 = grids[0];
        mahjong.gridLayer1 = grids[1];
        // FindAll keeps the table order within each layer.
        TileController[] layer0 = System.Array.FindAll(made, t => t.layer == 0);
        TileController[] layer1 = System.Array.FindAll(made, t => t.layer == 1);
        mahjong.tileLayer0Controllers = layer0;
        mahjong.tiles0 = System.Array.ConvertAll(layer0, t => t.gameObject);
        mahjong.tileLayer0Sequences = System.Array.ConvertAll(layer0, t => t.GetComponent<SimpleSpriteSequence>());
        mahjong.tileLayer1Controllers = layer1;
        mahjong.tiles1 = System.Array.ConvertAll(layer1, t => t.gameObject);
        mahjong.tileLayer1Sequences = System.Array.ConvertAll(layer1, t => t.GetComponent<SimpleSpriteSequence>());
        return mahjong;
    }

    private static readonly string[] photoAnimals = { "fox", "bear", "owl", "deer" };

    /// <summary>
    /// A landscape wider than the view (x -8 to 28) with three hiding places; four animals, each
    /// able to hide in any of them. The buttons, hearts and photo frame ride on the camera.
    /// </summary>
    public static void PhotoScene() {
        Camera camera = Build.Camera();
        GameObject view = camera.gameObject;
        // Renamed so that paths under it start with "camera/".
        view.name = "camera";
        GameObject root = Build.Root("PhotoBombAnimals");
        PhotoBombAnimals game = root.AddComponent<PhotoBombAnimals>();
        game.mainCamera = camera;
        game.lifeHud = Build.Lives(view, 5);
        game.goodFX = Build.Sound("good");
        game.badFX = Build.Sound("bad");
        game.photoFX = Build.Sound("photo");
        // One clip per animal, named after it.
        game.speechFX = System.Array.ConvertAll(photoAnimals, Build.Sound);
        game.photoButton = Build.Picture(view, "photo", 7.5f, -4.3f, true);
        game.relistenButton = Build.Picture(view, "relisten", 5.5f, -4.3f, true);
        GameObject blitz = Build.Child(view, "blitz");
        game.photoBlitz = blitz.transform;
        game.photoBlitzScaleUp = Build.Picture(blitz, "up", 0, 5.5f).transform;
        game.photoBlitzScaleDown = Build.Picture(blitz, "down", 0, -5.5f).transform;
        game.photoBlitzScaleLeft = Build.Picture(blitz, "left", -9.5f, 0).transform;
        game.photoBlitzScaleRight = Build.Picture(blitz, "right", 9.5f, 0).transform;
        game.photoBlitzScaleUpYCoordToMove = 2.5f;
        game.photoBlitzScaleDownYCoordToMove = -2.5f;
        game.photoBlitzScaleLeftXCoordToMove = -4.5f;
        game.photoBlitzScaleRightXCoordToMove = 4.5f;
        foreach (Transform t in view.transform) {
            // Every child placed so far is pushed 9 forward, to world z -1, in front of the scene.
            // The close button is made later, so its z of 9 is set by hand.
            t.localPosition += new Vector3(0, 0, 9);
        }
        game.nrOfAnimalsToShow = 3;

        // Hiding places lie along the landscape at x -4, 9 and 22.
        float[] places = { -4, 9, 22 };
        game.animals = new SimpleSpriteSequence[photoAnimals.Length];
        for (int a = 0; a < photoAnimals.Length; a++) {
            // For example, fox shows fox_0, fox_1 and fox_2, one sprite per hiding place.
            game.animals[a] = Build.Plain(root, photoAnimals[a], 0, 0, Build.Names(photoAnimals[a] + "_", places.Length));
            for (int p = 0; p < places.Length; p++) {
                GameObject animal = game.animals[a].sprites[p];
                animal.transform.position = new Vector3(places[p], -2.5f, 0);
                // A collider is added here because the Plain sequence and its pictures have none.
                animal.AddComponent<BoxCollider2D>();
                PhotoBombAnimalController controller = animal.AddComponent<PhotoBombAnimalController>();
                // The place index p is passed to the controller as spawnPosition.
                controller.spawnPosition = p;
                controller.movePosition = Build.Child(animal, "peek", 0, 2).transform;
                controller.exclamationMarkTransform = Build.Picture(animal, "mark", 0, 3).transform;
                controller.exclamationMarkTransform.gameObject.SetActive(false);
            }
        }
        Build.Close(view).transform.localPosition = new Vector3(8.3f, 4.5f, 9);
        Build.Done();
    }
}

public static partial class Build {

    /// <summary>A sprite sequence that is not clicked itself.</summary>
    public static SimpleSpriteSequence Plain(GameObject parent, string name, float x, float y, params string[] sprites) {
        SimpleSpriteSequence sequence = Sequence(parent, name, x, y, sprites);
        // DestroyImmediate removes the collider at once, so it is already gone when Done activates
        // the roots.
        Object.DestroyImmediate(sequence.GetComponent<BoxCollider2D>());
        return sequence;
    }
}
