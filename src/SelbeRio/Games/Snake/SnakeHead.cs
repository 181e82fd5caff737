/*
 * Marks the head segment; it adds nothing to SnakeElement.
 */
using UnityEngine;


namespace SelbeRio.Games.Snake
{
    public class SnakeHead : SnakeElement {

	
	}
}
