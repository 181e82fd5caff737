using UnityEngine;

namespace SelbeRio.Interface.Navigation
{
    /// <summary>
    /// The screen shown while the Navigator loads a scene.
    /// </summary>
    public class LoadingScreen : MonoBehaviour
    {
    }
}
