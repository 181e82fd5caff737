using UnityEngine;
using SelbeRio.Interface.Chapters;
using SelbeRio.Data;
using SelbeRio.Interface;
using SelbeRio.Interface.Contents;
using DG.Tweening;

namespace SelbeRio.Android {
    public class VideoDownloader : MonoBehaviour {
    }
}
