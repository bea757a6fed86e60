using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.UIServices.V1.Components;
using CYDAVIK.UIServices.V1;

namespace CYDAVIK.Core.V1.Scenes
{
	public class LoadWebviewPopupSC : SynapseCommand
	{
		/// <summary>
		/// Web - Login Dialogue only.
		/// </summary>
		/// <param name="inPopupURL">In popup URL.</param>
		public LoadWebviewPopupSC(string inPopupURL)
		{
			// continueToCookie is null in both constructors and has no setter outside the class.
			popupUrl = inPopupURL;
			continueToCookie = null;
			accountRedirectCookie = null;
		}

		/// <summary>
		/// Web - Challenge Popup
		/// </summary>
		/// <param name="inPopupURL">In popup URL.</param>
		/// <param name="inAccountRedirectCookie">In account redirect cookie.</param>
		public LoadWebviewPopupSC(string inPopupURL, string inAccountRedirectCookie)
		{
			// The account redirect cookie is the only thing that sets a challenge popup apart from
			// a login popup.
			popupUrl = inPopupURL;
			continueToCookie = null;
			accountRedirectCookie = inAccountRedirectCookie;
		}
		
		public string popupUrl { get; private set; }
		public string continueToCookie { get; private set; }
		public string accountRedirectCookie { get; private set; }

		public void ReverseThisCommand()
		{
		}
	}
}
