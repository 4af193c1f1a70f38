/*
 * A priority queue: Dequeue gives the item with the lowest priority, and among equal priorities the
 * one queued first.
 */
using System.Collections.Generic;

namespace DALROVIK.Util.Queue
{
    public class DALROVIKQueue<T>
    {
        /// <summary>
        /// SortedDictionary enumerates keys in ascending order, so its first bucket holds the
        /// lowest priority, and each Queue keeps first-in order among equal priorities.
        /// </summary>
        private SortedDictionary<int, Queue<T>> items = new SortedDictionary<int, Queue<T>>();

        public int Count { get; private set; }

        public void Enqueue(T item, int priority)
        {
            Queue<T> bucket;
            if (!items.TryGetValue(priority, out bucket))
            {
                bucket = new Queue<T>();
                items.Add(priority, bucket);
            }
            bucket.Enqueue(item);
            Count++;
        }

        /// <summary>
        /// Takes the first bucket and returns inside the loop, so the dictionary is never
        /// enumerated after it changes. Empty buckets are removed, so the first bucket is never
        /// empty. Enqueue(a,5), Enqueue(b,2), Enqueue(c,2) dequeues b, then c, then a.
        /// </summary>
        public T Dequeue()
        {
            foreach (KeyValuePair<int, Queue<T>> bucket in items)
            {
                T item = bucket.Value.Dequeue();
                if (bucket.Value.Count == 0)
                {
                    items.Remove(bucket.Key);
                }
                Count--;
                return item;
            }
            // Reached only when no bucket remains.
            throw new System.InvalidOperationException("The queue is empty.");
        }
    }
}
