using System;
using System.Collections.Generic;
using System.Threading;
using App.Catalog;

namespace Reporting
{
    /// <summary>
    /// Keeps the scan runners that are scheduled. A runner counts as running until it is done or
    /// cancelled.
    /// </summary>
    public class ScanScheduler
    {
        private List<ScanRunner> tasks = new List<ScanRunner>();

        /// <summary>
        /// Stand-in: the scanning engine handed each result of the given type to the handler. The
        /// runners scan nothing, so no result comes and the handler is not kept. (006 calls it
        /// G.GB.A(Type, object, Ga).)
        /// </summary>
        public void AddResultHandler(Type resultType, object source, ResultCallback handler)
        {
        }

        public void AddTask(ScanRunner task)
        {
            lock (tasks)
            {
                tasks.Add(task);
            }
        }

        public void RemoveTask(ScanRunner task)
        {
            lock (tasks)
            {
                tasks.Remove(task);
            }
        }

        /// <summary>
        /// Cancels the runner and takes it off the schedule.
        /// </summary>
        public void ReleaseTask(ScanRunner task)
        {
            task.Cancel();
            RemoveTask(task);
        }

        public int RunningCount()
        {
            lock (tasks)
            {
                int count = 0;
                foreach (ScanRunner task in tasks)
                {
                    if (!task.IsDone() && !task.IsCancelled())
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Stand-in: starts the scanning engine's run on a pool thread. The runners scan nothing,
        /// so the run ends when no runner is left.
        /// </summary>
        public IAsyncResult BeginRun(AsyncCallback callback, object state)
        {
            return new Func<int, bool>(WaitForWorkers).BeginInvoke(int.MaxValue, callback, state);
        }

        /// <summary>
        /// Waits up to the given time for the running runners to end; false when some still run.
        /// </summary>
        public bool WaitForWorkers(int milliseconds)
        {
            int waited = 0;
            while (RunningCount() > 0)
            {
                if (waited >= milliseconds)
                {
                    return false;
                }
                Thread.Sleep(100);
                waited += 100;
            }
            return true;
        }
    }
}
