/*
 * Shows the highlight object while the mouse is over this object's collider, hiding it on exit.
 */
using UnityEngine;

public class FormController : MonoBehaviour
{
    public GameObject highlight;

    private void OnMouseEnter()
    {
        highlight.SetActive(true);
    }

    private void OnMouseExit()
    {
        highlight.SetActive(false);
    }
}
