using System;
using System.Collections.Generic;
using System.Collections;

namespace ExternalClasses.Util
{
    public class PriorityQueue<T> : IEnumerable<T>
    {
        /// <summary>
        /// After every add the list is kept sorted in ascending order by the comparer. A null
        /// comparer falls back to Comparer&lt;T&gt;.Default.
        /// </summary>
        protected List<T> queue;
        private IComparer<T> comparer;

        /// <summary>
        /// Gets the number of items in the queue.
        /// </summary>
        public int Count
        {
            get { return queue.Count; }
        }

        /// <summary>
        /// Creates a new priority queue with the specified initial 
        /// capacity and comparer.  Use the comparer to provide a custom
        /// way to sort the queue items.
        /// </summary>
        /// <param name="capacity"></param>
        /// <param name="comparer"></param>
        public PriorityQueue(int capacity, IComparer<T> comparer)
        {
            queue = new List<T>(capacity);
            this.comparer = comparer;
        }

        /// <summary>
        /// Adds an item to the queue.
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(T item)
        {
            queue.Add(item);
            // The whole list is re-sorted on every add. List.Sort is not stable, so items that
            // compare equal may swap places.
            queue.Sort(comparer);
        }

        /// <summary>
        /// Removes the item with the minimum value.
        /// </summary>
        /// <returns></returns>
        public T DequeueMin()
        {
            return Dequeue(0);
        }

        /// <summary>
        /// Removes the item with the maximum value.
        /// </summary>
        /// <returns></returns>
        public T DequeueMax()
        {
            // On an empty queue the index is -1, and DequeueMin and DequeueMax both throw
            // ArgumentOutOfRangeException.
            return Dequeue(Count - 1);
        }

        private T Dequeue(int index)
        {
            // The list is re-sorted before removal, so items whose sort keys changed after
            // insertion are still taken from the correct end.
            queue.Sort(comparer);
            T item = queue[index];
            queue.RemoveAt(index);
            return item;
        }

        /// <summary>
        /// Adds the range of items to the queue.
        /// </summary>
        /// <param name="values"></param>
        public void EnqueueRange(IEnumerable<T> values)
        {
            queue.AddRange(values);
            queue.Sort(comparer);
        }

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates in the current sorted order. Adding or removing items during enumeration
            // throws.
            return queue.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return queue.GetEnumerator();
        }

        #endregion
    }
}
