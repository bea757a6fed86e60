/*
 * Base class for ticket machine buttons. AttachToTM stores the machine and its data and then calls
 * ConnectToTM, which subscribes taps to OnPointerDidClick and holds to PlaySound; OnDestroy
 * removes both subscriptions. Subclasses set m_soundId in Awake and override GetAnalyticsID and
 * the click.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
    public class TicketMachineButtonController : PointerEventHandler
    {
        protected TicketMachine m_ticketMachine;
        protected TicketMachineData m_tmData;

        protected string m_soundId = string.Empty;

        protected virtual void ConnectToTM()
        {
            OnTapAction += OnPointerDidClick;
            OnHoldAction += PlaySound;
        }

        protected virtual void DisconnectFromTM()
        {
            OnTapAction -= OnPointerDidClick;
            OnHoldAction -= PlaySound;
        }

        public void AttachToTM(TicketMachine tm)
        {
            m_ticketMachine = tm;
            m_tmData = tm.ticketMachineData;
            ConnectToTM();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            DisconnectFromTM();
        }

        protected virtual void OnPointerDidClick()
        {
            // Finds the machine again on every tap, so clicks don't depend on the reference stored
            // by AttachToTM. Subclasses that call base first see fresh data.
            m_ticketMachine = TicketMachine.Find();
            m_tmData = m_ticketMachine.ticketMachineData;

            m_ticketMachine.TabClicked();

            string analyticsID = GetAnalyticsID();

            // The base GetAnalyticsID returns null, so a subclass that doesn't override it logs a
            // null id.
            AnalyticsReceiver.instance.LogClickEvent(analyticsID, null);
        }

        protected virtual void PlaySound()
        {
            m_ticketMachine.PlaySound(m_soundId);
        }

        protected virtual string GetAnalyticsID()
        { 
            return null;
        }
    }
}
