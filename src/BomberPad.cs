using UnityEngine;

/// <summary>
/// A pad of the bomber grid; the characters standing on it are its children.
/// </summary>
public class BomberPad : MonoBehaviour
{
    public enum PadType
    {
        Gray,
        Green,
        Open,
    };

    public PadType padType;
    public bool hasFire;

    public BomberCharacter[] getCharacters()
    {
        return GetComponentsInChildren<BomberCharacter>();
    }
}
