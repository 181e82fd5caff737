/*
 * A pipe piece keeps pairs of 2D box colliders, each pair being the two openings of one passage.
 * getExitCollider maps an entrance opening to its partner, and getColision finds the first opening
 * whose bounds overlap a given collider.
 */
using SelbeRio.GameUtil;
using System.Xml.Serialization;
using UnityEngine;

public class Pipe : MonoBehaviour
{
    public ColliderPair[] colliders;

    public bool interactive;

    public PipeElement parentElement;


    #region functions

    public BoxCollider2D getExitCollider(BoxCollider2D entrance, bool isEndPipe = false)
    {
        // An end pipe always exits through the first pair's col1, whatever the entrance.
        if (isEndPipe)
        {
            return colliders[0].col1;
        }
        foreach(ColliderPair cP in colliders)
        {
            if(cP.col1 == entrance)
            {
                return cP.col2;
            }
            else if (cP.col2 == entrance)
            {
                return cP.col1;
            }
        }
        // null when the entrance belongs to no pair.
        return null;
    }

    public PipePathCollision getColision(BoxCollider2D toTest)
    {
        // Pairs are checked in array order and col1 before col2; null colliders are skipped.
        foreach (ColliderPair cP in this.colliders)
        {
            if (cP.col1 != null)
            {
                if (cP.col1.bounds.Intersects(toTest.bounds))
                {
                    return new PipePathCollision(cP.col1, this);
                }
            }
            if (cP.col2 != null)
            {
                if (cP.col2.bounds.Intersects(toTest.bounds))
                {
                    return new PipePathCollision(cP.col2, this);
                }
            }
        }
        return null;
    }

    #endregion

    #region classes

    [System.Serializable]
    public struct ColliderPair
    {
        public BoxCollider2D col1;
        public BoxCollider2D col2;
    }
    #endregion
}
