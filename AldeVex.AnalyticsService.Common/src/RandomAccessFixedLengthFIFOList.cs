using System;
using System.Collections.Generic;

namespace AldeVex.AnalyticsService.Common {
    /// <summary>
    /// Every member except Capacity locks on this instance; Count and AtCapacity read the list
    /// without the lock, so their answers may already be stale.
    /// </summary>
    public class RandomAccessFixedLengthFIFOList<T> {
        #region Member Fields
        private uint mCapacity; // The fixed maximum number of entries; the length of the list.
        private LinkedList<T> mFIFO; // The Guts of the container class.
        #endregion

        #region Accessors and Mutators
        public uint Capacity { get { return mCapacity; } }
        public uint Count { get { return (uint)mFIFO.Count; } }
        /// <summary>
        /// Uses &gt;= rather than == so it stays true even when a zero capacity lets the list grow.
        /// </summary>
        public bool AtCapacity { get { return mFIFO.Count >= mCapacity; } }
        public T this[int index] {
            get {
                // This assert only runs in debug builds; in release an empty list or an
                // out-of-range index returns default(T) instead of throwing.
                System.Diagnostics.Debug.Assert(mFIFO.Count > 0, "Cannot get from an empty list.");

                T retval = default(T);
             
                lock (this) {
                    if (index >= 0 && index < mFIFO.Count) { // Security check.
                        LinkedList<T>.Enumerator ptr = mFIFO.GetEnumerator();
                        int count = 0;

                        // The post-increment runs MoveNext index + 1 times, e.g. index 2 moves
                        // three times and lands on the third item from the head.
                        while (count++ <= index) { // Move to the specified index.
                            ptr.MoveNext();
                        }

                        retval = ptr.Current;

                        ptr.Dispose();
                    }
                }

                return retval;
            }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public RandomAccessFixedLengthFIFOList(uint capacity) {
            mCapacity = capacity;
            mFIFO = new LinkedList<T>();
        }

        /// <summary>
        /// Add an item to the back of the FIFO and drop an item off the front if the
        /// FIFO is at capacity.
        /// </summary>
        public void PushBack(T item) {
            lock (this) {
                // Checks equality, not >=, so a capacity of 0 never evicts and the list grows
                // without bound.
                if (mFIFO.Count == mCapacity) { // Pop from front first.
                    mFIFO.RemoveFirst();
                }

                mFIFO.AddLast(new LinkedListNode<T>(item));
            }
        }

        /// <summary>
        /// Returns the head of the FIFO.
        /// </summary>
        public T PopFront() {
            // PopFront throws when the list is empty, because First is then null.
            T retval;

            lock (this) {
                retval = mFIFO.First.Value;
                mFIFO.RemoveFirst();
            }

            return retval;
        }

        public void Remove(T item) {
            lock (this) {
                // Contains and Find each scan the list; only the first matching item is removed.
                if (mFIFO.Contains(item)) {
                    LinkedListNode<T> index = mFIFO.Find(item);
                    mFIFO.Remove(index);
                }
            }
        }

        public bool Contains(T item) {
            bool retval;

            lock (this) {
                retval = mFIFO.Contains(item);
            }
            return retval;
        }

        /// <summary>
        /// Return the head item of the list without removing it.
        /// </summary>
        public T PeekHead() {
            T retval = default(T);

            lock (this) {
                if (mFIFO.Count > 0) {
                    retval = mFIFO.First.Value;
                }
            }

            return retval;
        }

        /// <summary>
        /// Return the tail item of the list without removing it.
        /// </summary>
        public T PeekTail() {
            T retval = default(T);

            lock (this) {
                if (mFIFO.Count > 0) {
                    retval = mFIFO.Last.Value;
                }
            }

            return retval;
        }

        /// <summary>
        /// Clear all items off the list.
        /// </summary>
        public void Clear() {
            lock (this) {
                mFIFO.Clear();
            }
        }

        /// <summary>
        /// Returns an array of the list, starting from head.
        /// </summary>
        public T[] ToArray() {
            // An empty list returns null rather than an empty array, so callers must check for
            // null.
            T[] retval = null;

            lock(this) {
                if (mFIFO.Count > 0) {
                    retval = new T[mFIFO.Count];
                    mFIFO.CopyTo(retval, 0);
                }
            }

            return retval;
        }
    }
}
