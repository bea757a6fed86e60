using System.Collections.Generic;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// List of lesson groups; NumItems always equals Count.
    /// </summary>
    public class LessonDataProvider<T> : List<T>, ILessonModelProvider<T> where T : IPooledScrollRectDataModel
    {
        public int NumItems { get { return Count; } }

        public T GetModel(int index)
        {
            return this[index];
        }
    }
}
