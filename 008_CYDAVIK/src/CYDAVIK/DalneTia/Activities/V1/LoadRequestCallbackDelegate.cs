/*
 * Callback signature that receives the BundleLoadRequest that raised it.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
	public delegate void LoadRequestCallbackDelegate(BundleLoadRequest sender);
}
