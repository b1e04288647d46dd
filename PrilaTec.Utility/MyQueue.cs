/*
 * Runs queued actions on background tasks in the order they were added, with at most maxCount
 * running at once. Add enqueues and calls StartNext, which starts items while fewer than maxCount
 * run. Each task, whether its action returns or throws, lowers the count and calls StartNext
 * again, so the next waiting item starts without a separate loop. The lock on _queue guards both
 * the queue and the running count, and errors from an action are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrilaTec.Utility
{
    /// <summary>
    /// Runs work items on background threads in the order they were added, at most maxCount at
    /// once. _queue holds the items not yet started.
    /// </summary>
    public class MyQueue
    {
        public Queue<KeyValuePair<Action<object>, object>> _queue = new Queue<KeyValuePair<Action<object>, object>>();

        /// <summary>
        /// Count of items started but not yet finished; read and changed only while holding the
        /// lock on _queue.
        /// </summary>
        private int running = 0;

        public int maxCount { get; set; }

        /// <summary>
        /// A maxCount of 1 runs items strictly one after another.
        /// </summary>
        public MyQueue() : this(1)
        {
        }

        public MyQueue(int maxCount)
        {
            this.maxCount = maxCount;
        }

        public void Add(Action<object> work, object arg)
        {
            lock (_queue)
            {
                _queue.Enqueue(new KeyValuePair<Action<object>, object>(work, arg));
            }
            StartNext();
        }

        /// <summary>
        /// Drops the items not yet started; running ones finish.
        /// </summary>
        public void Clear()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }

        private void StartNext()
        {
            lock (_queue)
            {
                // Example: with maxCount 2 and three items added while idle, two start here and
                // the third waits until a finishing task calls StartNext.
                while (running < maxCount && _queue.Count > 0)
                {
                    KeyValuePair<Action<object>, object> item = _queue.Dequeue();
                    running++;
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            item.Key(item.Value);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteErrToFile("MyQueue", "StartNext", ex.ToString());
                        }
                        finally
                        {
                            // Runs even when the action threw, so a failing item never keeps its
                            // slot.
                            lock (_queue)
                            {
                                running--;
                            }
                            StartNext();
                        }
                    }, TaskCreationOptions.LongRunning);
                }
            }
        }
    }
}
