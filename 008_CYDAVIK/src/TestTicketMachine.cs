/*
 * A test driver for the ticket machine. InvokeTM parses a ticket count from a UI Text, builds
 * TicketMachineData with sample values and, after the end of the frame, broadcasts it as a
 * TicketMachineDataSC message. ChangeLanguage alternates between two languages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using Core.Localization.LinguaFranca.Runtime;

using CYDAVIK.Core.V1.Utils;

public class TestTicketMachine : MonoBehaviour
{
    [SerializeField]
    private Text m_numberOfTickets;

    private bool m_languageFlag = false;

    IEnumerator Start()
    {
        // Only waits one second and then finishes; nothing else happens at startup.
        yield return new WaitForSeconds(1.0f);
    }

    public void InvokeTM()
    {
        int numberOfTickets = 0;

        // Text that can't be parsed leaves the count at 0.
        int.TryParse(m_numberOfTickets.text, out numberOfTickets);

        TicketMachineData ticketMachineData = new TicketMachineData()
        {
            numberOfTickets = numberOfTickets,
            continueImg = string.Empty,
            continueSound = string.Empty,
            continueUrl = string.Empty,
            currentCid = 5251,
            moreImage = string.Empty,
            moreSound = string.Empty,
            moreText = "More Songs",
            moreUrl = string.Empty
        };
        StartCoroutine(CallTicketMachine(ticketMachineData));
    }

    private IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
    {
        // The data is sent at the end of the current frame rather than during the click handler.
        yield return new WaitForEndOfFrame();

        TicketMachineDataSC ticketMachineDataSC = new TicketMachineDataSC(ticketMachineData);
        CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send<TicketMachineDataSC>(ticketMachineDataSC);

        yield return null;
    }

    public void ChangeLanguage()
    {
        // The flag starts false, so the first call selects zh_CN and the next selects en_US.
        TranslationManager.instance.SelectLanguage(m_languageFlag ? Language.en_US : Language.zh_CN);

        m_languageFlag = !m_languageFlag;
    }
}
