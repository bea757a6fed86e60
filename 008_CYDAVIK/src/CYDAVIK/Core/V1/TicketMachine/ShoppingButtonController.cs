/*
 * A ticket machine button whose tap requests navigation to the scene named in m_shoppingPlaza. It
 * hides itself, once wired to the machine, when that scene is blacklisted.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.TicketMachine
{
    public class ShoppingButtonController : TicketMachineButtonController
    {
        /// <summary>
        /// Serialized so the Inspector can change the target scene. The same name drives both the
        /// navigation and the blacklist check.
        /// </summary>
        [SerializeField]
        private string m_shoppingPlaza = "ShoppingPlaza";

        private void Awake()
        {
            m_soundId = "goshopping";
        }

        protected override void OnPointerDidClick()
        {
            base.OnPointerDidClick();

            NavigationEventRequestedSC navigationEvent = new NavigationEventRequestedSC(m_shoppingPlaza, new Dictionary<string, string>(), false);
            Transmitter.instance.Send(navigationEvent);
        }

        protected override string GetAnalyticsID()
        {
            return "native ticket machine:native go shopping";
        }

        protected override void ConnectToTM()
        {
            base.ConnectToTM();

            if (Scenes.SceneChecker.instance.IsBlacklisted(m_shoppingPlaza))
            {

                gameObject.SetActive(false);
            }
        }
    }
}
