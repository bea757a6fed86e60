/*
 * Starts Unity crash reporting when this component awakes, passing the app version.
 */
using UnityEngine;
using UnityEngine.CrashLog;

public class UnityCrashLog : MonoBehaviour {

	void Awake () {
		CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", Application.version, "DalneTia cn");
	}
}
