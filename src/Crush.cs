/*
 * Runs a match-three grid game in which candies are children of grid cells. The player swaps two
 * neighbouring candies. Every frame, Update pulls new candies onto the board, finds runs of three
 * or more of one type, pops them and lets the candies above fall. Start wires up sounds and click
 * handlers, fills the board and starts a countdown tween on the clock arrow. cellClick swaps a
 * pair only if the swap would make a match, and fillEmptySpaces spawns candies once nothing is
 * falling. Reaching popNeededToWin pops slides the candies off screen and reports a win; if the
 * clock finishes first, it reports a loss.
 */
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crush : MainGameScript
{
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public UnityStandardAssets.ImageEffects.ScreenOverlay screenOverlay;

    public Transform progressBar;

    /// <summary>
    /// A candy sits in a grid cell as its child, and hasCandy counts those children. invisibleGrid
    /// cells are the spawn points new candies slide in from.
    /// </summary>
    public GridRep grid, invisibleGrid;
    public Sprite normalCell, highlightCell;

    /// <summary>
    /// Assign through selectedCandy instead, so the Selected and UnSelected callbacks run.
    /// </summary>
    public CrushCandyElement _selectedCandy;
    public ICandyGenerator generator;

    public static Crush instance;

    public GameObject replayButton;
    public Transform clockArrow;

    [ReadOnly]
    public int popCount;

    public TimeCalculator timeCalc = new TimeCalculator(6.02f, 1f);

    /// <summary>
    /// Gates clicks, Update and refilling; it is cleared on a win or a timeout.
    /// </summary>
    public bool game_enabled = true;
    public float gameTime = 180f;
    public float downPositionYAfterWin = -6.23f;
    public float endGameWaitTime = 3f;

    public int popNeededToWin = 100;

    /// <summary>
    /// Only gates the replay button, and is cleared once the win sequence starts.
    /// </summary>
    private bool canClick;

    /// <summary>
    /// Each popped candy grows the progress bar by this amount, so popNeededToWin pops add 1 to its
    /// y scale.
    /// </summary>
    private float progressBarIncreaseAmount;

    Coroutine FadeOutScreenOverlayCoroutine;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip clickFXClip;

    public bool hasAnim;

    /// <summary>
    /// Every candy the game moves and matches; removeMe and Update drop entries from it.
    /// </summary>
    private List<CrushCandyElement> candyElements = new List<CrushCandyElement>();

    /// <summary>
    /// Setting the same candy again does nothing; otherwise the old candy is told it is unselected
    /// before the new one is told it is selected.
    /// </summary>
    public CrushCandyElement selectedCandy
    {
        get
        {
            return this._selectedCandy;
        }

        set
        {
            if (this._selectedCandy == value)
                return;

            //if we have an existing selected one, mark it unselected
            if (this._selectedCandy != null)
                this._selectedCandy.UnSelected();

            //store it before we mess with it
            this._selectedCandy = value;

            //mark the new one selected
            if (this._selectedCandy != null)
                this._selectedCandy.Selected();
        }
    }

    /// <summary>
    /// The sound manager is reset before the clips are registered, so each start begins with only
    /// these three SFX clips.
    /// </summary>
    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        this.goodFXClip = this.sManager.addSound(goodFX, "SFX");
        this.badFXClip = this.sManager.addSound(badFX, "SFX");
        this.clickFXClip = this.sManager.addSound(clickFX, "SFX");

        // For example, with popNeededToWin = 100, each pop adds 0.01.
        this.progressBarIncreaseAmount = 1f / this.popNeededToWin;

        instance = this;

        // Cells are indexed as grid[row][column], and each one gets its own click listener.
        for (int i = grid.rows - 1; i >= 0; i--)
        {
            for (int j = grid.cols - 1; j >= 0; j--)
            {

                GameObject cell = grid[i][j];
                cell.AddComponent<MouseEventSystem>().MouseEvent +=
                    cellClick;
            }
        }

        replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayButtonClicked;

        this.fillEmptySpaces();

        FadeOutScreenOverlayCoroutine = StartCoroutine(FadeOutScreenOverlay());

        // The arrow makes one full turn over gameTime seconds, and finishing that turn ends the
        // game as a loss.
        clockArrow.DORotate(new Vector3(0, 0, -360), gameTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOutOfTime);

        this.canClick = true;
    }

    /// <summary>
    /// Disabling the game first stops Update and clicks before the loss is reported.
    /// </summary>
    void RanOutOutOfTime()
    {
        this.game_enabled = false;
        Debug.Log("end game bad!");
        this.die(EduMathWordGameEnd.PLAYER_LOSE);
    }

    /// <summary>
    /// Lowers intensity in 100 steps of 0.01 with a very short wait after each, then sets it to
    /// exactly 0 to absorb float drift, and clears the handle so replay knows nothing is running.
    /// </summary>
    IEnumerator FadeOutScreenOverlay()
    {
        for (int i = 100; i > 0; i--)
        {
            this.screenOverlay.intensity -= 0.01f;
            yield return new WaitForSeconds(0.001f);
        }

        this.screenOverlay.intensity = 0;

        FadeOutScreenOverlayCoroutine = null;
    }

    /// <summary>
    /// Destroys every tracked candy, restarts the fade from full intensity and refills the board.
    /// Any fade still running is stopped first, so two coroutines never lower the intensity
    /// together.
    /// </summary>
    void ReplayButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_RELEASED && this.canClick)
        {
            foreach (var item in this.candyElements)
            {
                Destroy(item.gameObject);
            }
            this.candyElements.Clear();

            if (this.FadeOutScreenOverlayCoroutine != null)
            {
                this.StopCoroutine(this.FadeOutScreenOverlayCoroutine);
            }

            this.screenOverlay.intensity = 1f;
            this.FadeOutScreenOverlayCoroutine = StartCoroutine(this.FadeOutScreenOverlay());

            this.fillEmptySpaces();
        }
    }

    /// <summary>
    /// Handles selection on release. The first movable candy is selected, and clicking it again
    /// deselects it. Clicking a movable neighbour tries a swap, and any other click clears the
    /// selection. Falling or blocking candies are ignored, but the click sound still plays.
    /// </summary>
    void cellClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.MOUSE_RELEASED && this.game_enabled)
        {
            CrushCandyElement candy = target.GetComponentInChildren<CrushCandyElement>();

            if (candy != null)
            {
                sManager.Play(this.clickFXClip);

                if (!candy.isFalling && !candy.isBlocking)
                {

                    if (selectedCandy == null)
                    {
                        if (candy.movable)
                        {
                            this.selectCell(target);
                            selectedCandy = candy;
                        }
                    }
                    else if (selectedCandy == candy)
                    {
                        selectedCandy = null;
                        this.selectCell(null);

                    }
                    else if (candy.movable && grid.isNeighbor(candy.position, selectedCandy.position))
                    {
                        // matchFound tells whether the selected candy would complete a line if it
                        // moved into the clicked candy's cell.
                        bool matchFound = false;

                        //check for match in one direction (simulating the match)
                        foreach (CheckDirection direction in Enum.GetValues(typeof(CheckDirection)))
                        {
                            List<CrushCandyElement> results = getElements(candy.position, direction);
                            // The selected candy is a neighbour, so getElements may already have
                            // found it; adding it again would count it twice.
                            if (!results.Contains(selectedCandy))
                            {
                                results.Add(selectedCandy);
                            }
                            if (isMatch(results))
                            {
                                matchFound = true;
                            }
                        }

                        // matchFound2 is the mirror test: the clicked candy placed in the selected
                        // candy's cell.
                        bool matchFound2 = false;

                        //check for the opposite of the first check (simulating the swap)
                        foreach (CheckDirection direction in Enum.GetValues(typeof(CheckDirection)))
                        {
                            List<CrushCandyElement> results = getElements(selectedCandy.position, direction);
                            if (!results.Contains(candy))
                            {
                                results.Add(candy);
                            }
                            if (isMatch(results))
                            {
                                matchFound2 = true;
                            }
                        }

                        // The candies swap cells by parent at once, so hasCandy stays true for
                        // both cells. Their targets are exchanged, and Update sees position differ
                        // from target and tweens each one into place.
                        if (matchFound || matchFound2)
                        {
                            selectedCandy.UnSelected();
                            Transform tempParent = selectedCandy.transform.parent;
                            selectedCandy.transform.parent = candy.transform.parent;
                            candy.transform.parent = tempParent;
                            selectedCandy.target = candy.position;
                            candy.target = selectedCandy.position;
                            // A candy that will complete a match is flagged so isMatch ignores it
                            // until doneFall clears the flag on arrival.
                            if (matchFound && !matchFound2)
                            {
                                selectedCandy.willMoveToMatch = true;
                            }
                            if (matchFound2 && !matchFound)
                            {
                                candy.willMoveToMatch = true;
                            }

                            if (matchFound && matchFound2)
                            {
                                selectedCandy.willMoveToMatch = true;
                                candy.willMoveToMatch = true;
                            }

                            selectedCandy = null;
                            this.selectCell(null);

                        }
                        else
                        {
                            // A neighbour swap that makes no match is refused: the selection is
                            // cleared and the bad sound plays.
                            selectedCandy = null;
                            this.selectCell(null);
                            Debug.Log("Bad click!");
                            this.sManager.Play(this.badFXClip);
                        }
                    }
                    else
                    {
                        // A click on a non-neighbour or an unmovable candy only clears the
                        // selection.
                        selectedCandy = null;
                        this.selectCell(null);
                    }
                }
            }
        }
    }
    void selectCell (GameObject cell)
    {
    }

    /// <summary>
    /// Row 0 is the top and rows grow downward. Returns true only if every cell above target in its
    /// column is empty, so nothing above still has to fall into it.
    /// </summary>
    bool canGoDown(Point target)
    {
        for (int i = 0; i < target.x; i++)
        {
            if (this.hasCandy(new Point(i, target.y)))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks from the bottom-right cell upward. A candy is spawned in an empty cell only when the
    /// whole column above it is empty. For example, in a column whose rows 0 to 2 are empty and row
    /// 3 is full, candies are spawned for rows 2, 1 and 0 in one call, each aimed at its own cell.
    /// </summary>
    void fillEmptySpaces()
    {
        if (!this.game_enabled)
            return;

        for (int i = grid.rows - 1; i >= 0; i--)
        {
            for (int j = grid.cols - 1; j >= 0; j--)
            {

                if (!this.hasCandy(new Point(i, j)) && this.canGoDown(new Point(i, j)))
                {
                    CrushCandyElement candyToAdd = Instantiate(generator.getElement());
                    candyToAdd.target = new Point(i, j); //target position
                    candyToAdd.DOPause();
                    candyToAdd.position = new Point(i, j); //grid position
                    // The candy starts under the matching invisibleGrid cell. The real cell stays
                    // empty until Update moves the candy over on the next frame.
                    candyToAdd.transform.parent = invisibleGrid[i][j].transform;
                    candyToAdd.transform.localPosition = Vector3.zero;
                    this.candyElements.Add(candyToAdd);
                    candyToAdd.name = "candy" + candyElements.Count;
                }
            }
        }
    }

    /// <summary>
    /// Runs one step of the board each frame. It brings in spawned candies and looks for a match,
    /// pops it, applies gravity, and refills once nothing is falling.
    /// </summary>
    void Update()
    {
        if (!this.game_enabled)
            return;

        bool anythingFalling = false;
        bool canMatch = false;

        List<CrushCandyElement> match = null;

        //first we go through all the elements
        foreach (CrushCandyElement candy in candyElements)
        {
            //move candies to the grid (they just appear at invisibleGrid) and ADD their parent as the grid cell at the correct position
            if (candy.transform.parent.parent.parent == invisibleGrid.transform)
            {
                anythingFalling = true;
                candy.isFalling = true;
                // Reparenting keeps the world position, so the local offset from the new cell
                // becomes the slide distance, and the tween runs it back to zero.
                candy.transform.parent = grid[candy.target.x][candy.target.y].transform;
                candy.position = candy.target;

                CrushCandyElement temp2 = candy;
                candy.transform.DOBlendableLocalMoveBy(Vector3.zero - candy.transform.localPosition, timeCalc.calcTime(candy.transform.localPosition, Vector3.zero)).SetEase(Ease.Linear).OnComplete(() => { this.doneFall(temp2); });
            }
            else if (!anythingFalling)
            {
                // anythingFalling is also set when some candy still has a valid swap, so it ends
                // up meaning "something falling or a move exists".
                if (this.checkHasValidMoves(candy))
                {
                    anythingFalling = true;
                }
            }

            // Only the last qualifying group found this frame is kept and popped.
            List<CrushCandyElement> results = getMach(candy, null);
            if (results.Count >= 3)
            {
                match = results;
            }
        }

        //if we found any to pop, do that
        if (match != null)
        {
            sManager.Play(this.goodFXClip);

            foreach (CrushCandyElement candy in match)
            {
                (candy as BrarilinCrushElement).Explode();

                (candy as BrarilinCrushElement).explosionEvent.AnimDone += removeMe;

                this.popCount++;
                this.progressBar.localScale = new Vector3
                    (1, this.progressBar.localScale.y + this.progressBarIncreaseAmount, 1);

                // Once the target is reached, the pop loop stops right away and skips the rest of
                // Update.
                if (this.popCount >= this.popNeededToWin)
                {
                    this.selectedCandy = null;
                    this.selectCell(null);
                    this.game_enabled = false;
                    // Killing the clock tween stops its OnComplete, so RanOutOutOfTime cannot
                    // report a loss after the win.
                    clockArrow.DOKill();
                    StartCoroutine(MoveCandiesOutOfScreen());
                    canClick = false;
                    return;
                }
            }
        }

        // The list is reused to collect candies that leave tracking in the loop below.
        match = new List<CrushCandyElement>();

        //go through all the elements again now that we've calculated new move positions
        foreach (CrushCandyElement candy in candyElements)
        {
            if(!candy.isFalling && !candy.isBlocking)
            {
                // Gravity: the target steps down while the cell below it is empty. For example, a
                // candy at (2,3) with rows 3 and 4 empty and row 5 full gets target (4,3).
                if (grid.hasBelow(candy.position))
                {
                    bool checking = false;

                    while (!checking)
                    {
                        if (grid.hasBelow(candy.target))
                        {
                            Point pointBehind = new Point(candy.target.x + 1, candy.target.y);

                            if (this.hasCandy(pointBehind))
                            {
                                checking = true;
                            }
                            else
                            {
                                candy.target = pointBehind;
                            }
                        }
                        else
                            checking = true;
                    }
                }
                else if (candy.BottomedOut())
                {
                    // A bottom-row candy whose BottomedOut returns true stops being tracked, but
                    // it is not destroyed here.
                    match.Add(candy);
                }

                //have we moved?
                if (candy.position.x != candy.target.x || candy.position.y != candy.target.y)
                {
                    // The candy is reparented now, so later candies in this same loop already see
                    // the new cell as occupied.
                    candy.position = candy.target;
                    candy.transform.parent = grid[candy.position.x][candy.position.y].transform;
                    candy.isFalling = true;

                    CrushCandyElement temp2 = candy;
                    candy.transform.DOBlendableLocalMoveBy(Vector3.zero - candy.transform.localPosition, timeCalc.calcTime(candy.transform.localPosition, Vector3.zero)).SetEase(Ease.Linear).OnComplete(() => { this.doneFall(temp2); });
                }
            }

            // canMatch actually records whether any candy is still falling.
            if (candy.isFalling)
            {
                canMatch = true;
            }


        }

        // Removal waits until after the loop because changing a List during foreach throws.
        foreach (CrushCandyElement candy in match)
        {
            candyElements.Remove(candy);
        }

        // New candies are spawned only once every candy has landed.
        if (!canMatch)
        {
            hasAnim = false;
            this.fillEmptySpaces();
        }
        else
        {
            hasAnim = true;
        }

        // hasAnim always equals canMatch here, so this only logs that nothing is falling and no
        // swap would match; it does not reset the board.
        if (!anythingFalling && !canMatch && !hasAnim)
            Debug.Log("No moves! Reset now ------------------------------------------------------------");
    }

    /// <summary>
    /// target is the explosion object, and its parent is the candy; the candy is dropped from
    /// tracking and destroyed.
    /// </summary>
    private void removeMe(GameObject target)
    {
        GameObject parentCell = target.transform.parent.gameObject;

        candyElements.Remove(parentCell.GetComponent<CrushCandyElement>());

        // Destroy happens at the end of the frame, so detaching first empties the grid cell at
        // once for hasCandy, gravity and refilling.
        parentCell.transform.parent = null;
        Destroy(parentCell);
    }

    bool hasCandy (Point position)
    {
        return (grid [position.x] [position.y].transform.childCount > 0);
    }

    /// <summary>
    /// Returns true on the first neighbouring cell where this candy, placed there, would complete a
    /// line of three.
    /// </summary>
    bool checkHasValidMoves (CrushCandyElement candy)
    {
        Point[] neighbors = grid.getNeighbors(candy.position, false);
        foreach (Point position in neighbors)
        {
            foreach (CheckDirection direction in Enum.GetValues(typeof(CheckDirection)))
            {
                List<CrushCandyElement> results = getElements (position, direction);
                if (!results.Contains(candy))
                {
                    results.Add(candy);    
                }
                if (isMatch (results))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the candies next to the position in the given direction
    /// </summary>
    /// <returns>The candies found.</returns>
    /// <param name="position">Position.</param>
    /// <param name="direction">Direction.</param>
    List<CrushCandyElement> getElements (Point position, CheckDirection direction)
    {
        List<CrushCandyElement> results = new List<CrushCandyElement>();
          
        // newPoint trails the walk, so each bound check is made from the last cell stepped to.
        Point newPoint = position;

        if (direction == CheckDirection.UP)
        {
            for (int i=1; i<=2; i++){
                Point temp = new Point(position.x - i, position.y);
                // An empty cell is skipped but does not stop the walk, so the cell two steps away
                // is still read. Each single direction returns 0, 1 or 2 candies.
                if (grid.hasAbove(newPoint))
                {
                    if ( this.hasCandy (temp))
                    {
                        results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    newPoint = temp;
                }
            }
        }

        if (direction == CheckDirection.DOWN)
        {
            for (int i=1; i<=2; i++){
                Point temp = new Point(position.x + i, position.y);
                if (grid.hasBelow(newPoint))
                {
                    if ( this.hasCandy (temp))
                    {
                        results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    newPoint = temp;
                }
            }
        }

        if (direction == CheckDirection.LEFT)
        {
            for (int i=1; i<=2; i++){
                Point temp = new Point(position.x, position.y - i);
                if (grid.hasToLeft(newPoint))
                {
                    if ( this.hasCandy (temp))
                    {
                        results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    newPoint = temp;
                }
            }
        }

        if (direction == CheckDirection.RIGHT)
        {
            for (int i=1; i<=2; i++){
                Point temp = new Point(position.x, position.y + i);
                if (grid.hasToRight(newPoint))
                {
                    if ( this.hasCandy (temp))
                    {
                        results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    newPoint = temp;
                }
            }
        }

        // The two straddling directions read one cell on each side, so a candy in the middle of a
        // line is also found.
        if (direction == CheckDirection.UP_DOWN)
        {
            if (grid.hasAbove(position))
            {
                Point temp = new Point(position.x - 1, position.y);
                if ( this.hasCandy (temp))
                {
                    results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
            if (grid.hasBelow(position))
            {
                Point temp = new Point(position.x + 1, position.y);
                if ( this.hasCandy (temp))
                {
                    results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
        }

        if (direction == CheckDirection.LEFT_RIGHT)
        {
            if (grid.hasToLeft(position))
            {
                Point temp = new Point(position.x, position.y - 1);
                if ( this.hasCandy (temp))
                {
                    results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
            if (grid.hasToRight(position))
            {
                Point temp = new Point(position.x, position.y + 1);
                if ( this.hasCandy (temp))
                {
                    results.Add (grid [temp.x] [temp.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
        }

        return results;
    }

    /// <summary>
    /// Needs at least three candies, all matchable and of the first one's type, and none blocking,
    /// falling or flagged willMoveToMatch. getElements gives at most two, so the lists here hold
    /// three at most.
    /// </summary>
    bool isMatch (List<CrushCandyElement> elements)
    {
        if (elements.Count < 3)
        {
            return false;
        }
        else
        {
            if (!elements[0].matchable)
                return false;

            foreach (CrushCandyElement element in elements)
            {
                if (element.type != elements[0].type || !element.matchable || element.isBlocking || element.isFalling || element.willMoveToMatch)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Flood fill: every direction where element plus its neighbours match adds those candies. Each
    /// new, non-falling candy goes into the shared elements list and is expanded in turn. For
    /// example, with four equal candies in a row, starting at the second finds all four. The result
    /// is empty when no line exists.
    /// </summary>
    List<CrushCandyElement> getMach (CrushCandyElement element, List<CrushCandyElement> elements)
    {
        if (elements == null)
        {
            elements = new List<CrushCandyElement>();
        }
        List<CrushCandyElement> result = new List<CrushCandyElement>();
        
        foreach (CheckDirection direction in Enum.GetValues(typeof(CheckDirection)))
        {
            List<CrushCandyElement> results = getElements (element.position, direction);
            // Unlike cellClick this adds without checking, since getElements never returns the
            // start cell itself.
            results.Add(element);
            if (isMatch (results))
            {
                result.AddRange(results);

            }
        }
        
        foreach (CrushCandyElement candy in result)
        {
            if (!elements.Contains(candy) && !candy.isFalling)
            {
                elements.Add(candy);
                getMach(candy, elements);
            }
        }
        
        return elements;
    }

    /// <summary>
    /// Called when a fall or swap tween ends, making the candy eligible to match and move again.
    /// </summary>
    void doneFall (CrushCandyElement candy)
    {
        candy.willMoveToMatch = false;
        candy.isFalling = false;
    }

    /// <summary>
    /// Each candy slides straight down to downPositionYAfterWin at its own duration. The wait
    /// covers the longest one, then the grid is hidden and, after endGameWaitTime more, the win is
    /// reported.
    /// </summary>
    IEnumerator MoveCandiesOutOfScreen()
    {
        float maxTime = 0f;
        foreach (var item in candyElements)
        {
            // Unparenting keeps the candies visible after the grid object is deactivated.
            item.transform.parent = null;
            Vector3 targetPosition = new Vector3(item.transform.position.x, this.downPositionYAfterWin, 0);
            float timeToMove = this.timeCalc.calcTime(item.transform.position, targetPosition);
            if (timeToMove > maxTime)
            {
                maxTime = timeToMove;
            }
            item.transform.DOMoveY(this.downPositionYAfterWin, timeToMove).SetEase(Ease.Linear);
        }

        yield return new WaitForSeconds(maxTime + 0.01f);

        this.grid.gameObject.SetActive(false);

        yield return new WaitForSeconds(this.endGameWaitTime);
        EndGameGood();
    }

    private void EndGameGood()
    {
        Debug.Log("end game good");
        this.die(EduMathWordGameEnd.PLAYER_WIN);
    }

    /// <summary>
    /// UP and DOWN read two cells on one side of a position, and UP_DOWN reads one above and one
    /// below; the horizontal three work the same way along the row.
    /// </summary>
    enum CheckDirection {UP, DOWN, UP_DOWN, LEFT, RIGHT, LEFT_RIGHT}
}

/// <summary>
/// Base class for candies. Crush reads its fields for matching and gravity, and subclasses supply
/// the visual reactions.
/// </summary>
public abstract class CrushCandyElement : MonoBehaviour {
    /// <summary>
    /// position is the cell the candy is counted in; target is the cell Update will move it to, and
    /// the two are equal at rest.
    /// </summary>
    public Point position;
    public bool matchable, movable;
    public int type;

    public Point target;

    public bool isFalling;
    public bool isBlocking;

    /// <summary>
    /// Set when a swap will complete a match; isMatch ignores the candy until doneFall clears it.
    /// </summary>
    public bool willMoveToMatch;

    public abstract void Explode();

    public abstract void Selected();
    public abstract void UnSelected();

    /// <summary>
    /// Crush checks this only for bottom-row candies and stops tracking those that return true.
    /// </summary>
    public abstract bool BottomedOut();

    public override string ToString()
    {
        return "Type=" + type + " Location=" + position.ToString();
    }
}
