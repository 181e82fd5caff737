/*
 * An empty MonoBehaviour that has no fields or methods.
 */
using UnityEngine;
using SelbeRio.Data;
using SelbeRio.Interface;
using DG.Tweening;

namespace SelbeRio.Android {
    public class VideoDownloader : MonoBehaviour {
    }
}
