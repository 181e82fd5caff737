/*
 * Looks up scene objects by name among the assigned items and switches on numbered children of a
 * given transform.
 */
using UnityEngine;

public class DesertController : MonoBehaviour
{
    public Transform leftShelfTransform;
    public GameObject[] leftShelfItems;
    public GameObject[] items;

    /// <summary>
    /// Returns the first entry in items whose name equals the argument exactly, or null when none
    /// does or items is empty.
    /// </summary>
    public GameObject GetItemByName(string itemNameToCheck)
    {
        GameObject itemObject = null;
        foreach(GameObject gameObj in items)
        {
            if(gameObj.name == itemNameToCheck)
            {
                itemObject = gameObj;
                break;
            }
        }

        return itemObject;
    }

    /// <summary>
    /// Only ever activates; the child at index is never switched off here.
    /// </summary>
    public void SetActiveStarOrPlanet(Transform item, int index)
    {
        item.GetChild(index).gameObject.SetActive(true);
    }
}
