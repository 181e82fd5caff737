/*
 * Marks a picture as side or bad and keeps its original parent and position.
 */
using UnityEngine;

public class PictureController : MonoBehaviour {

    public bool isSidePicture = false;

    public bool isBadPicture = false;

    public Transform originalParent;    

    public Vector3 originalPosition = Vector3.zero;
}
