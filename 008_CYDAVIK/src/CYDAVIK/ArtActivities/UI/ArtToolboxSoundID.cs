/*
 * String keys for toolbox voiceovers. ToolPanel passes the tool entries to ArtToolBox.PlayVO, and
 * ColorSoundInfo forwards whatever id it holds. Only the string values are sent, so renaming a
 * field changes nothing, while changing a value changes the id that goes out. The field named
 * EREASER holds "eraser".
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.ArtActivities.UI
{
    [Serializable]
    public class ArtToolboxSoundID
    {
        public const string LEFTHANDED  = "lefthanded";
        public const string RIGHTHANDED = "righthanded";
        public const string FREECOLORING = "freecoloring";
        public const string WITHINTHELINES = "colorwithinthelines";
        public const string COLORFILL = "colorfill";
        public const string BLACKANDWHITE = "blackandwhite";
        public const string ALLCOLORS = "allcolors";

        public const string CLEAR = "clear";
        public const string UNDO = "undo";
        public const string DONE = "done";

        /// <summary>
        /// ToolPanel maps tool indices 0–5 to PENCIL, FELTTIP, BRUSH, MARKER, CRAYON and EREASER in
        /// that order.
        /// </summary>
        public const string BRUSH = "brush";
        public const string CRAYON = "crayon";
        public const string EREASER = "eraser";
        public const string FELTTIP = "felttip";
        public const string MARKER = "marker";
        public const string PENCIL = "pencil";


        public const string RED = "red";
        public const string ORANGE = "orange";
        public const string YELLOW = "yellow";
        public const string GREEN = "green";
        public const string BLUE = "blue";
        public const string PURPLE = "purple";
        public const string BROWN = "brown";
        public const string BEIGE = "beige";
    }
}
