/*
 * Holds a block's grid point and whether the snake can eat it.
 */
using UnityEngine;
using SelbeRio.Visual;

namespace SelbeRio.Games.Snake
{
	public class SnakeBlock : MonoBehaviour {

		public bool eatable;
		public Point position;
	}
}
