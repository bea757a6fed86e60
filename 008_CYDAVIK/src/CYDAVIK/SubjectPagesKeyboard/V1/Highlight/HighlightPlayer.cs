/*
 * Turns timed notes into keyboard highlights. Initialize queues the notes in the given order. Each
 * UpdateHighlights call first clears notes whose End has passed, then highlights and moves notes
 * whose Begin has passed, so the notes must be sorted by Begin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

namespace CYDAVIK.SubjectPagesKeyboard.V1.Highlight
{
    public class HighlightPlayer : MonoBehaviour
    {
        private Queue<JsonNote> m_notes;
        public KeyboardManager m_keyboardManager;

        private Queue<JsonNote> m_currentHighlightedNotes;

        public void Initialize(JsonNote[] notes)
        {
            m_notes = new Queue<JsonNote>(notes);
            m_currentHighlightedNotes = new Queue<JsonNote>();
            m_keyboardManager.ClearAllNotes();
        }

        public void Clear()
        {
            m_keyboardManager.ClearAllNotes();
        }

        public void UpdateHighlights(float time)
        {
            // Does nothing before Initialize has been called.
            if (m_notes == null)
            {
                return;
            }

            // Notes are removed only from the head, so a head note with a later End holds back the
            // notes queued behind it.
            while (m_currentHighlightedNotes.Count > 0 && m_currentHighlightedNotes.Peek().End < time)
            {
                m_keyboardManager.ClearHighlight(m_currentHighlightedNotes.Peek().Id);
                m_currentHighlightedNotes.Dequeue();
            }

            // The comparison is strict: a note beginning at 0.5 stays queued at time 0.5 and is
            // highlighted on the next frame.
            while (m_notes.Count > 0 && m_notes.Peek().Begin < time)
            {
                m_keyboardManager.HighlightKey(m_notes.Peek().Id);
                m_currentHighlightedNotes.Enqueue(m_notes.Dequeue());
            }
        }
    }
}
