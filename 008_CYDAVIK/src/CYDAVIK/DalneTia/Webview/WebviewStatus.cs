/*
 * Webview display states. Hidden is 0, so it is the default value.
 */
namespace CYDAVIK.DalneTia.Webview
{
	public enum WebviewStatus
	{
		Hidden = 0,
		WebviewSceneVisible = 1,
		WebviewPopupVisible = 2,
		WebviewVideo = 3,
	}
}
