/*
 * Offline analytics event kinds stored in a byte; Invalid is zero, so a default value is Invalid.
 */
namespace CYDAVIK.OfflineExperience.V2.Analytics
{
	public enum OfflineAnalyticsEventType : byte
    {
        Invalid = 0,
		StartActivity,
		EndActivity,
		CancelActivity,
		DeeplinkClicked,
		OpenMoreApps,
		OfflineLogout,
		ParentGateSuccess
	}
}
