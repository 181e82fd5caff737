// Stand-in for the 2DxFX sprite effect _2dxFX_GrayScale (global namespace): a component whose presence and enabled flag say the sprite is shown in grey; nothing is drawn.
using UnityEngine;

public class _2dxFX_GrayScale : MonoBehaviour {
}
