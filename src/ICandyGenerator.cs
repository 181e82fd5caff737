/*
 * Abstract source of candy prefabs that Crush clones to fill empty cells.
 */
using UnityEngine;

public abstract class ICandyGenerator : MonoBehaviour {

    public abstract CrushCandyElement getElement();
}
