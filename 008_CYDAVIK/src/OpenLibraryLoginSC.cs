/*
 * Synapse command that carries a WindowsManager reference, null until the constructor sets it.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1;

public class OpenLibraryLoginSC : SynapseCommand
{
	public WindowsManager m_windowsManager = null;

	public OpenLibraryLoginSC(WindowsManager inWindowsManager)
	{
		m_windowsManager = inWindowsManager;
	}
}
