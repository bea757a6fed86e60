/*
 * Text abstraction for view labels: text and colour, plus MaxLines and RefreshDumpKeyAndTranslate.
 */
using UnityEngine;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IText
    {
        string Text { get; set; }
        Color Color { get; set; }
        void MaxLines(int lines);
        void RefreshDumpKeyAndTranslate();
    }
}
