/*
 * Input command that plays one note. It looks up the sound id in the KeyboardModel's SoundNotes
 * and returns one PlayNoteOC. It is never kept in history, and any other model gets an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class PlayNoteIC : InputCommand
{
    private string note;

    public PlayNoteIC(string note)
    {
        this.note = note;
    }

    public override bool IsCommandForHistory()
    {
        return false;
    }

    protected override List<OutputCommand> Execute(Model model)
    {
        if (model is KeyboardModel)
        {
            var outputCommands = new List<OutputCommand>();

            string soundId = string.Empty;
            // No clip is loaded, so PlayNoteOC always receives null here.
            AudioClip clip = null;
            // The key is "Note_" plus the lowercased note, e.g. "C4" becomes "Note_c4".
            soundId = (model as KeyboardModel).SoundNotes["Note_" + note.ToLower()].GetAvailableSoundId();

            outputCommands.Add(new PlayNoteOC(soundId, clip));

            return outputCommands;
        }

        return new List<OutputCommand>();
    }
}
