/*
 * Holds one tile's grid cell, layer, symbol group and whether clicks count.
 */
using SelbeRio.Visual;
using UnityEngine;

public class TileController : MonoBehaviour
{
    public int x;
    public int y;
    public int layer;
    [ReadOnly]
    public int symbol;

    public bool clickable = true;
}
