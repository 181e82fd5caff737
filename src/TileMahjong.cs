/*
 * Runs one level of a two-layer tile-matching game. Start moves every tile under its grid cell.
 * For each tile pair it sets a shared symbol group, background and decoration, plus two
 * consecutive picture indices. Then putQ counts the tiles and opens input. Clicks arrive through
 * per-tile MouseEventSystem handlers and go to DoClickStuff, which selects, deselects or tests a
 * pair against the selected tile. A good match hides both tiles, frees the layer-0 tile under a
 * removed layer-1 tile, and raises TileMahjongLevelDone once the count reaches zero; each outcome
 * is reported as a DoSound code.
 */
using System;
using UnityEngine;

using SelbeRio.Events;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using UnityEngine.Events;


public class TileMahjong : MonoBehaviour
{
    // Game Asset
    public ParticleSystemCleaner goodEffectPrefab;
    public GridRep gridLayer0;
    public GridRep gridLayer1;
    /// <summary>
    /// Indexed in step with tileLayer0Sequences and tileLayer0Controllers: entry i in each belongs
    /// to the same tile, which DoClickStuff relies on when it reads a controller by the tile's
    /// array position.
    /// </summary>
    public GameObject[] tiles0;
    public SimpleSpriteSequence[] tileLayer0Sequences;
    public TileController[] tileLayer0Controllers;

    /// <summary>
    /// Same parallel layout as the layer-0 arrays, for the upper layer.
    /// </summary>
    public GameObject[] tiles1;
    public SimpleSpriteSequence[] tileLayer1Sequences;
    public TileController[] tileLayer1Controllers;

    /// <summary>
    /// False until putQ runs at the end of Start, and set false again when the level finishes, so
    /// clicks during setup or after completion are ignored.
    /// </summary>
    public bool canClick = false;

    public event UnityAction TileMahjongLevelDone;

    // Sound: 0 = wrong, 1 = good, 2 = click
    public event UnityAction<int> DoSound;

    /// <summary>
    /// First tile of a pending pair; null when nothing is selected.
    /// </summary>
    private GameObject clickedTile;
    /// <summary>
    /// Highlight child (index 2) of clickedTile, kept so it can be hidden on deselect or mismatch.
    /// </summary>
    private GameObject clickedHighlight;
    /// <summary>
    /// Tiles not yet matched; starts at the total of both layers and drops by two per match.
    /// </summary>
    private int numberOfTiles = 0;
    private Randomizer rndTileSymbol;
    private Randomizer rndTileWord;
    private Randomizer rndTileBg;
    private Randomizer rndTileDecoration;
    /// <summary>
    /// Background sprite index shared by every paired tile in this level, drawn once in Start.
    /// </summary>
    int bgColor;

