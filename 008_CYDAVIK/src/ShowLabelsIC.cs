/*
 * Input command that passes the show or hide flag to one ShowLabelsOC for a KeyboardModel. It
 * stays out of history; other models get no output.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;

public class ShowLabelsIC : InputCommand
{
    private bool m_on;

    public ShowLabelsIC(bool on)
    {
        m_on = on;
    }

    public override bool IsCommandForHistory()
    {
        return false;
    }

    protected override List<OutputCommand> Execute(Model model)
    {
        if (model is KeyboardModel)
        {
            var commands = new List<OutputCommand>();
            commands.Add(new ShowLabelsOC(m_on));
            return commands;
        }

        return new List<OutputCommand>();
    }
}
