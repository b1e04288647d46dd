using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaTec.Utility
{
    /// <summary>
    /// Runs work off the calling thread. UseSingleThread runs the tasks one after another;
    /// AutoCancelPreviousTask drops a queued task that has not started when a new one comes.
    /// </summary>
    public class AsyncTaskQueue
    {
        private readonly object locker = new object();
        private Task last = Task.FromResult(0);
        private CancellationTokenSource tokenSource = new CancellationTokenSource();

        public bool AutoCancelPreviousTask { get; set; }

        public bool UseSingleThread { get; set; }

        public Task<T> Run<T>(Func<T> func)
        {
            lock (locker)
            {
                if (AutoCancelPreviousTask)
                {
                    tokenSource.Cancel();
                    tokenSource = new CancellationTokenSource();
                }
                CancellationToken token = tokenSource.Token;
                Task<T> task = UseSingleThread
                    ? last.ContinueWith(t => func(), token, TaskContinuationOptions.None, TaskScheduler.Default)
                    : Task.Run(func, token);
                last = task;
                return task;
            }
        }
    }
}
