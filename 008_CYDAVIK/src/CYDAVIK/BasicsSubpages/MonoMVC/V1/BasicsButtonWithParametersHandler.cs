/*
 * Parameter button handler registered under the name BasicsButtonWithParameters that also tracks
 * holds: OnHold raises RollOverState and OnButtonUp clears it, letting SubpageView ignore a click
 * that ends a hold.
 */
using CYDAVIK.Core.V1.Forms;
using UnityEngine;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Utils;
using UnityEngine.EventSystems;
using BestHTTP.JSON;
using CYDAVIK.BasicsSubpages.V1;
using UnityEngine.UI;

namespace CYDAVIK.BasicsSubpages.MonoMVC.V1
{
	[ButtonHandlerClassAttribute("BasicsButtonWithParameters")]
	public class BasicsButtonWithParametersHandler : ButtonWithParametersHandler
	{
		private bool m_rollOverState;
		public bool RollOverState { get { return m_rollOverState; } }

		public override void OnHold(GameObject sender)
		{
			base.OnHold(sender);
			m_rollOverState = true;
		}

		public override void OnButtonUp(GameObject sender)
		{
			base.OnButtonUp(sender);
			m_rollOverState = false;
		}
	}
}
