/*
 * Asynchronous library service. The three data requests report through a success callback, and
 * their failure and timeout callbacks are optional and default to null. Image requests name one of
 * the APIDomain roots plus a relative path.
 */
namespace CYDAVIK.MyLibrary.V1.Services.Interfaces
{
	using System;
	using Payloads.Interfaces;
	using Texture2D = UnityEngine.Texture2D;

	/// <summary>
	/// Root selector whose three values pair by name with the CDN root URL getters on
	/// IWebServicesProviderWithCancel.
	/// </summary>
	public enum APIDomain
	{
		CDN_CONTENT_ROOT,
		CDN_ROOT,
		REAL_CDN_ROOT
	}

	public interface IMyLibraryAPIService
	{
		void GetBuildLibrary(Action<IBuildLibraryPayload> successCallback, Action failureCallback = null, Action timeoutCallback = null);
		void GetCategory(string categoryId, Action<IGetCategoriesPayload> successCallback, Action failureCallback = null, Action timeoutCallback = null);
		void GetUserCategories(Action<IGetUserCategoriesPayload> successCallback, Action failureCallback = null, Action timeoutCallback = null);
		void RequestImage(APIDomain domain, string relativeImagePath, Action<Texture2D> successCallback, Action<string> failureCallback);
		/// <summary>
		/// Takes the same four arguments as RequestImage, so a cancel call names the same domain,
		/// path and callbacks as the request it targets.
		/// </summary>
		void CancelImageRequest(APIDomain domain, string relativeImagePath, Action<Texture2D> successCallback, Action<string> failureCallback);
    }
}
