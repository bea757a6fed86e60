using System.Collections;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Utils
{
    /// <summary>
    /// One-to-one pairs looked up from either side; filled with a collection initializer,
    /// { { first, second }, ... }. An unknown value throws KeyNotFoundException.
    /// </summary>
    public class TwoWayMap<T1, T2> : IEnumerable<KeyValuePair<T1, T2>>
    {
        private readonly Dictionary<T1, T2> m_firstToSecond = new Dictionary<T1, T2>();
        private readonly Dictionary<T2, T1> m_secondToFirst = new Dictionary<T2, T1>();

        /// <summary>
        /// A value already in the map on either side throws ArgumentException.
        /// </summary>
        public void Add(T1 first, T2 second)
        {
            m_firstToSecond.Add(first, second);
            m_secondToFirst.Add(second, first);
        }

        public T2 GetSecond(T1 first)
        {
            return m_firstToSecond[first];
        }

        public T1 GetFirst(T2 second)
        {
            return m_secondToFirst[second];
        }

        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator()
        {
            return m_firstToSecond.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
