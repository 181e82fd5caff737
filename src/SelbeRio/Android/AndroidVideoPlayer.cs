/*
 * A MonoBehaviour holding references for a video screen (continue, restart and back buttons and a
 * countdown sprite sequence), plus private config, settings, base URL and count fields.
 */
using UnityEngine;
using SelbeRio.Data;
using DG.Tweening;
using SelbeRio.Interface;
using SelbeRio.Interface.Navigation;
using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.Sound;

namespace SelbeRio.Android {
	public class AndroidVideoPlayer : MonoBehaviour {
		
		/// <summary>
		/// Names three error cases: no video, and no internet for download or for playback.
		/// </summary>
		public enum VideoErrorType : int {
			NO_VIDEO,
			NO_INTERNET_FOR_DOWNLOAD,
			NO_INTERNET_FOR_PLAYBACK
		}
		
		private string URL_BASE;
		
		private MovieConfig config;
		private ISettings settings;
		
		private int count;
		
		public MouseEventSystem continueButton;
		public MouseEventSystem restartButton;
		public MouseEventSystem backButton;
		
		public SimpleSpriteSequence countdownText;
		
		
	}
	
}
