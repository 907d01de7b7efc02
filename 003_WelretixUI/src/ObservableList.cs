/*
 * A list wrapper that raises events when items enter or leave. Every operation forwards to a
 * private List<T>. Add and Insert raise OnItemAdded after storing the item. RemoveAt, a successful
 * Remove and Clear raise OnItemRemoved. The indexer setter raises nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welretix.UI
{
    public class ObservableList<T> : IList<T>
    {
        //This defines the implementation of an OnItemAdded event so objects can add methods as event listeners
        public delegate void ItemAddedHandler(T newItem);
        public event ItemAddedHandler OnItemAdded;

        //This defines the implementation of an OnItemRemoved event so objects can add methods as event listeners
        public delegate void ItemRemovedHandler(T removedItem);
        /// <summary>
        /// Handlers run while the item is still in the list during Clear, but after removal for
        /// RemoveAt and Remove.
        /// </summary>
        public event ItemRemovedHandler OnItemRemoved;

        private List<T> m_data = new List<T>();

        #region IList<T> Members

        public int IndexOf(T item)
        {
            return m_data.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            m_data.Insert(index, item);
            if (OnItemAdded != null)
                OnItemAdded(item);
        }

        public void RemoveAt(int index)
        {
            // Read the item before removing it so the event can pass it on; an out-of-range index
            // throws here, before any change or event.
            T itemRemoved = m_data[index];
            m_data.RemoveAt(index);
            if (OnItemRemoved != null)
                OnItemRemoved(itemRemoved);
        }

        public T this[int index]
        {
            get
            {
                return m_data[index];
            }
            set
            {
                // Replacing an element raises neither event, so listeners are not told the old
                // value left.
                m_data[index] = value;
            }
        }

        #endregion

        #region ICollection<T> Members

        public void Add(T item)
        {
            m_data.Add(item);
            if (OnItemAdded != null)
                OnItemAdded(item);
        }

        public void Clear()
        {
            // Each item is reported once, in list order, before the list is emptied; an empty list
            // raises nothing.
            foreach (T item in m_data)
            {
                if (OnItemRemoved != null)
                    OnItemRemoved(item);
            }
            m_data.Clear();
        }

        public bool Contains(T item)
        {
            return m_data.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_data.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return m_data.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(T item)
        {
            bool bRemoved = m_data.Remove(item);
            // List.Remove drops only the first equal item, so with duplicates one event fires and
            // the others stay.
            if (bRemoved)
            {
                if (OnItemRemoved != null)
                    OnItemRemoved(item);
            }
            return (bRemoved);
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return m_data.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_data.GetEnumerator();
        }
        #endregion
    }
}
