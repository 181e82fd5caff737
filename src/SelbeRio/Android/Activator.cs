/*
 * Runs license activation and activation checks against a remote service. Each request is an
 * HTTPLoader coroutine started on the MonoBehaviour given to the constructor. Activate sends a key
 * with either the device identifier or a user ID, and checkActivation asks whether those
 * identifiers are already activated. The JSON replies are turned into the static lastStatus, and
 * ActivationStatusChanged then reports it. A check may first move an IMEI activation over to the
 * user ID, and it reports only after that request returns.
 */
using UnityEngine;
using UnityEngine.Events;
using SelbeRio.Data;
using SimpleJSON;



namespace SelbeRio.Android {
	public class Activator {
		
		/// <summary>
		/// The enum name is sent as the type query value, so IMEI identifies by device and USER by
		/// user ID.
		/// </summary>
		public enum AuthType : int{
			IMEI,
			USER
		}
		
		public enum Status : int{
			ACTIVATED,
			DEMO,
			ERROR
		}
		
		/// <summary>
		/// Static, so it is shared by every Activator. It starts as ERROR and changes only when a
		/// reply arrives without an error and parses.
		/// </summary>
		public static Status lastStatus = Status.ERROR;
		
		/// <summary>
		/// Every request runs as a coroutine on this component, so it has to stay alive until the
		/// callbacks fire.
		/// </summary>
		private MonoBehaviour drmManager;

		public string packageName;
		/// <summary>
		/// These hold the results of the two check requests. The load callbacks fill them, and
		/// checkResults reads them to tell whether the needed replies have arrived.
		/// </summary>
		private HTTPLoader.HTTPResult resultIMEI;
		private HTTPLoader.HTTPResult resultUser;
		
		/// <summary>
		/// Set by Activate and returned as-is by getMeta, so after an activation attempt getMeta no
		/// longer recomputes it.
		/// </summary>
		private string activationMeta = string.Empty;

		public Activator(MonoBehaviour drm) {
			this.packageName =  SelbeRio.Interface.ProductConfig.getInstance().PACKAGE_NAME;
			drmManager = drm;
		}
		
		
		public event UnityAction<Status, Activator> ActivationStatusChanged;
		
		/// <summary>
		/// Returns the fixed string "0", which every IMEI-type request sends as the identifier.
		/// </summary>
		public string getIMEI() {
			string IMEI = "0";
			return IMEI;
		}

		/// <summary>
		/// Takes the segment after the last dot, so "a.b.c" gives "c". A name with no dot is
		/// returned whole.
		/// </summary>
		private string getSoftMinorId() {
			string[] packageParts = packageName.Split('.');
			return packageParts[packageParts.Length-1];
		}

		/// <summary>
		/// As written it returns an empty string, which leads the callers to take the IMEI branch.
		/// </summary>
		public string getUserId() {
			string userData = string.Empty;
			try {
				userData = string.Empty;
			} catch {
				
			}
			return userData;
		}
		
		/// <summary>
		/// Picks USER auth when a user ID exists and IMEI otherwise, builds the request URL,
		/// records the meta string and starts the request. The result arrives later in
		/// activationLoadComplete.
		/// </summary>
		public void Activate(string key) {
			
			AuthType authType;
			
			string IMEI = getIMEI();
			string userData = getUserId();
			
			if (userData != string.Empty) {
				authType = AuthType.USER;
			} else {
				authType = AuthType.IMEI;
			}
			
			string auth;
			if (authType == AuthType.IMEI) {
				auth = IMEI;
			} else {
				auth = userData;
			}
			
			HTTPLoader loader;
			if (authType == AuthType.IMEI) {
				activationMeta = "IMEI(" + IMEI + "," + getSoftMinorId() + ")";
				// The logged URL shows asterisks where the key goes, so the key itself does not
				// reach the log.
				Debug.Log("http://activation.example/scripts/android/activate.php?type=" + authType.ToString() + "&auth=" + auth + "&key=***" + "&package=" + packageName);
				loader = new HTTPLoader("http://activation.example/scripts/android/activate.php?type=" + authType.ToString() + "&auth=" + auth + "&key=" + key + "&package=" + packageName);
			} else {
				// USER requests also carry the IMEI as auth2.
				Debug.Log("http://activation.example/scripts/android/activate.php?type=" + authType.ToString() + "&auth=" + auth + "&key=***" + "&auth2=" + IMEI + "&package=" + packageName);
				loader = new HTTPLoader("http://activation.example/scripts/android/activate.php?type=" + authType.ToString() + "&auth=" + auth + "&key=" + key + "&auth2=" + IMEI + "&package=" + packageName);
				activationMeta = "USER(" + auth + "," + getSoftMinorId() + ")";
			}
			
			// The handler is attached before the coroutine starts, so it is in place when load
			// raises LoadComplete.
			loader.LoadComplete += this.activationLoadComplete;
			drmManager.StartCoroutine(loader.load());
		}

		/// <summary>
		/// Builds the same "TYPE(id,minor)" format as Activate, for example "IMEI(0,c)", when no
		/// activation has run yet.
		/// </summary>
		public string getMeta() {
			if (!string.IsNullOrEmpty(activationMeta)) {
				return activationMeta;
			} else {
				AuthType authType;
				
				string IMEI = getIMEI();
				string userData = getUserId();

            	if (userData != string.Empty) {
					authType = AuthType.USER;
				} else {
					authType = AuthType.IMEI;
				}
				
				string auth;
				if (authType == AuthType.IMEI) {
					auth = IMEI;
					return "IMEI(" + auth + "," + getSoftMinorId() + ")";
				} else {
					auth = userData;
					return "USER(" + auth + "," + getSoftMinorId() + ")";
				}
			}
		}

