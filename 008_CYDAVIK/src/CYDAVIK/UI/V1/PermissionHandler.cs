/*
 * Translates permission result codes "0" to "3" into MicrophoneStatus values and stores them on
 * MobilePluginControl.instance. It runs as one scene-wide instance, registered in Awake.
 */
using UnityEngine;

namespace CYDAVIK.UI.V1 {

    /*
     * This sample demonstrates handling permissions on Android.
     * It is based upon: http://developer.android.com/training/permissions/requesting.html
     */
    public class PermissionHandler : MonoBehaviour
    {
        public const string ENUMERATE_APPS = "constellation_app_enumerate_apps";

        public static PermissionHandler instance { get; private set; }

        private void Awake()
        {
            if ( instance != null )
            {
                Destroy( this );
                return;
            }

            instance = this;
        }

        public void OnPermissionResult( string value ) {
            // Results that arrive before MobilePluginControl exists are dropped, not queued.
            if ( MobilePluginControl.instance == null ) {
                return;
            }

            // Any other string, null included, leaves the stored permission unchanged.
            if ( value == "0" ) {
                Debug.Log("OnPermissionResult ALLOW");
                MobilePluginControl.instance.permission = MicrophoneStatus.ALLOW;

            } else if ( value == "1" ) {
                Debug.Log("OnPermissionResult DENY");
                MobilePluginControl.instance.permission = MicrophoneStatus.DENY;

            } else if ( value == "2" ) {
                Debug.Log("OnPermissionResult DENY_WITH_NEVER_ASK");
                MobilePluginControl.instance.permission = MicrophoneStatus.DENY_WITH_NEVER_ASK;

            } else if ( value == "3" ) {
                Debug.Log("OnPermissionResult AUTO_DENY");
                MobilePluginControl.instance.permission = MicrophoneStatus.AUTO_DENY;
            }
        }
    }
}
