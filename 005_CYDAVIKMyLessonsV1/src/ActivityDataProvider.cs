/*
 * A List of activity models that also serves them to a pooled scroll rect: NumItems reports Count
 * and GetModel indexes the list.
 */
using System.Collections.Generic;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// List of activities; NumItems always equals Count.
    /// </summary>
    public class ActivityDataProvider<T> : List<T>, IActivityDataProvider<T> where T : IPooledScrollRectDataModel
    {
        public int NumItems { get { return Count; } }

        /// <summary>
        /// Indexes the list directly, so an index outside 0 to Count - 1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public T GetModel(int index)
        {
            return this[index];
        }
    }
}
