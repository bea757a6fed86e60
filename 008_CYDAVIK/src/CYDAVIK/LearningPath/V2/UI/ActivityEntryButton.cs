/*
 * Turns a click on the attached Button into a NavigationEventRequestedSC that carries the
 * Inspector-set m_randomURL, sent through the Synapse Transmitter.
 */
using CYDAVIK.LearningPath.V2;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CYDAVIK.LearningPath.V2.UI
{
	[RequireComponent(typeof(Button))]
	//=============================================
	public class ActivityEntryButton : MonoBehaviour
	{
		
		//--------------------------
		// Editor Fields
		[SerializeField]
		private string 		m_randomURL;

        //---------------------------
        internal void OnEnable()
        {
            this.GetComponent<Button>().onClick.AddListener(OnButtonClick);
        }

        internal void OnDisable()
        {
            // Removing the listener on disable keeps re-enabling from registering OnButtonClick
            // twice and sending two signals per click.
            this.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        }

		private void OnButtonClick()
		{
			// A null or empty URL makes the click do nothing.
			if(!string.IsNullOrEmpty(m_randomURL)) {
				var url = m_randomURL;

				CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC(url));
			}
		}
    }
}
