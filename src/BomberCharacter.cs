using UnityEngine;

/// <summary>
/// A character standing on a bomber pad; a flame that reaches it kills it.
/// </summary>
public class BomberCharacter : MonoBehaviour
{
    public void Kill()
    {
        Destroy(gameObject);
    }
}
