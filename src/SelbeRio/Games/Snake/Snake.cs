/*
 * Runs a grid-based snake game in which Render reparents each element and block under the grid
 * cell at its point, so a cell's child count marks it as occupied. Update turns keyboard and
 * on-screen button input into a pending direction, steps one cell every moveSpeedInSeconds, then
 * renders. A step into an empty cell moves each element into its predecessor's previous point. A
 * block there goes to Hit: an eatable one grows the snake and, in ONE_BY_ONE mode, spawns a new
 * block, while any other block ends the game like a wall.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRio.Visual;
using SelbeRio.GameUtil;

namespace SelbeRio.Games.Snake
{
	public class Snake : MonoBehaviour {

		public SnakeMobileInputButton[] mobileInputIndicators;

		public List<SnakeElement> snake = new List<SnakeElement>();

		public BlockGeneratioModes blockGenerationMode;
		public float blockGenerationInterval;

		public float moveSpeedInSeconds;
		public List<SnakeBlock> blocksToGenerate = new List<SnakeBlock>();
		public List<SnakeBlock> blocks = new List<SnakeBlock>();

		public Point startPosition;
		public int startElementCount;

		/// <summary>
		/// Step applied per move; the input mapping gives up (-1,0), down (1,0), left (0,-1) and
		/// right (0,1).
		/// </summary>
		public Point direction = new Point(0, 1);

		public GridRep grid;
		public SnakeElement snakeBodyPrefab;

		public bool isDead = false;

		private float lastMove;
		private Randomizer blockRandom;
		/// <summary>
		/// Turn picked since the last step; Move applies and clears it, so only the last accepted
		/// key before a step counts.
		/// </summary>
		private Point inputDirection = null;

		protected virtual void Start() 
		{
			foreach (SnakeMobileInputButton btn in mobileInputIndicators)
			{
				btn.gameObject.SetActive(true);
			}
			
			// With a single block type, addBlock always uses index 0, so no randomizer is needed.
			// Otherwise draws run 1 … Count and addBlock takes one off for the list index.
			if (blocksToGenerate.Count > 1)
			{
				blockRandom = Randomizer.CreateRandomizer<GameUtil.RandomizerRules.SemiRandom>(1, blocksToGenerate.Count);
			} else
			{
				Debug.LogWarning("Could not create Randomizer, min and max would be equal");
			}

			initGame();
		}

		protected virtual void initGame() 
		{
			isDead = false;

			direction = new Point(0, 1);

			// The head's previous point lies one step in +y, and each added element continues that
			// line, so start (5,5) gives body (5,6), (5,7) and so on. Direction is then set to
			// (0,-1) so the first step leads away from the body.
			snake[0].position = startPosition;
			snake[0].prevPosition = startPosition + direction;

			for (int i = 0; i < startElementCount ; i++) 
			{
				this.addElementToEnd();
			}
			
			this.direction = new Point(0, -1);
			this.lastMove = Time.time;

			if (blockGenerationMode == BlockGeneratioModes.ONE_BY_ONE)
			{
				// Rendered first, so the snake's cells count as taken.
				this.Render();
				this.addBlock();
			}

		}
		
		protected virtual void resetGame() 
		{
			Debug.Log ("resetInitGame");

			// Only the head survives for reuse. DestroyImmediate frees the cells at once, so the
			// new placement in initGame sees them empty.
			for (int i = 1; i < snake.Count; i++) 
			{
				DestroyImmediate (snake[i].gameObject);
			}

            List<SnakeElement> tmp = new List<SnakeElement>();

            tmp.Add(snake[0]);

            snake = tmp;

			foreach (SnakeBlock block in blocks) 
			{
				DestroyImmediate(block.gameObject);
			}

			blocks = new List<SnakeBlock>();

			this.initGame();
		}
		
		public void addBlock() 
		{
			if (blocksToGenerate.Count == 1)
			{
				this.addBlock(0);
			} else 
			{
				// For example, with three block types a draw of 3 selects blocksToGenerate[2].
				this.addBlock(blockRandom.getRandom(false) - 1);
			}
		}

		public void addBlock(int blockIndex) 
		{
			bool canAdd = false;

			Point addPoint = null;

			SnakeBlock newBlock = Instantiate<SnakeBlock> (blocksToGenerate [blockIndex]);
			
			newBlock.name = "block" + blocks.Count;

			// Retries random points until a cell has no children. Only objects Render has already
			// parented count as taken, so blocks added since the last Render can share a cell.
			while (!canAdd) 
			{
				canAdd = true;
				
				addPoint = grid.getRandomPoint ();
				
				if (grid [addPoint.x] [addPoint.y].transform.childCount != 0) {
					canAdd = false;
				}

			}
			
			newBlock.position = addPoint;
            blocks.Add(newBlock);

			// Hidden until Render activates it and parents it under its cell.
			newBlock.gameObject.SetActive(false);
		}
		
		public void addElementToEnd() 
		{
			SnakeElement newElem = Instantiate<SnakeElement>(snakeBodyPrefab);
			SnakeElement lastElem = snake[snake.Count - 1];

			newElem.prevElement = lastElem;
			
			// The new tail sits on the old tail's previous point and extends one more cell the
			// same way: an old tail at (5,6) with previous (5,7) gives a new one at (5,7) with
			// previous (5,8).
			newElem.position = lastElem.prevPosition;
			newElem.prevPosition = newElem.position - (lastElem.position - lastElem.prevPosition);
			
			snake.Add(newElem);
		}

		protected void Update() 
		{
			if (this.isDead) 
			{
				return;
			}

			this.CheckInput();
			
			// The timer restarts at the current time rather than adding the interval, so a long
			// frame yields one step, not several.
			if (this.lastMove + this.moveSpeedInSeconds <= Time.time) 
			{
				this.lastMove = Time.time;

				this.Move();
			}

			if (!this.isDead) 
			{
				this.Render();
			}

		}

		protected void CheckInput() {

            bool keyLeftDown = false;
            bool keyRightDown = false;
            bool keyUpDown = false;
            bool keyDownDown = false;

            foreach (SnakeMobileInputButton btn in mobileInputIndicators)
            {
                keyLeftDown |= btn.pressed && btn.buttonDirection == SnakeMobileInputButton.Direction.LEFT;
                keyRightDown |= btn.pressed && btn.buttonDirection == SnakeMobileInputButton.Direction.RIGHT;
                keyUpDown |= btn.pressed && btn.buttonDirection == SnakeMobileInputButton.Direction.UP;
                keyDownDown |= btn.pressed && btn.buttonDirection == SnakeMobileInputButton.Direction.DOWN;
            }

            // Letter keys count only on the frame they go down, while arrows and buttons count
            // while held. A turn must be perpendicular to the current direction, so while moving
            // (0,-1) only up and down are taken.
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || keyLeftDown) {
				if (this.direction.y == 0) {
					this.inputDirection = new Point(0, -1);
				}
			}
			
			if (Input.GetKeyDown(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || keyRightDown) {
				if (this.direction.y == 0) {
					this.inputDirection = new Point(0, 1);
				}
			}
			
			if (Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || keyUpDown) {
				if (this.direction.x == 0) {
					this.inputDirection = new Point(-1, 0);
				}
			}
			
			if (Input.GetKeyDown(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || keyDownDown) {
				if (this.direction.x == 0) {
					this.inputDirection = new Point(1, 0);
				}
			}
		}
		
		protected void Move() {

			if (this.inputDirection != null) {

				this.direction = this.inputDirection;
				this.inputDirection = null;
			}
			
			bool collisionHappened = false;
			
			Point targetPoint = snake [0].position + this.direction;
			
			bool canMoveInDirection = false;
			
			if (grid.isNeighbor(snake[0].position, targetPoint)) {
				
				GameObject go = grid[targetPoint.x][targetPoint.y];
				
				// An occupied cell without a SnakeBlock, such as a body element, leaves both flags
				// false, so HitWall ends the game. The same happens when grid.isNeighbor rejects
				// the target.
				if (go.transform.childCount == 0) {
					
					canMoveInDirection = true;
					
				} else 
				{
					
					SnakeBlock obs = go.GetComponentInChildren<SnakeBlock>();
					
					if (obs != null) {
						if (obs.eatable) 
						{
							// block is eatable so you can move there!
							canMoveInDirection = true;
						}
						
						Hit(obs);
						
						collisionHappened = true;
						
					}
					
				}
				
			}
			
			if (canMoveInDirection) {
				
				// Ascending order matters: element i reads element i-1's prevPosition after it was
				// set to i-1's old point.
				snake[0].prevPosition = snake[0].position;
				snake[0].position = targetPoint;
				
				for (int i = 1; i < snake.Count; i++) 
				{
					snake[i].prevPosition = snake[i].position;
					snake[i].position = snake[i - 1].prevPosition;
				}
				
			} 
			else 
			{
				if (!collisionHappened)
				{
					this.HitWall();
				}
			}
		}
		
		protected virtual void HitWall() 
		{
			this.isDead = true;
		}

	
		protected virtual void Hit(SnakeBlock obstacle) 
		{
			
			if (obstacle.eatable) {
				
				this.addElementToEnd();

				// The new block is placed while the eaten one still fills the cell the head moves
				// into.
				if (this.blockGenerationMode == BlockGeneratioModes.ONE_BY_ONE)
				{
					this.addBlock();
				}

				this.blocks.Remove(obstacle);
				DestroyImmediate(obstacle.gameObject);
				
			} else 
			{
				this.HitWall();
			}
		}
		
		public enum BlockGeneratioModes {
			ONE_BY_ONE, INTERVAL
		}

		protected void Render() 
		{
			foreach (SnakeElement elem in snake) 
			{
				elem.gameObject.SetActive(true);
				
				elem.gameObject.transform.parent = grid [elem.position.x] [elem.position.y].transform;
				
				elem.gameObject.transform.localPosition = Vector3.zero;

			}
			
			foreach (SnakeBlock block in blocks) {
				
				block.gameObject.SetActive(true);
				
				block.gameObject.transform.parent = grid [block.position.x] [block.position.y].transform;
				
				block.gameObject.transform.localPosition = Vector3.zero;
			}
			
			// Head facing comes from its last step: x steps rotate by ±90, a (0,1) step mirrors
			// horizontally, and (0,-1) keeps the default.
			Point direction = snake[0].position - snake[0].prevPosition;
			
			snake[0].transform.eulerAngles = new Vector3(0, 0, 0);
			snake[0].transform.localScale = Vector3.one;
			
			if (direction == new Point(-1, 0)) 
			{
				snake[0].transform.eulerAngles = new Vector3(0, 0, -90);
			}
			
			if (direction == new Point(1, 0)) 
			{
				snake[0].transform.eulerAngles = new Vector3(0, 0, 90);
			}
			
			if (direction == new Point(0, 1)) 
			{
				snake[0].transform.localScale = new Vector3(-1, 1, 1);
			}
		}

	}
}
