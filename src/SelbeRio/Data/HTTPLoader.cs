/*
 * Wraps a Unity WWW request. The constructors store a URL and an optional form, which makes the
 * request a POST. load is a coroutine that the caller must run with StartCoroutine. After the
 * request finishes and a further half-second wait, load raises LoadComplete with the text, or with
 * empty content and the error. When the static forceNoCache is set, the constructors append a
 * random r parameter so that each URL differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.GameUtil;
using SelbeRio.GameUtil.RandomizerRules;



namespace SelbeRio.Data {
	
	
	public class HTTPLoader {
		
		public class HTTPResult {
			public string content;
			public string error;
			public byte[] bytes;
			
			public HTTPResult(string _content, string _error, byte[] _bytes) {
				this.content = _content;
				this.bytes = _bytes;
				this.error = _error;
			}
			
		}
		
		public delegate void LoadCompleteListener(HTTPLoader loader, HTTPResult result);
		public event LoadCompleteListener LoadComplete;
		
		/// <summary>
		/// Read only inside the constructors, so changing it affects loaders created afterwards.
		/// </summary>
		public static bool forceNoCache = false;
		
		private WWWForm formData;
		private string url;

		public string address {
			get {
				return url;
			}
		}

        private WWW loader;

        public int loadedBytes {
            get {
                if (loader != null) {
                    return loader.bytesDownloaded;
                } else {
                    return 0;
                }
            }
        }

        public HTTPLoader(string address) {
            url = address;
            if (forceNoCache) {
                Randomizer random = Randomizer.CreateRandomizer<SemiRandom>(1, 10000);
                // The query separator is chosen from the existing URL, so "x.php?a=1" gets "&r=n"
                // and "x.php" gets "?r=n".
                if (url.Contains("?")) {
                    url = url + "&r=" + random.getRandom(false).ToString();
                } else {
                    url = url + "?r=" + random.getRandom(false).ToString();
                }
            }
        }
		public HTTPLoader(string address, WWWForm data) {
			url = address;
			if (forceNoCache) {
				Randomizer random = Randomizer.CreateRandomizer<SemiRandom>(1, 10000);
				if (url.Contains("?")) {
					url = url + "&r=" + random.getRandom(false).ToString();
				} else {
					url = url + "?r=" + random.getRandom(false).ToString();
				}
			}
			this.formData = data;
		}
		
		public IEnumerator load() {
			if (formData != null) {
				loader = new WWW(url, formData);
			} else {
				loader = new WWW(url);
			}
			yield return loader;
			yield return new WaitForSeconds(0.5f);
			if (LoadComplete != null) {
				// A null or empty error means success.
				if (loader.error == string.Empty || loader.error == null) {
					LoadComplete(this, new HTTPResult(loader.text, string.Empty, loader.bytes));
				} else {
					LoadComplete(this, new HTTPResult(string.Empty, loader.error, loader.bytes));
				}
			}
		}
		
		/// <summary>
		/// Raises LoadComplete from an existing WWW, passing its error through unchanged, and
		/// returns null.
		/// </summary>
		public object dispatchEvent(WWW loader) {
			LoadComplete(this, new HTTPResult(loader.text, loader.error, loader.bytes));
			return null;
		}
		
		
	}

}
