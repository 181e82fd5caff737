/*
 * Names the partner tile whose symbol and pictures are set to match this one's.
 */
using UnityEngine;

public class TilePair : MonoBehaviour
{
    public TileController tilePair;
}
