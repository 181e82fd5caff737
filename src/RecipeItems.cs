/*
 * Holds one recipe variant's needed and optional item objects, read by
 * RecipeController.SetupRecipe.
 */
using UnityEngine;

public class RecipeItems : MonoBehaviour
{
    public GameObject[] neededItems;
    public GameObject[] optionalItems;
}
