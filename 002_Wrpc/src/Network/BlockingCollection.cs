/*
 * Queues items across threads: Add enqueues under a lock and signals an auto-reset event, and
 * TryTake drains every queued item at once, waiting on that event while the queue is empty.
 */
using System.Collections.Generic;
using System.Threading;

namespace Network
{
    public class BlockingCollection<T>
    {
        private readonly Queue<T> _queue;
        /// <summary>
        /// Auto-reset: each wait it satisfies resets it. Several Adds before a wait leave one
        /// signal, and one drain then collects all of their items.
        /// </summary>
        private readonly AutoResetEvent _newItemEvent = new AutoResetEvent(false);

        public BlockingCollection()
        {
            _queue = new Queue<T>();
        }

        public void Add(T item)
        {
            lock (_queue)
            {
                _queue.Enqueue(item);
                _newItemEvent.Set();
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, and returns true once at least one
        /// item has moved.
        /// </summary>
        public bool TryTake(List<T> items)
        {
            while (true)
            {
                // A timeout of -1 is infinite, so this blocks until the lock is held.
                bool isLock = Monitor.TryEnter(_queue, -1);

                if (isLock)
                {
                    if (_queue.Count > 0)
                    {
                        while (_queue.Count > 0)
                        {
                            items.Add(_queue.Dequeue());
                        }

                        Monitor.Exit(_queue);

                        return true;
                    }

                    // The lock is released before waiting so that Add can enter and set the event.
                    Monitor.Exit(_queue);

                    if (!_newItemEvent.WaitOne())
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