		/// <summary>
		/// An error string, an "error" key or a parse or cast failure leaves lastStatus unchanged.
		/// Otherwise "success" picks ACTIVATED or DEMO.
		/// </summary>
		private void activationLoadComplete(HTTPLoader loader, HTTPLoader.HTTPResult result) {
			if (string.IsNullOrEmpty(result.error)) {
				JSONClass resp;
				try {
					resp = (JSONClass)SimpleJSON.JSON.Parse(result.content);
					if (!resp.m_Dict.ContainsKey("error")) {
						if (resp["success"].AsBool) {
							lastStatus = Status.ACTIVATED;
						} else {
							lastStatus = Status.DEMO;
						}
					}
				} catch {
				}
			}
			// Raised even when the request failed, so listeners then receive the previous status.
			if (ActivationStatusChanged != null) ActivationStatusChanged(lastStatus, this);
		}

		/// <summary>
		/// Always checks the IMEI, and also checks the user ID when one exists. Both replies meet
		/// in checkResults, which runs once per completed request.
		/// </summary>
		public void checkActivation() {
			HTTPLoader loaderIMEI = new HTTPLoader("http://activation.example/scripts/android/check.php?type="+AuthType.IMEI.ToString() + "&auth=" + getIMEI() + "&package=" + packageName);
			
			loaderIMEI.LoadComplete += this.IMEILoadComplete;
			drmManager.StartCoroutine(loaderIMEI.load());
			
			string userData = getUserId();
			if (userData != string.Empty) {
				HTTPLoader loaderUser = new HTTPLoader("http://activation.example/scripts/android/check.php?type="+AuthType.USER.ToString() + "&auth=" + userData + "&package=" + packageName);
				loaderUser.LoadComplete += this.UserLoadComplete;
				drmManager.StartCoroutine(loaderUser.load());
			}
		}
		private void IMEILoadComplete(HTTPLoader loader, HTTPLoader.HTTPResult result) {
			resultIMEI = result;
			checkResults();
		}
		private void UserLoadComplete(HTTPLoader loader, HTTPLoader.HTTPResult result) {
			resultUser = result;
			checkResults();
		}
		/// <summary>
		/// With no user ID the IMEI reply alone decides. With a user ID it waits until both replies
		/// are stored. A transport error, an "error" key or a parse failure sets isError, which
		/// keeps the old status but still notifies.
		/// </summary>
		private void checkResults() {
			
			string userData = getUserId();
			bool isActive = false;
			bool isError = false;
			bool wasChecked = false;
			
			if (userData == string.Empty) {
				if (resultIMEI != null) {
					wasChecked = true;
					if (!string.IsNullOrEmpty(resultIMEI.error)) {
						isError = true;
					} else {
						try {
							JSONClass response = (JSONClass)SimpleJSON.JSON.Parse(resultIMEI.content);
							if (response.m_Dict.ContainsKey("error")) {
								isError = true;
							} else {
								if (response["activated"].AsBool) {
									isActive = true;
								}
							}
						} catch {
							isError = true;
						}
					}
				}
			} else {
				if (resultIMEI != null && resultUser != null) {
					if (!string.IsNullOrEmpty(resultIMEI.error) || !string.IsNullOrEmpty(resultUser.error)) {
						wasChecked = true;
						isError = true;
					} else {
						wasChecked = true;
						try {
							JSONClass response = (JSONClass)SimpleJSON.JSON.Parse(resultUser.content);
							if (response.m_Dict.ContainsKey("error")) {
								isError = true;
							} else {
								// An activated user ID wins outright. Only if it is not activated
								// does the IMEI reply get consulted.
								if (response["activated"].AsBool) {
									isActive = true;
								} else {
									
									response = (JSONClass)SimpleJSON.JSON.Parse(resultIMEI.content);
									if (response.m_Dict.ContainsKey("error")) {
										isError = true;
									} else {
										if (response["activated"].AsBool) {
											isActive = true;
											if (userData != string.Empty) {
												// The IMEI is activated but the user ID is not, so
												// the activation with that ID is switched to USER.
												// wasChecked is cleared so that reactivationLoaded
												// sends the notification instead.
												reActivate(response["ID"].AsInt, AuthType.USER, userData);
												wasChecked = false;
											}
										}
									}
									
								}
							}
						} catch {
							isError = true;
						}
					}
				}
			}
			// Listeners are called only once a decision exists. The first of two user-mode
			// callbacks returns here silently.
			if (wasChecked) {
				if (!isError) {
					if (isActive) {
						lastStatus = Status.ACTIVATED;
					} else {
						lastStatus = Status.DEMO;
					}
				}
				if (ActivationStatusChanged != null) ActivationStatusChanged(lastStatus, this);
			}
		}

		/// <summary>
		/// Asks the service to change the stored activation with this ID to the given type and auth
		/// value.
		/// </summary>
		private void reActivate(int ID, AuthType type, string auth) {
			HTTPLoader loader = new HTTPLoader("http://activation.example/scripts/android/changeType.php?ID=" + ID.ToString() + "&type=" + type.ToString() + "&auth=" + auth);
			loader.LoadComplete += this.reactivationLoaded;
			drmManager.StartCoroutine(loader.load());
		}

		/// <summary>
		/// Sets ACTIVATED and notifies without looking at the reply or its error.
		/// </summary>
		private void reactivationLoaded(HTTPLoader loader, HTTPLoader.HTTPResult result) {
			lastStatus = Status.ACTIVATED;
			if (ActivationStatusChanged != null) ActivationStatusChanged(lastStatus, this);
		}
	}
	
}
