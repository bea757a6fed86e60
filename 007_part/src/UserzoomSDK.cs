/*
 * Keeps one scene object alive whose instance methods each forward their arguments unchanged to
 * the matching static method. Awake renames the object, keeps it across scene loads and stores the
 * first instance in the static field. Later instances only log an error and stay alive. The static
 * methods have empty bodies, so every call returns with no effect in this code.
 */
using UnityEngine;
using System;

public class UserzoomSDK : MonoBehaviour
{
	/// <summary>
	/// Set by the first component to run Awake; later ones leave it unchanged.
	/// </summary>
	public static UserzoomSDK instance;
	private const String APPTAG = "YOUR_USERZOOM_APP_TAG";

	void Awake()
	{
	    name = "UserzoomSDK";
		DontDestroyOnLoad (transform.gameObject);

	    // A second component still persists after logging, because DontDestroyOnLoad already ran.
	    if (instance == null)
	        instance = this;
	    else
	        Debug.LogError("multiple UserZoomSDK instances");

		Debug.Log ("<color=orange>UserZoom Awake()</color>");
	}

	/// <summary>
	/// Values rise with severity, and Silent sits far above Error.
	/// </summary>
	public enum LogLevel {Verbose = 20, Info = 30, Warning = 40, Error = 50, Silent = 1000 };

	#region Near-Native Class Methods

	public static void init(string tag) { }

	public static void show(string tag) { }

	public static void clearExpirationData() { }

	public static void finalizeStudy() { }

	public static void sendEvent(string e1, string e2, string e3) { }

	public static void blockRecord(bool block) { }

	public static void addCustomVar(String key, String value) { }

	public static void clearCustomVars() { }

	public static void _setLogLevel(LogLevel logLevel) { }

	public static void launchInvitationLink(String url) { }

	#endregion

	#region Instance Methods

	public void Init(string tag) { 
		init(tag); 
	}

	public void Show(string tag) {	
		show(tag); 
	}

	public void ClearExpirationData() { 
		clearExpirationData(); 
	}

	public void FinalizeStudy() {
		finalizeStudy(); 
	}

	public void SetLogLevel(LogLevel _loglevel) { 
		_setLogLevel(_loglevel);
	}

	public void SendEvent (string event1, string event2, string event3) {
		sendEvent (event1, event2, event3);
	}

	public void BlockRecord (bool block) {
		blockRecord(block);
	}

	public void AddCustomVar(String key, String value) {
		addCustomVar(key, value);
	}

	public void ClearCustomVars() {
		clearCustomVars ();
	}

	public void LaunchInvitationLink (String url) {
		launchInvitationLink(url);
	}

	#endregion
}
