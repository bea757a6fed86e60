using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;

namespace CYDAVIK.Art.V1.EndDialog
{
    /// <summary>
    /// Generic InputCommand for Drawing machines with panels that "wait" for the user to make a choice.
    /// When the dialog closes, it returns the given commands followed by a BlockDrawingInputOC.
    /// </summary>
    public class DialogClosedIC : InputCommand 
    {
    	/// <summary>
    	/// Commands returned when the dialog closes; a BlockDrawingInputOC(true, 0) is always
    	/// appended last.
    	/// </summary>
    	List<OutputCommand> m_commandList;
        public DialogClosedIC()
        {
    		m_commandList = new List<OutputCommand>();
    		m_commandList.Add(new BlockDrawingInputOC(true, 0));
        }

        public DialogClosedIC( params OutputCommand[] sendOnClose)
        {
            m_commandList = new List<OutputCommand>();
            for (var i = 0; i < sendOnClose.Length; ++i)
            {
                var oc = sendOnClose[i];
                // Null entries are skipped.
                if (oc != null)
                {
                    m_commandList.Add(oc);
                }
            }
            m_commandList.Add(new BlockDrawingInputOC(true, 0));
        }

        public DialogClosedIC(List<OutputCommand> sendOnClose)
        {
    		// The list passed in is used directly, so the caller's list also gains the block
    		// command.
    		m_commandList = sendOnClose;
    		if(m_commandList == null)
    		{
    			m_commandList = new List<OutputCommand>();
    		}
    		m_commandList.Add(new BlockDrawingInputOC(true, 0));
        }

    	protected override List<OutputCommand> Execute(Model modelBase)
    	{
    		return m_commandList;
    	}
        
    }
}
