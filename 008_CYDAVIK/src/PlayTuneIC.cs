/*
 * Input command that wraps a song's info in a single PlayTuneOC when the model is a KeyboardModel.
 * It stays out of history, and any other model gets an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class PlayTuneIC : InputCommand
{
    private JsonSongInfo m_musicEntry;

    public PlayTuneIC(JsonSongInfo musicEntry)
    {
        m_musicEntry = musicEntry;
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
            commands.Add(new PlayTuneOC(m_musicEntry));
            return commands;
        }

        return new List<OutputCommand>();
    }
}
