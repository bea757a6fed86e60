/*
 * Navigation command naming a page to show, with optional parameters. It also carries the previous
 * page and parameters, so ReverseThisCommand can send a back command to them. GroupedPagesLoader
 * fills m_lastPage when it handles the command.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

public class LoadPageSC : NavigationEventRequestedSC
{
    public string m_page;

    public string m_lastPage;

    public Dictionary<string, string> m_parameters = new Dictionary<string, string>();

    public Dictionary<string, string> m_lastParameters = new Dictionary<string, string>();

    public LoadPageSC() { }

    /// <summary>
    /// Passing no parameters leaves m_parameters null rather than empty. The page name is also
    /// stored as m_scene.
    /// </summary>
    public LoadPageSC(string pageName, Dictionary<string, string> parameters = null, bool isBackAction = false)
    {
        m_page = pageName;
        m_parameters = parameters;
        m_isBackAction = isBackAction;
        m_scene = pageName;
    }

    public override void ReverseThisCommand()
    {
        // Sends a new command flagged as a back action. If m_lastPage was never filled, the page
        // name is null.
        Transmitter.instance.Send(new LoadPageSC(m_lastPage, m_lastParameters, true));
    }

}
