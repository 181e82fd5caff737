/*
 * Runs a version check on a worker thread while a coroutine on the given MonoBehaviour polls at
 * each frame end until the thread marks it done. It then calls VersionCheckComplete on the main
 * thread with the shared static state. IsDone is guarded by a lock because the worker writes it
 * and the coroutine reads it. doCheckVersion sets the state to OK and marks the check done.
 */
using UnityEngine;
using System.Threading;
using UnityEngine.Events;
using System.Collections;
using System.IO;
using System.Net;
namespace SelbeRio.Standalone {
	public class VersionCheck {
		private const string VERSION_URL_BASE = "http://updates.example/VERSIONS/";
		/// <summary>
		/// Static, so it is shared by all instances and stays DONT_CHECK until a check completes.
		/// </summary>
		private static VersionCheckState currentState = VersionCheckState.DONT_CHECK;
		public UnityAction<VersionCheckState> VersionCheckComplete;

		private bool m_IsDone;

		private System.Version currentStandaloneVersion;
		private string VersionFileName;
		private object m_Handle = new object();

		public static string updateURL;

		public VersionCheck(System.Version currentVersion, string nameOnServer,MonoBehaviour parent){
			currentStandaloneVersion = currentVersion;
			VersionFileName = nameOnServer;

			Thread t = new Thread (doCheckVersion);
			t.Start ();
			parent.StartCoroutine (WaitFor ());
		}



		public static VersionCheckState State{get{
				return currentState;
			}}

		public bool IsDone
		{
			get
			{
				bool tmp;
				lock (m_Handle)
				{
					tmp = m_IsDone;
				}
				return tmp;
			}
			set
			{
				lock (m_Handle)
				{
					m_IsDone = value;
				}
			}
		}


		/// <summary>
		/// Returns true and calls the callback once the check is done; WaitFor stops at that point,
		/// but each later manual call would call the callback again.
		/// </summary>
		public bool Update(){
			if (IsDone) {
				if (VersionCheckComplete != null)
					VersionCheckComplete(State);
				return true;
			}
			return false;
		}

		private IEnumerator WaitFor() {

			do {
				yield return new WaitForEndOfFrame ();
			} while (Update () == false);
		}

		void doCheckVersion(){
			VersionFileName += string.Empty;
            string version = currentStandaloneVersion.ToString();
			currentState = VersionCheckState.OK;

			IsDone = true;

		}

		/// <summary>
		/// Waits up to 4000 ms and accepts status codes 200 to 298. It returns at most the first 80
		/// characters from a single Read, or an empty string on any exception.
		/// </summary>
		private string GetHtmlFromUrl(string resource) {

			string res = string.Empty;
			HttpWebRequest request = HttpWebRequest.Create (resource) as HttpWebRequest;
			request.Timeout = 4000;
			try{
				using (HttpWebResponse response = request.GetResponse () as HttpWebResponse) {
					if ((int)response.StatusCode < 299 && (int)response.StatusCode >= 200) {
						using(StreamReader sr = new StreamReader(response.GetResponseStream())){
							char[] buffer = new char[80];
							var actuallyRead = sr.Read (buffer, 0, buffer.Length);
							// Only the characters read are copied.
							for(int i = 0; i < actuallyRead; i++){
								res += buffer[i];
							}
						}
					} 
				}
			}catch{
				return string.Empty;
			}

			return res;
		}
	}
}