    void Start()
    {
        // Picture sequences hold pairs side by side, so the group count is half the sprite count;
        // a draw k later maps to indices 2(k-1) and 2(k-1)+1.
        rndTileSymbol = new Randomizer(1, tiles0[0].transform.GetChild(0).gameObject.GetComponent<SimpleSpriteSequence>().sprites.Length / 2);
        rndTileWord = new Randomizer(1, tiles0[0].transform.GetChild(1).gameObject.GetComponent<SimpleSpriteSequence>().sprites.Length / 2);
        rndTileBg = new Randomizer(tiles0[0].transform.GetChild(3).gameObject.GetComponent<SimpleSpriteSequence>().sprites);
        rndTileDecoration = new Randomizer(tiles0[0].transform.GetChild(4).gameObject.GetComponent<SimpleSpriteSequence>().sprites);
        // Redraws until the value is not 0, so background index 0 is never assigned here.
        do
        {
            bgColor = rndTileBg.getRandom();
        } while (bgColor == 0);

        // The loop bound comes from the controllers array, so tiles0 and tileLayer0Sequences must
        // be at least as long.
        for (int i = 0; i < tileLayer0Controllers.Length; i++)
        {
            tiles0[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += Tile0Clicked;

            // This will not clickable if not set
            if (!tileLayer0Controllers[i].clickable)
            {
                // DoClickStuff re-enables this collider when the layer-1 tile at the same x, y is
                // matched.
                tiles0[i].GetComponent<BoxCollider2D>().enabled = false;
            }

            // Reparenting under the cell at (x, y) lets DoClickStuff find the layer-0 tile beneath
            // a removed layer-1 tile through that cell's children.
            tiles0[i].transform.parent = gridLayer0[tileLayer0Controllers[i].x][tileLayer0Controllers[i].y].transform;

            // Every tile needs a TilePair component. Only a tile holding a tilePair reference sets
            // up the pair; a tile without one gets its values here only when another tile names it
            // as partner.
            TilePair pair = tiles0[i].GetComponent<TilePair>();
            if (pair.tilePair != null)
            {
                // Random.Range with int arguments excludes the upper bound, so random is 0 or 1;
                // both tiles get the same symbol, which DoClickStuff compares first.
                int random = UnityEngine.Random.Range(0, 2);
                tileLayer0Sequences[i].setCurrentSpriteIndex(random);
                tileLayer0Controllers[i].symbol = random;
                pair.tilePair.gameObject.GetComponent<SimpleSpriteSequence>().setCurrentSpriteIndex(random);
                pair.tilePair.symbol = random;

                // Both tiles of every pair share the level's single background index.
                int layerColor = bgColor;
                SimpleSpriteSequence layerColor0 = tiles0[i].transform.GetChild(3).gameObject.GetComponent<SimpleSpriteSequence>();
                layerColor0.setCurrentSpriteIndex(layerColor);
                SimpleSpriteSequence layerColor1 = pair.tilePair.transform.GetChild(3).gameObject.GetComponent<SimpleSpriteSequence>();
                layerColor1.setCurrentSpriteIndex(layerColor);

                if (!rndTileDecoration.randomRule.hasNumbersLeft())
                    rndTileDecoration.randomRule.Reset();
                // The same decoration index goes to children 4 and 5 of both tiles, so a pair
                // looks alike apart from its picture.
                int decoration = rndTileDecoration.getRandom();
                SimpleSpriteSequence decoration0 = tiles0[i].transform.GetChild(4).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration0.setCurrentSpriteIndex(decoration);
                SimpleSpriteSequence decoration1 = tiles0[i].transform.GetChild(5).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration1.setCurrentSpriteIndex(decoration);
                SimpleSpriteSequence decoration2 = pair.tilePair.transform.GetChild(4).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration2.setCurrentSpriteIndex(decoration);
                SimpleSpriteSequence decoration3 = pair.tilePair.transform.GetChild(5).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration3.setCurrentSpriteIndex(decoration);

                int number;

                // Symbol 0 draws from the pool sized by child 0's sequence, symbol 1 from child
                // 1's. Example: a draw of 3 gives number 4, so this tile shows index 4 and its
                // partner index 5.
                if (random == 0)
                {
                    if (!rndTileSymbol.randomRule.hasNumbersLeft())
                        rndTileSymbol.randomRule.Reset();
                    number = (rndTileSymbol.getRandom() - 1) * 2;
                }
                else
                {

                    if (!rndTileWord.randomRule.hasNumbersLeft())
                        rndTileWord.randomRule.Reset();
                    number = (rndTileWord.getRandom() - 1) * 2;
                }
                // This tile's picture sequence is reached through the sprite its top sequence now
                // shows, chosen by random above, while the partner's is picked directly as child 0
                // or 1.
                SimpleSpriteSequence tile0 = tileLayer0Sequences[i].CurrentSprite.GetComponent<SimpleSpriteSequence>();
                tile0.setCurrentSpriteIndex(number);

                SimpleSpriteSequence tile1;
                if (random == 0)
                    tile1 = pair.tilePair.gameObject.transform.GetChild(0).GetComponent<SimpleSpriteSequence>();
                else
                    tile1 = pair.tilePair.gameObject.transform.GetChild(1).GetComponent<SimpleSpriteSequence>();
                // The partner always gets the odd neighbour of the even index, exactly what the
                // even/odd test in DoClickStuff accepts.
                tile1.setCurrentSpriteIndex(number + 1);
            }
        }

        // Same setup for the upper layer, except that colliders are not disabled here.
        for (int i = 0; i < tileLayer1Controllers.Length; i++)
        {
            tiles1[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += Tile1Clicked;
            tiles1[i].transform.parent = gridLayer1[tileLayer1Controllers[i].x][tileLayer1Controllers[i].y].transform;

            TilePair pair = tiles1[i].GetComponent<TilePair>();
            if (pair.tilePair != null)
            {
                int random = UnityEngine.Random.Range(0, 2);
                tileLayer1Sequences[i].setCurrentSpriteIndex(random);
                tileLayer1Controllers[i].symbol = random;
                pair.tilePair.gameObject.GetComponent<SimpleSpriteSequence>().setCurrentSpriteIndex(random);
                pair.tilePair.symbol = random;

                int layerColor = bgColor;
                SimpleSpriteSequence layerColor0 = tiles1[i].transform.GetChild(3).gameObject.GetComponent<SimpleSpriteSequence>();
                layerColor0.setCurrentSpriteIndex(layerColor);
                SimpleSpriteSequence layerColor1 = pair.tilePair.transform.GetChild(3).gameObject.GetComponent<SimpleSpriteSequence>();
                layerColor1.setCurrentSpriteIndex(layerColor);

                if (!rndTileDecoration.randomRule.hasNumbersLeft())
                    rndTileDecoration.randomRule.Reset();
                int decoration = rndTileDecoration.getRandom();
                SimpleSpriteSequence decoration0 = tiles1[i].transform.GetChild(4).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration0.setCurrentSpriteIndex(decoration);
                SimpleSpriteSequence decoration1 = tiles1[i].transform.GetChild(5).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration1.setCurrentSpriteIndex(decoration);
                SimpleSpriteSequence decoration2 = pair.tilePair.transform.GetChild(4).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration2.setCurrentSpriteIndex(decoration);
                SimpleSpriteSequence decoration3 = pair.tilePair.transform.GetChild(5).gameObject.GetComponent<SimpleSpriteSequence>();
                decoration3.setCurrentSpriteIndex(decoration);

                int number;
                if (random == 0)
                {
                    if (!rndTileSymbol.randomRule.hasNumbersLeft())
                        rndTileSymbol.randomRule.Reset();
                    number = (rndTileSymbol.getRandom() - 1) * 2;
                }
                else
                {
                    if (!rndTileWord.randomRule.hasNumbersLeft())
                        rndTileWord.randomRule.Reset();
                    number = (rndTileWord.getRandom() - 1) * 2;
                }
                SimpleSpriteSequence tile0 = tileLayer1Sequences[i].CurrentSprite.GetComponent<SimpleSpriteSequence>();
                tile0.setCurrentSpriteIndex(number);

                SimpleSpriteSequence tile1;
                if (random == 0)
                    tile1 = pair.tilePair.gameObject.transform.GetChild(0).GetComponent<SimpleSpriteSequence>();
                else
                    tile1 = pair.tilePair.gameObject.transform.GetChild(1).GetComponent<SimpleSpriteSequence>();
                tile1.setCurrentSpriteIndex(number + 1);

            }
        }

        // Called last, so input opens only after every pair is set up.
        putQ();
    }

    /// <summary>
    /// Selection happens on a click, not on the pointer passing over a tile.
    /// </summary>
    void Tile0Clicked(GameObject target, MouseEventType type)
    {
        if (!canClick)
            return;

        if (type == MouseEventType.CLICK)
        {
            DoClickStuff(0, target);
        }
    }

    /// <summary>
    /// Same filter as Tile0Clicked for upper-layer tiles: ignored until canClick is set, and only
    /// CLICK events pass on.
    /// </summary>
    void Tile1Clicked(GameObject target, MouseEventType type)
    {
        if (!canClick)
            return;

        if (type == MouseEventType.CLICK)
        {
            DoClickStuff(1, target);
        }
    }

    // layerIndex is layer depth which 0 or 1
    void DoClickStuff(int layerIndex, GameObject target)
    {
        int indexTile;
        TileController[] tileLayer;

        // get the index of tile and set tile layer controller
        if (layerIndex == 0)
        {
            // The tile's slot from Array.IndexOf also indexes the parallel controller array.
            indexTile = Array.IndexOf(tiles0, target);
            tileLayer = tileLayer0Controllers;
        }
        else
        {
            indexTile = Array.IndexOf(tiles1, target);
            tileLayer = tileLayer1Controllers;
        }

        // can't click if this tile is not clickable
        if (!tileLayer[indexTile].clickable)
            return;

        // if no tile is clicked, then clicked tile is this tile
        if (clickedTile == null)
        {
            // Code 2 marks a first selection; the null check covers the case where nothing has
            // subscribed to DoSound.
            if(DoSound != null)
            {
                DoSound.Invoke(2);
            }

            clickedTile = target;
            clickedHighlight = clickedTile.transform.GetChild(2).gameObject;
            clickedHighlight.SetActive(true);
            return;
        }

        // if is the same tile, then unselect clicked tile
        if (clickedTile == target)
        {
            // Clicking the selected tile again clears the selection without a sound.
            clickedHighlight.SetActive(false);
            clickedTile = null;
            return;
        }

        // get the tile controller from the tile
        TileController clickedTileController = clickedTile.GetComponent<TileController>();
        // targetTileController comes from the object itself and is used only in the removal step;
        // the symbol test below reads the array entry.
        TileController targetTileController = target.GetComponent<TileController>();

        // if the symbol is different, then discard
        if (clickedTileController.symbol != tileLayer[indexTile].symbol)
        {
            // A symbol mismatch sends code 0 and drops the selection, so the next click starts a
            // fresh pair.
            if(DoSound != null)
            {
                DoSound.Invoke(0);
            }

            Debug.Log("The tile types are different");
            clickedHighlight.SetActive(false);
            clickedTile = null;
            return;
        }

        // Get the currently clicked tile sprite and the currently clicked tile
        SimpleSpriteSequence clickedTilePicSequence = clickedTile.GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<SimpleSpriteSequence>();
        SimpleSpriteSequence targetTilePicSequence = target.GetComponent<SimpleSpriteSequence>().CurrentSprite.GetComponent<SimpleSpriteSequence>();

        bool error = false;

        // check whether the two tile pictures belong to the same pair
        if ((int)clickedTilePicSequence.CurrentSpriteIndex % 2 == 0)
        {
            // Pictures match only as an even index and the next odd one. Example: selected 4
            // accepts only 5, selected 5 accepts only 4, and 4 against 6 fails.
            if ((int)targetTilePicSequence.CurrentSpriteIndex != (int)clickedTilePicSequence.CurrentSpriteIndex + 1)
            {
                error = true;
            }
        }
        else
        {
            if ((int)targetTilePicSequence.CurrentSpriteIndex != (int)clickedTilePicSequence.CurrentSpriteIndex - 1)
            {
                error = true;
            }
        }

        // discard if the images are different
        if (error)
        {
            Debug.Log("The tile pictures are different");
            if(DoSound != null)
            {
                DoSound.Invoke(0);
            }
            clickedHighlight.SetActive(false);
            clickedTile = null;
            return;
        }

        Debug.Log("GOOD MATCH");
        if(DoSound != null)
        {
            DoSound.Invoke(1);
        }

        // Hiding rather than destroying keeps the tile as a child of its grid cell.
        target.SetActive(false);
        // enable the disabled tile under the removed one, if there is any
        if ((targetTileController.layer == 1) && (gridLayer0[targetTileController.x][targetTileController.y].transform.childCount > 0))
        {
            // The layer-0 tile at the same x, y becomes selectable: both its flag and its collider
            // are turned on, reversing what Start did for non-clickable tiles.
            GameObject theOtherUpperTile = gridLayer0[targetTileController.x][targetTileController.y].transform.GetChild(0).gameObject;
            theOtherUpperTile.GetComponent<TileController>().clickable = true;
            theOtherUpperTile.GetComponent<BoxCollider2D>().enabled = true;
        }
        clickedTile.SetActive(false);
        if ((clickedTileController.layer == 1) && (gridLayer0[clickedTileController.x][clickedTileController.y].transform.childCount > 0))
        {
            // Same release for the cell under the first-selected tile.
            GameObject theOtherUpperTile = gridLayer0[clickedTileController.x][clickedTileController.y].transform.GetChild(0).gameObject;
            theOtherUpperTile.GetComponent<TileController>().clickable = true;
            theOtherUpperTile.GetComponent<BoxCollider2D>().enabled = true;
        }

        // put good effect
        UnityEngine.Object.Instantiate(goodEffectPrefab, clickedTile.transform.position, UnityEngine.Quaternion.identity);
        UnityEngine.Object.Instantiate(goodEffectPrefab, target.transform.position, UnityEngine.Quaternion.identity);

        // unselect the clicked tile
        clickedTile = null;

        // if all the tiles have been matched, then level up
        numberOfTiles -= 2;
        // Example: 12 tiles in layer 0 and 4 in layer 1 give 16, so the eighth match brings the
        // count to 0 and ends the level; canClick is cleared first so no further clicks are
        // handled.
        if (numberOfTiles <= 0)
        {
            canClick = false;
            Debug.Log("CHANGE LEVEL");

            LevelDone();
        }
    }

    void putQ()
    {
        // Every tile in both arrays counts, including tiles set up only as partners.
        numberOfTiles = tiles0.Length + tiles1.Length;
        canClick = true;
    }

    /// <summary>
    /// Raised once per level, by the last good match; TileMahjongLevelManager listens to it to
    /// advance.
    /// </summary>
    void LevelDone()
    {
        if (TileMahjongLevelDone != null)
        {
            TileMahjongLevelDone.Invoke();
        }
    }
}
