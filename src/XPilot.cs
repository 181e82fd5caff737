/*
 * Runs one grid-steering puzzle level. The player builds a command by picking a number and an
 * arrow in either order, and once both halves of the current slot are shown the bomb travels that
 * many cells in that direction. A move that leaves the grid flies the bomb to a fixed off-grid
 * point, and a move ending on the finish cell ends the level with success. Crossing or landing on
 * a cell that is not passable explodes the bomb, and using up every slot without finishing fails.
 * Results go out through XPilotLevelDone and sounds through DoSound codes, which
 * XPilotLevelManager turns into clips and lives.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Visual;
using DG.Tweening;
using System;
using UnityEngine.Events;

public class XPilot : MonoBehaviour
{
    /// <summary>
    /// Raised with 1 on success and 0 on failure, after the final tween or explosion effect of the
    /// attempt has finished.
    /// </summary>
    public event UnityAction<int> XPilotLevelDone;
    /// <summary>
    /// Codes sent here: 2 on each pick, 1 on finish, 3 on an explosion, and 0 when the bomb leaves
    /// the grid or the moves run out.
    /// </summary>
    public event UnityAction<int> DoSound;

    public ParticleSystemCleaner bombEffectPrefab;
    public SimpleSpriteSequence[] numbersToClick;
    public SimpleSpriteSequence[] arrowsToClick;
    public SimpleSpriteSequence[] commandNumbers;
    public SimpleSpriteSequence[] commandArrows;

    public Transform bomb;
    public SelbeRio.GameUtil.GridRep grid;
    public Color usedCellColor;
    /// <summary>
    /// Frame index of a passable cell, checked when the bomb lands. The trigger check during travel
    /// treats frame 0 as passable instead.
    /// </summary>
    public uint emptySequenceIndex;

    public bool canClick;
    /// <summary>
    /// Index of the command slot being filled, used for both commandNumbers and commandArrows.
    /// commandNumbers needs at least as many entries as commandArrows, whose length ends the
    /// attempt.
    /// </summary>
    private int currentCommandCount;
    /// <summary>
    /// Row of the bomb's cell in grid. Up lowers it and down raises it.
    /// </summary>
    [ReadOnly]
    public int bombX;
    /// <summary>
    /// Column of the bomb's cell within its row. Left lowers it and right raises it.
    /// </summary>
    [ReadOnly]
    public int bombY;

    private TimeCalculator timeCalc;
    public float timeCalcSpeed = 0.1f;
    /// <summary>
    /// World coordinates the bomb flies to when a move leaves the grid. The other axis keeps the
    /// bomb's current position.
    /// </summary>
    public float outOfGridTop = -10;
    public float outOfGridRight = 10;
    public float outOfGridDown = 10;
    public float outOfGridLeft = -10;

    public uint finishSequenceIndex = 7;

    // Use this for initialization
    void Start()
    {
        foreach (var number in numbersToClick)
        {
            number.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += NumberClicked;
        }

        foreach (var arrow in arrowsToClick)
        {
            arrow.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ArrowClicked;
        }

        bomb.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BombTriggerEntered;

        // Fisher-Yates shuffle of the arrow buttons' screen positions. Array order, and so each
        // button's handler and frame, stays the same; only where each one is drawn changes.
        System.Random rnd = new System.Random();
        int n = arrowsToClick.Length;
        while (n > 1)
        {
            // k is drawn from 0 to n-1 before n is decremented, so for n = 3 the element at index
            // 2 swaps with index 0, 1 or 2, and k = 2 leaves it in place.
            var k = rnd.Next(n--);
            var temp = arrowsToClick[n].transform.position;
            arrowsToClick[n].transform.position = arrowsToClick[k].transform.position;
            arrowsToClick[k].transform.position = temp;
        }

        // The start cell comes from the bomb's parent name split on '_'. A parent named X_2_3
        // gives bombX 2 and bombY 3, so fields 1 and 2 must be integers.
        var xy = bomb.parent.name.Split('_');
        bombX = int.Parse(xy[1]);
        bombY = int.Parse(xy[2]);

        timeCalc = new TimeCalculator(1f, timeCalcSpeed);

        putQ();
    }

    private void BombTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        var os = other.gameObject.GetComponent<SimpleSpriteSequence>();
        if (os != null)
        {
            // Fires for each cell the bomb crosses during a tween, so a blocked cell stops the
            // move midway and not only at its end.
            if (os.CurrentSpriteIndex != 0 && os.CurrentSpriteIndex != finishSequenceIndex)
            {
                // DOKill stops the tween without running its OnComplete, so this move never
                // reaches BombMoveDone or BombIsOutOfGrid. The level ends through BombEffectDone
                // instead.
                bomb.DOKill();
                Debug.Log("LAND HIT");
                if (DoSound != null)
                {
                    DoSound(3);
                }
                bomb.gameObject.SetActive(false);
                var eff = Instantiate(bombEffectPrefab, bomb.position, Quaternion.identity);
                eff.ParticleSystemDone += BombEffectDone;
                return;
            }
            else
            {
                // Crossed cells are tinted to show the path taken.
                os.CurrentSprite.GetComponent<SpriteRenderer>().color = usedCellColor;
            }
        }
    }

    private void ArrowClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.Click && canClick)
        {
            int index = Array.IndexOf(arrowsToClick, target);
            if (DoSound != null)
            {
                DoSound(2);
            }
            // Restores full alpha on every other arrow and dims the picked one to half, so one
            // arrow looks selected. Picking again before choosing a number just replaces this
            // slot's arrow.
            for (int i = 0; i < arrowsToClick.Length; i++)
            {
                if (i == index)
                {
                    continue;
                }
                var spriteRen = arrowsToClick[i].CurrentSprite.GetComponent<SpriteRenderer>();
                if (spriteRen.color.a != 1.0f)
                {
                    spriteRen.color = new Color(spriteRen.color.r, spriteRen.color.g, spriteRen.color.b, 1.0f);
                }
            }
            var currentGO = target.CurrentSprite.GetComponent<SpriteRenderer>();
            currentGO.color = new Color(currentGO.color.r, currentGO.color.g, currentGO.color.b, 0.5f);
            // The command slot copies the picked frame, so MoveBomb reads the direction from the
            // slot, not from the button.
            commandArrows[currentCommandCount].setCurrentSpriteIndex((int)target.CurrentSpriteIndex);
            commandArrows[currentCommandCount].gameObject.SetActive(true);

            // The move starts only when this slot's number is also shown, which lets number and
            // arrow be chosen in either order. Input stays locked until BombMoveDone reopens it or
            // the level ends.
            if (commandNumbers[currentCommandCount].gameObject.activeSelf)
            {
                canClick = false;
                MoveBomb();
            }
        }
    }

    private void NumberClicked(SimpleSpriteSequence target, MouseEventType type)
    {
        if (type == MouseEventType.Click && canClick)
        {
            int index = Array.IndexOf(numbersToClick, target);
            if (DoSound != null)
            {
                DoSound(2);
            }
            for (int i = 0; i < numbersToClick.Length; i++)
            {
                if (i == index)
                {
                    continue;
                }
                var spriteRen = numbersToClick[i].CurrentSprite.GetComponent<SpriteRenderer>();
                if (spriteRen.color.a != 1.0f)
                {
                    spriteRen.color = new Color(spriteRen.color.r, spriteRen.color.g, spriteRen.color.b, 1.0f);
                }
            }
            var currentGO = target.CurrentSprite.GetComponent<SpriteRenderer>();
            currentGO.color = new Color(currentGO.color.r, currentGO.color.g, currentGO.color.b, 0.5f);
            // Mirrors ArrowClicked. The number's frame index plus one becomes the step count in
            // MoveBomb.
            commandNumbers[currentCommandCount].setCurrentSpriteIndex((int)target.CurrentSpriteIndex);
            commandNumbers[currentCommandCount].gameObject.SetActive(true);

            if (commandArrows[currentCommandCount].gameObject.activeSelf)
            {
                canClick = false;
                MoveBomb();
            }
        }
    }

    private void MoveBomb()
    {
        // The arrow frame's name is split on '_', where field 0 is a multiplier and field 2 the
        // direction word. Distance is the multiplier times (number frame + 1), so multiplier 1
        // with number frame 2 moves 3 cells.
        var arrow = commandArrows[currentCommandCount].CurrentSprite.name.Split('_');

        var arrowNumber = int.Parse(arrow[0]);

        switch (arrow[2])
        {
            case "up":
                // bombX < 0 is tested first, so grid[bombX] is never read with a negative row
                // index.
                bombX -= arrowNumber * ((int)commandNumbers[currentCommandCount].CurrentSpriteIndex + 1);
                if (bombX < 0 || bombY >= grid[bombX].elements.Length)
                {
                    BadMoveBomb(bomb.position.x, outOfGridTop);
                }
                else
                {
                    GoodMoveBomb();
                }
                break;
            case "right":
                bombY += arrowNumber * ((int)commandNumbers[currentCommandCount].CurrentSpriteIndex + 1);
                // The bound is checked against the length of the current row, so rows may differ
                // in length; up and down check the column against the new row's length too.
                if (bombY >= grid[bombX].elements.Length)
                {
                    BadMoveBomb(outOfGridRight, bomb.position.y);
                }
                else
                {
                    GoodMoveBomb();
                }
                break;
            case "down":
                bombX += arrowNumber * ((int)commandNumbers[currentCommandCount].CurrentSpriteIndex + 1);
                // bombX >= grid.Length is tested first, so the row lookup after || only runs for
                // an existing row.
                if (bombX >= grid.Length || bombY >= grid[bombX].elements.Length)
                {
                    BadMoveBomb(bomb.position.x, outOfGridDown);
                }
                else
                {
                    GoodMoveBomb();
                }
                break;
            case "left":
                bombY -= arrowNumber * ((int)commandNumbers[currentCommandCount].CurrentSpriteIndex + 1);
                // Only the lower bound is checked, since moving left cannot push the column past
                // the row's length.
                if (bombY < 0)
                {
                    BadMoveBomb(outOfGridLeft, bomb.position.y);
                }
                else
                {
                    GoodMoveBomb();
                }
                break;
            default:
                break;
        }
    }

    private void GoodMoveBomb()
    {
        // Assigning parent keeps the world position, so the local tween to zero slides the bomb
        // from where it is to the new cell's centre. The duration comes from timeCalc given both
        // world positions.
        bomb.parent = grid[bombX][bombY].transform;
        float time = timeCalc.calcTime(bomb.position, grid[bombX][bombY].transform.position);
        bomb.DOLocalMove(Vector3.zero, time).SetEase(Ease.Linear).OnComplete(BombMoveDone);
    }

    private void BadMoveBomb(float outOfGridX, float outOfGridY)
    {
        // Detached so DOMove works in world coordinates toward the off-grid point.
        bomb.parent = null;
        Vector3 outOfGrid = new Vector3(outOfGridX, outOfGridY, 0);
        float time = timeCalc.calcTime(bomb.position, outOfGrid);
        bomb.DOMove(outOfGrid, time).SetEase(Ease.Linear).OnComplete(BombIsOutOfGrid);
    }

    private void BombMoveDone()
    {
        // Clears the selection dimming left by the two click handlers before the next pick.
        for (int i = 0; i < arrowsToClick.Length; i++)
        {
            var spriteRen = arrowsToClick[i].CurrentSprite.GetComponent<SpriteRenderer>();
            if (spriteRen.color.a != 1.0f)
            {
                spriteRen.color = new Color(spriteRen.color.r, spriteRen.color.g, spriteRen.color.b, 1.0f);
            }
        }
        for (int i = 0; i < numbersToClick.Length; i++)
        {
            var spriteRen = numbersToClick[i].CurrentSprite.GetComponent<SpriteRenderer>();
            if (spriteRen.color.a != 1.0f)
            {
                spriteRen.color = new Color(spriteRen.color.r, spriteRen.color.g, spriteRen.color.b, 1.0f);
            }
        }

        // The landing cell's frame decides the outcome. finishSequenceIndex wins,
        // emptySequenceIndex continues, and any other frame explodes.
        uint celSeq = grid[bombX][bombY].GetComponent<SimpleSpriteSequence>().CurrentSpriteIndex;
        if (celSeq == finishSequenceIndex)
        {
            Debug.Log("FOUND FINISH");
            if (DoSound != null)
            {
                DoSound(1);
            }
            InstantiateNextLevel();
        }
        else if (celSeq != emptySequenceIndex)
        {
            Debug.Log("LAND HIT");
            if (DoSound != null)
            {
                DoSound(3);
            }
            bomb.gameObject.SetActive(false);
            var eff = Instantiate(bombEffectPrefab, bomb.position, Quaternion.identity);
            eff.ParticleSystemDone += BombEffectDone;
        }
        else
        {
            // The slot advances only after a safe landing. Reaching commandArrows.Length means
            // every slot was used without finding the finish.
            currentCommandCount++;

            if (currentCommandCount >= commandArrows.Length)
            {
                Debug.Log("RAN OUT OF MOVES");

                if (DoSound != null)
                {
                    DoSound(0);
                }

                foreach (var cn in commandNumbers)
                {
                    try
                    {
                        cn.gameObject.SetActive(false);
                    }
                    catch { }
                }

                foreach (var ca in commandArrows)
                {
                    try
                    {
                        ca.gameObject.SetActive(false);
                    }
                    catch { }
                }

                if (XPilotLevelDone != null)
                {
                    XPilotLevelDone(0);
                }
            }
            else
            {
                putQ();
            }
        }
    }

    /// <summary>
    /// Freezes this level before reporting success. Handlers are removed so clicks and triggers no
    /// longer reach it, and the bomb's and cells' colliders are disabled so no trigger fires while
    /// the manager slides the grids. The empty catches let objects lacking those components be
    /// skipped.
    /// </summary>
    private void InstantiateNextLevel()
    {
        foreach (var cn in commandNumbers)
        {
            try
            {
                cn.gameObject.SetActive(false);
            }
            catch { }
        }

        foreach (var ca in commandArrows)
        {
            try
            {
                ca.gameObject.SetActive(false);
            }
            catch { }
        }

        foreach (var number in numbersToClick)
        {
            number.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent -= NumberClicked;
        }

        foreach (var arrow in arrowsToClick)
        {
            arrow.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent -= ArrowClicked;
        }

        bomb.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered -= BombTriggerEntered;

        try
        {
            bomb.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        catch { }

        try
        {
            bomb.gameObject.GetComponent<Rigidbody2D>().simulated = false;
        }
        catch { }

        for (int i = 0; i < grid.Length; i++)
        {
            for (int j = 0; j < grid[i].elements.Length; j++)
            {
                try
                {
                    grid[i][j].GetComponent<BoxCollider2D>().enabled = false;
                }
                catch { }
            }
        }

        foreach (var arrow in arrowsToClick)
        {
            arrow.gameObject.SetActive(false);
        }

        if (XPilotLevelDone != null)
        {
            XPilotLevelDone(1);
        }
    }

    /// <summary>
    /// Called when the explosion particles finish, so failure is reported only after the effect has
    /// played. Its sound was already sent where the explosion started.
    /// </summary>
    private void BombEffectDone(ParticleSystemEvent target)
    {
        foreach (var cn in commandNumbers)
        {
            try
            {
                cn.gameObject.SetActive(false);
            }
            catch { }
        }

        foreach (var ca in commandArrows)
        {
            try
            {
                ca.gameObject.SetActive(false);
            }
            catch { }
        }

        if (XPilotLevelDone != null)
        {
            XPilotLevelDone(0);
        }
    }

    private void BombIsOutOfGrid()
    {
        Debug.Log("BOMB OUT OF GRID");

        if (DoSound != null)
        {
            DoSound(0);
        }

        foreach (var cn in commandNumbers)
        {
            try
            {
                cn.gameObject.SetActive(false);
            }
            catch { }
        }

        foreach (var ca in commandArrows)
        {
            try
            {
                ca.gameObject.SetActive(false);
            }
            catch { }
        }

        // Puts the detached bomb back under the grid's hierarchy. Assigning parent keeps its world
        // position off the grid.
        bomb.parent = grid[0][0].transform;

        if (XPilotLevelDone != null)
        {
            XPilotLevelDone(0);
        }
    }

    /// <summary>
    /// Reopens input for the next command slot.
    /// </summary>
    private void putQ()
    {
        canClick = true;
    }
}
