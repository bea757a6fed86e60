using System.Collections.Generic;
using System;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// Basic version of associating an attribute with a piece edge
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EdgesAttributes<T>
    {
        protected T[] m_edges;

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgesAttributes{T}"/> class.
        /// </summary>
        public EdgesAttributes()
        {
            // One slot per EdgeEnum value, so the array length follows the enum; adding an edge to
            // the enum grows every instance.
            m_edges = new T[Enum.GetValues(typeof(EdgeEnum)).Length];
        }

        /// <summary>
        /// Checks whether the requested <see cref="EdgeEnum"/> corresponds to a valid index
        /// </summary>
        /// <param name="edge"></param>
        /// <exception cref="IndexOutOfRangeException">The <see cref="EdgeEnum"/> supplied is not a legitimate value on the enum base list</exception>
        private void CheckIndex(EdgeEnum edge)
        {
            // The cast means any int can be passed as an EdgeEnum, so the range is checked against
            // the array, not the enum's declared names.
            if (((int)edge < 0) || ((int)edge >= m_edges.Length))
            {
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Indexer that checks that the value in the internal array
        /// </summary>
        /// <param name="edge"></param>
        /// <returns></returns>
        public T this[EdgeEnum edge]
        {
            get
            {
                CheckIndex(edge);
                return m_edges[(int)edge];
            }
            set
            {
                CheckIndex(edge);
                m_edges[(int)edge] = value;
            }
        }

        /// <summary>
        /// Returns an enumeration of all the values in the <see cref="EdgeEnum"/>
        /// </summary>
        public IEnumerable<EdgeEnum> AllEdges
        {
            get
            {
                // Yields in the enum's declared order, not by index, and is independent of the
                // stored values.
                foreach (EdgeEnum edge in Enum.GetValues(typeof(EdgeEnum)))
                {
                    yield return edge;
                }
            }
        }
    }
}
