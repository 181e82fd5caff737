/*
 * Lets the player drag a scene element with the mouse. While the button is held, the element and
 * each direct child that has a SpriteRenderer move to a sorting layer three numbers higher, and
 * releasing moves them back by the same step. Dragging follows the pointer in world space on the z
 * = 0 plane. It is skipped whenever mainScript.canClick is false, which HandController sets once
 * the run starts.
 */
using UnityEngine;
using SelbeRio.Visual;
using SelbeRio.Events;

public class ElementController : MonoBehaviour {

    public TheIncredibleMachine mainScript;
    private Transform thisTransform;
    private Vector3 mousePos;

    private void Start()
    {
        thisTransform = transform;
    }

    private void OnMouseDown()
    {
        SpriteRenderer thisSpr = null;

        try
        {
            thisSpr = gameObject.GetComponent<SpriteRenderer>();
        }
        catch { }
        if (thisSpr != null)
        {
            // Only the final character is read as the layer number, and it is raised by 3, so
            // foreground1 becomes foreground4 and the grabbed piece draws above the rest. The
            // current name must end in a digit for int.Parse to succeed.
            thisSpr.sortingLayerName = "foreground" + (int.Parse(thisSpr.sortingLayerName.Substring(thisSpr.sortingLayerName.Length - 1, 1)) + 3).ToString();
        }
        if (gameObject.transform.childCount > 0)
        {
            // Only direct children are visited, so deeper descendants keep their layer.
            foreach (Transform child in gameObject.transform)
            {
                SpriteRenderer childSpr = null;
                try
                {
                    childSpr = child.gameObject.GetComponent<SpriteRenderer>();
                }
                catch { }

                if (childSpr != null)
                {
                    childSpr.sortingLayerName = "foreground" + (int.Parse(childSpr.sortingLayerName.Substring(childSpr.sortingLayerName.Length - 1, 1)) + 3).ToString();
                }
            }
        }
    }

    private void OnMouseUp()
    {
        SpriteRenderer thisSpr = null;

        try
        {
            thisSpr = gameObject.GetComponent<SpriteRenderer>();
        }
        catch { }

        if (thisSpr != null)
        {
            // Subtracts the same 3 that OnMouseDown added, so foreground4 returns to foreground1.
            // The two handlers must stay paired.
            thisSpr.sortingLayerName = "foreground" + (int.Parse(thisSpr.sortingLayerName.Substring(thisSpr.sortingLayerName.Length - 1, 1)) - 3).ToString();
        }
        if (gameObject.transform.childCount > 0)
        {
            foreach (Transform child in gameObject.transform)
            {
                SpriteRenderer childSpr = null;
                try
                {
                    childSpr = child.gameObject.GetComponent<SpriteRenderer>();
                }
                catch { }

                if (childSpr != null)
                {
                    childSpr.sortingLayerName = "foreground" + (int.Parse(childSpr.sortingLayerName.Substring(childSpr.sortingLayerName.Length - 1, 1)) - 3).ToString();
                }
            }
        }
    }

    private void OnMouseDrag()
    {
        if (!mainScript.canClick) return;

        // Resets any scale to unit size but keeps horizontal mirroring. A negative x scale becomes
        // (-1, 1, 1), and anything else becomes (1, 1, 1).
        if (thisTransform.localScale.x >= 0)
        {
            if (thisTransform.localScale != Vector3.one)
            {
                thisTransform.localScale = Vector3.one;
            }
        }
        else
        {
            Vector3 newScale = new Vector3(-1, 1, 1);
            if (thisTransform.localScale != newScale)
            {
                thisTransform.localScale = newScale;
            }
        }

        mousePos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
        // Z is zeroed so the element stays on the 2D plane instead of taking the camera's depth.
        mousePos.z = 0;
        thisTransform.position = mousePos;

    }
}
