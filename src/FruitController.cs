/*
 * Holds references to a fruit's puff effect, whole body and halves.
 */
using UnityEngine;

public class FruitController : MonoBehaviour
{
    public GameObject puffEffect;
    public GameObject fullFruit;
    public GameObject[] halfFruits;
}
