/*
 * Flags a grid letter as still readable, or its readability locked.
 */
using UnityEngine;

public class LetterController : MonoBehaviour
{
    public bool dontChangeReadProperty = false;
    public bool canBeRead = true;
}
