/*
 * Stores a snake segment's grid point, its previous point and the segment ahead.
 */
using UnityEngine;
using SelbeRio.Visual;

namespace SelbeRio.Games.Snake
{
	public class SnakeElement : MonoBehaviour {
		
		public Point position;
		public Point prevPosition;
	
		public SnakeElement prevElement;
	}
}
