using System.Collections.Generic;
using System.Linq;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A serializable object that holds children of one type keyed by their id. A child added
    /// with an id already present replaces the earlier one.
    /// </summary>
    public class SerializableContainer<T> : SerializableObject where T : SerializableObject
    {
        private Dictionary<int, T> m_children = new Dictionary<int, T>();

        [NoSerialization]
        public Dictionary<int, T> children
        {
            get { return m_children; }
        }

        [NoSerialization]
        public int count
        {
            get { return m_children.Count; }
        }

        public void Add(T child)
        {
            m_children[child.id] = child;
        }

        public override void Add(SerializableObject child)
        {
            if (child is T)
            {
                Add((T)child);
            }
            else
            {
                base.Add(child);
            }
        }

        /// <summary>
        /// Null when no child has that id.
        /// </summary>
        public T GetById(int id)
        {
            T child;
            return m_children.TryGetValue(id, out child) ? child : null;
        }

        public bool DeleteChildById(int id)
        {
            return m_children.Remove(id);
        }

        public void ClearChildren()
        {
            m_children.Clear();
        }

        public virtual void Clear()
        {
            ClearChildren();
        }

        public List<int> GetChildrenIds()
        {
            var ids = m_children.Keys.ToList();
            ids.Sort();
            return ids;
        }

        /// <summary>
        /// -1 when the container is empty.
        /// </summary>
        public int GetMinId()
        {
            return m_children.Count == 0 ? -1 : m_children.Keys.Min();
        }

        /// <summary>
        /// -1 when the container is empty.
        /// </summary>
        public int GetMaxId()
        {
            return m_children.Count == 0 ? -1 : m_children.Keys.Max();
        }

        /// <summary>
        /// The smallest id above the given one, or -1 when there is none. For ids 1, 2, 3 the next
        /// of 3 is -1 and the next of 1 is 2.
        /// </summary>
        public int GetNextChildId(int id)
        {
            var next = m_children.Keys.Where(key => key > id);
            return next.Any() ? next.Min() : -1;
        }

        /// <summary>
        /// The largest id below the given one, or -1 when there is none.
        /// </summary>
        public int GetPrevChildId(int id)
        {
            var prev = m_children.Keys.Where(key => key < id);
            return prev.Any() ? prev.Max() : -1;
        }
    }
}
