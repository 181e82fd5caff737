using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;

/// <summary>
/// Grid of pad objects: finds the pad above, below, left or right of a pad, or null past the edge
/// (and for no pad).
/// </summary>
public class PadGrid : GridRep
{
    public BomberPad getAbove(BomberPad pad)
    {
        return getNext(pad, -1, 0);
    }

    public BomberPad getBelow(BomberPad pad)
    {
        return getNext(pad, 1, 0);
    }

    public BomberPad getToLeft(BomberPad pad)
    {
        return getNext(pad, 0, -1);
    }

    public BomberPad getToRight(BomberPad pad)
    {
        return getNext(pad, 0, 1);
    }

    private BomberPad getNext(BomberPad pad, int dx, int dy)
    {
        if (pad == null)
            return null;
        for (int x = 0; x < rows; x++)
        {
            for (int y = 0; y < cols; y++)
            {
                if (this[x][y] == pad.gameObject)
                {
                    Point next = new Point(x + dx, y + dy);
                    return isInside(next) ? this[next.x][next.y].GetComponent<BomberPad>() : null;
                }
            }
        }
        return null;
    }
}
