/*
 * Coordinates scan jobs and the one-at-a-time insertion of their results. Each tracked job gets a
 * ScanTracker, which is registered with a ScanScheduler and kept in a collection keyed by job id.
 * UpdateItem sorts each result into or out of a bound display list, moves its insert state
 * forward, and feeds a queue from which inserts are started asynchronously. Each insert's
 * completion sets the item's final state and calls UpdateItem again, which starts the next queued
 * insert. syncRoot guards the trackers, the queue and the pending insert, and the changed delegate
 * notifies listeners after updates.
 */
namespace Reporting
{
    using App.Bootstrap;
    using App.Catalog;
    using App.Import;
    using App.Storage.Xml;
    using DataAccess;
    using Sql;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;

    public class ScanManager
    {
        private ScanScheduler scheduler;
        private IAsyncResult runResult;
        /// <summary>
        /// Keyed by the job id of each tracker's request, so each job has at most one tracker.
        /// </summary>
        private CloneableKeyedCollection<Guid, ScanTracker> trackers;
        /// <summary>
        /// Guards trackers, insertQueue and pendingInsert; Monitor is re-entrant, so methods that
        /// hold it can call each other.
        /// </summary>
        private object syncRoot;
        /// <summary>
        /// Completed results waiting their turn to be inserted; entries discarded while waiting are
        /// dropped when they reach the head.
        /// </summary>
        private Queue<ScanResultItem> insertQueue;
        /// <summary>
        /// Non-null while an insert is running, which keeps at most one insert in flight; the
        /// completion callback clears it.
        /// </summary>
        private IAsyncResult pendingInsert;
        private BindingSource bindings;
        private ChangedHandler changed;
        private FilterableBindingList<ScanResultItem> items;
        private DateTime? lastSync;
        /// <summary>
        /// A shared no-op callback for the scheduler run, created on first construction.
        /// </summary>
        private static AsyncCallback ignoreCompletionCallback;

        /// <summary>
        /// Creates the lists (the trackers are keyed by GetTrackerId) and starts the scheduler's
        /// run, whose completion is ignored; Shutdown waits for it.
        /// </summary>
        public ScanManager()
        {
            this.scheduler = new ScanScheduler();
            this.trackers = new CloneableKeyedCollection<Guid, ScanTracker>(GetTrackerId);
            this.syncRoot = new object();
            this.insertQueue = new Queue<ScanResultItem>();
            this.SetItems(new FilterableBindingList<ScanResultItem>());
            if (ignoreCompletionCallback == null)
            {
                ignoreCompletionCallback = new AsyncCallback(IgnoreCompletion);
            }
            this.runResult = this.scheduler.BeginRun(ignoreCompletionCallback, null);
        }

        public FilterableBindingList<ScanResultItem> GetItems()
        {
            return this.items;
        }

        private void SetItems(FilterableBindingList<ScanResultItem> value)
        {
            this.items = value;
        }

        public void AddChangedHandler(ChangedHandler handler)
        {
            // Adds the handler without a lock: if another thread replaced the delegate between the
            // read and the exchange, CompareExchange returns the newer value and the combine is
            // retried on it.
            ChangedHandler current = this.changed;
            ChangedHandler original;
            do
            {
                original = current;
                ChangedHandler combined = (ChangedHandler)Delegate.Combine(original, handler);
                current = Interlocked.CompareExchange(ref this.changed, combined, original);
            }
            while (current != original);
        }

        public void RemoveChangedHandler(ChangedHandler handler)
        {
            // Uses the same retry loop as AddChangedHandler, but removes the handler instead of
            // combining it.
            ChangedHandler current = this.changed;
            ChangedHandler original;
            do
            {
                original = current;
                ChangedHandler remaining = (ChangedHandler)Delegate.Remove(original, handler);
                current = Interlocked.CompareExchange(ref this.changed, remaining, original);
            }
            while (current != original);
        }

        public int CountInState(InsertState state)
        {
            int num = 0;
            // Sums the counts from every tracker, so the result covers all tracked jobs.
            foreach (ScanTracker tracker in this.trackers)
            {
                num += tracker.GetStateCount(state);
            }
            return num;
        }

        public void TrackById(Guid id)
        {
            this.TrackWithHeaders(id, null);
        }

        /// <summary>
        /// Starts tracking the registered job with this id, replacing an idle tracker for the same
        /// job. Unknown ids are ignored, and a job whose tracker is still busy is left alone
        /// without notifying listeners.
        /// </summary>
        public void TrackWithHeaders(Guid id, Dictionary<Guid, IList<string>> headers)
        {
            object lockObject;
            Monitor.Enter(lockObject = this.syncRoot);
            try
            {
                ScanGroupRegistry registry = Singleton<ScanGroupRegistry>.GetInstance();
                if (registry.ContainsKey(id))
                {
                    ScanJob2 job = registry.GetItem(id);
                    ScanTracker item = new ScanTracker(job, headers);
                    ScanTracker existing = this.FindTracker(job);
                    if (existing != null)
                    {
                        // The tracker's ScanRequest reports whether it is idle, so a busy tracker
                        // is not replaced.
                        if (existing.ScanRequest() == false)
                        {
                            return;
                        }
                        this.scheduler.RemoveTask(existing);
                        this.trackers.Remove(existing);
                    }
                    this.trackers.Add(item);
                    try
                    {
                        this.scheduler.AddTask(item);
                        this.SetLastSync(new DateTime?(DateTime.Now));
                    }
                    catch (ScanException ex)
                    {
                        // When scheduling fails, every tracker is untracked and the error is
                        // written to the import log and then to the logger.
                        this.RefreshLastSync();
                        ScopedHandle scope = new ScopedHandle(AppBootstrap.CurrentSession());
                        try
                        {
                            ImportSession.LogEntry(scope.GetInner(), DateTime.Now, App.Import.SelectionMode.Additive, null, job.Id, Guid.Empty, null, ex.Message, ExceptionReport.BuildReport(ex));
                            // Release runs only after LogEntry succeeds; Dispose in the finally
                            // block runs either way.
                            scope.Release();
                        }
                        finally
                        {
                            if (scope != null)
                            {
                                ((IDisposable)scope).Dispose();
                            }
                        }
                        Singleton<LoggerBase>.GetInstance().LogException(ex, AppBootstrap.FormatText(StringTable.fa(), new object[0]));
                    }
                    // Listeners are notified after both successful scheduling and a scheduling
                    // failure.
                    if (this.changed != null)
                    {
                        this.changed();
                    }
                    return;
                }
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        public void TrackAll(Dictionary<Guid, Dictionary<Guid, IList<string>>> map)
        {
            foreach (KeyValuePair<Guid, Dictionary<Guid, IList<string>>> pair in map)
            {
                this.TrackWithHeaders(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Stops the job's tracker unless it is already idle or cancelled, then runs UpdateItem on
        /// every displayed item so their states catch up. Listeners are notified unless the early
        /// return is taken.
        /// </summary>
        public void Untrack(ScanJob2 job)
        {
            object lockObject;
            Monitor.Enter(lockObject = this.syncRoot);
            try
            {
                ScanTracker item = this.FindTracker(job);
                if (item != null)
                {
                    // The cast calls ScanRunner's own IsCancelled, because ScanTracker hides it
                    // with a method of the same name that returns a count.
                    if (item.ScanRequest() || ((ScanRunner)item).IsCancelled())
                    {
                        return;
                    }
                    this.scheduler.ReleaseTask(item);
                    // Loops over a copy because UpdateItem can remove items from the list.
                    foreach (ScanResultItem current in new List<ScanResultItem>(this.GetItems()))
                    {
                        this.UpdateItem(current);
                    }
                }
                if (this.changed != null)
                {
                    this.changed();
                }
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Untracks every tracked job; Untrack re-enters the same lock and does not change the
        /// tracker collection being enumerated.
        /// </summary>
        public void RefreshLastSync()
        {
            object lockObject;
            Monitor.Enter(lockObject = this.syncRoot);
            try
            {
                // Enumerating as ScanRunner makes ScanRequest return the job rather than
                // ScanTracker's idle flag.
                foreach (ScanRunner runner in this.trackers)
                {
                    this.Untrack(runner.ScanRequest());
                }
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        public int GetPendingCount()
        {
            return this.scheduler.RunningCount();
        }

        public DateTime? GetLastSync()
        {
            return this.lastSync;
        }

        private void SetLastSync(DateTime? value)
        {
            this.lastSync = value;
        }

        public BindingSource GetBindings()
        {
            if (this.bindings == null)
            {
                this.bindings = new BindingSource();
                this.bindings.DataSource = Singleton<ScriptRegistry>.GetInstance();
            }
            return this.bindings;
        }

        /// <summary>
        /// Returns true when every tracker reports idle, and also when no trackers exist.
        /// </summary>
        public bool AllTrackersIdle()
        {
            object lockObject;
            Monitor.Enter(lockObject = this.syncRoot);
            try
            {
                bool flag = true;
                foreach (ScanTracker tracker in this.trackers)
                {
                    if (tracker.ScanRequest() == false)
                    {
                        flag = false;
                    }
                }
                return flag;
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Moves one result into or out of the display list and advances its insert state. Then,
        /// whether or not result is null, it tries to start the next queued insert. Any exception
        /// is logged rather than rethrown.
        /// </summary>
        private void UpdateItem(ScanResult2 result)
        {
            try
            {
                if (result != null)
                {
                    ScanResultItem item = (ScanResultItem)result;
                    ScanRunner runner = (ScanRunner)item.ScanRequest.GetProperties()[typeof(ScanRunner)];
                    // Items that are loading, applying or initial, and discarded items, are
                    // hidden; all others are shown.
                    bool flag = ((item.ScanResultState == ProcessingStage.Applying) || (item.ScanResultState == ProcessingStage.Loading)) || ((item.ScanResultState == ProcessingStage.Initial) || (item.InsertState == InsertState.Discarded));
                    if (this.GetItems().Contains(item))
                    {
                        if (flag)
                        {
                            // ResetItem tells bound views that the item changed, before it is
                            // removed or left in place.
                            this.GetItems().ResetItem(this.GetItems().IndexOf(item));
                            this.GetItems().Remove(item);
                        }
                        else
                        {
                            this.GetItems().ResetItem(this.GetItems().IndexOf(item));
                        }
                    }
                    else if (!flag)
                    {
                        this.GetItems().Add(item);
                    }
                    // When the job is cancelled, items that have not started inserting are
                    // discarded, and the recursive call removes them from the list.
                    if (((ScanRunner)item.ScanGroupInfo).IsCancelled())
                    {
                        if (item.InsertState == InsertState.Placeholder || item.InsertState == InsertState.WaitingForInsert)
                        {
                            item.InsertState = InsertState.Discarded;
                            this.UpdateItem(item);
                        }
                    }
                    if (item.InsertState == InsertState.Placeholder)
                    {
                        // A completed placeholder is marked as waiting, shown and queued; one
                        // still loading or applying is discarded.
                        if (item.ScanResultState == ProcessingStage.Completed)
                        {
                            item.InsertState = InsertState.WaitingForInsert;
                            this.UpdateItem(item);
                            this.insertQueue.Enqueue(item);
                        }
                        else if (item.ScanResultState == ProcessingStage.Loading || item.ScanResultState == ProcessingStage.Applying)
                        {
                            item.InsertState = InsertState.Discarded;
                            this.UpdateItem(item);
                        }
                    }
                    if (this.changed != null)
                    {
                        this.changed();
                    }
                }
                object lockObject;
                Monitor.Enter(lockObject = this.syncRoot);
                try
                {
                    // Only one insert runs at a time; otherwise the queue waits until the running
                    // insert's callback clears pendingInsert and UpdateItem runs again.
                    if (this.pendingInsert == null)
                    {
                        while (this.insertQueue.Count > 0 && this.insertQueue.Peek().InsertState == InsertState.Discarded)
                        {
                            this.insertQueue.Dequeue();
                        }
                        if (this.insertQueue.Count > 0)
                        {
                            ScanResultItem next = this.insertQueue.Dequeue();
                            next.InsertState = InsertState.Inserting;
                            ImportSession inserter = Singleton<ImportSession>.GetInstance();

                            // Runs when the insert ends. It stores the result and clears
                            // pendingInsert under the lock, drops the data set, and handles the
                            // source file. It then sets the final state through
                            // AppBootstrap.InvokeDelegate, whose UpdateItem call starts the next
                            // insert.
                            AsyncCallback callback = (asyncResult) =>
                            {
                                object s = null;
                                Monitor.Enter(s = this.syncRoot);
                                try
                                {
                                    next.InsertResult = inserter.EndInsert(asyncResult);
                                    this.pendingInsert = null;
                                }
                                finally
                                {
                                    Monitor.Exit(s);
                                }
                                next.DataSet = null;
                                // For a rooted target path, the source file is deleted after
                                // success, an ImportException or a RejectedResult; otherwise it is
                                // renamed with a suffix. File errors are ignored.
                                if (next.ScanRequest.IsRootedPath())
                                {
                                    try
                                    {
                                        if (next.InsertResult.GetError() == null || next.InsertResult.GetError() is ImportException || next.InsertResult.GetError() is RejectedResult)
                                        {
                                            System.IO.File.Delete(next.ScanRequest.GetTarget());
                                        }
                                        else
                                        {
                                            System.IO.File.Move(next.ScanRequest.GetTarget(), next.ScanRequest.GetTarget() + StringTable.gT());
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                AppBootstrap.InvokeDelegate(new MethodInvoker(() =>
                                {
                                    // A LicenseException gives Declined. A FailedResult, an
                                    // ImportException or the item's own Exception gives Ignored.
                                    // Any other error gives Failed, and no error gives Inserted.
                                    if (next.InsertResult.GetError() != null)
                                    {
                                        if (next.InsertResult.GetError() is App.Import.LicenseException)
                                        {
                                            next.InsertState = InsertState.Declined;
                                        }
                                        else if (next.InsertResult.GetError() is FailedResult || next.InsertResult.GetError() is ImportException || next.InsertResult.GetError() == next.Exception)
                                        {
                                            next.InsertState = InsertState.Ignored;
                                        }
                                        else
                                        {
                                            next.InsertState = InsertState.Failed;
                                        }
                                        this.UpdateItem(next);
                                    }
                                    else
                                    {
                                        next.InsertState = InsertState.Inserted;
                                        this.UpdateItem(next);
                                    }
                                }), new object[0]);
                            };

                            this.pendingInsert = inserter.BeginInsert(next, callback, null);
                            // Because pendingInsert is now set, this call refreshes the item as
                            // Inserting without starting another insert.
                            this.UpdateItem(next);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }
            }
            catch (Exception ex)
            {
                Singleton<LoggerBase>.GetInstance().LogExceptionFlag(ex, true);
            }
        }

        /// <summary>
        /// Blocks until every tracker of the ScanManager singleton is idle. The handler is
        /// registered before the first check, and the AutoResetEvent keeps a Set until WaitOne, so
        /// a change between the check and the wait still releases it.
        /// </summary>
        public void WaitUntilIdle()
        {
            IdleWaiter waiter = new IdleWaiter();
            waiter.IdleEvent = new AutoResetEvent(false);
            try
            {
                ChangedHandler handler = new ChangedHandler(waiter.SignalIfIdle);
                Singleton<ScanManager>.GetInstance().AddChangedHandler(handler);
                if (Singleton<ScanManager>.GetInstance().AllTrackersIdle() == false)
                {
                    waiter.IdleEvent.WaitOne();
                }
                Singleton<ScanManager>.GetInstance().RemoveChangedHandler(handler);
            }
            finally
            {
                if (waiter.IdleEvent != null)
                {
                    waiter.IdleEvent.Dispose();
                }
            }
        }

        public ScanTracker FindTracker(ScanJob2 job)
        {
            if (this.trackers.Contains(job.Id))
            {
                return this.trackers[job.Id];
            }
            return null;
        }

        /// <summary>
        /// Passes UpdateItem and the result to AppBootstrap.InvokeDelegate, the same route the
        /// insert callback uses.
        /// </summary>
        private void QueueUpdate(ScanResult2 result)
        {
            ResultCallback callback = new ResultCallback(this.UpdateItem);
            object[] args = new object[] { result };
            AppBootstrap.InvokeDelegate(callback, args);
        }

        private static Guid GetTrackerId(ScanTracker tracker)
        {
            // The cast selects ScanRunner's ScanRequest, which returns the job, because
            // ScanTracker hides it with a method that returns a bool.
            return ((ScanRunner)tracker).ScanRequest().Id;
        }

        private static void IgnoreCompletion(IAsyncResult result)
        {
        }

        /// <summary>
        /// Untracks all jobs, waits for the scheduler workers with a limit of 5000 and then for the
        /// scheduler run, and finally waits for any insert still in flight.
        /// </summary>
        public void Shutdown()
        {
            this.RefreshLastSync();
            this.scheduler.WaitForWorkers(5000);
            this.runResult.AsyncWaitHandle.WaitOne();
            IAsyncResult pending;
            object lockObject;
            Monitor.Enter(lockObject = this.syncRoot);
            try
            {
                // pendingInsert is read under the lock but waited on outside it, because the
                // completion callback needs syncRoot to finish.
                pending = this.pendingInsert;
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
            if (pending != null)
            {
                pending.AsyncWaitHandle.WaitOne();
            }
        }

        public delegate void ChangedHandler();

        /// <summary>
        /// Holds the event that WaitUntilIdle blocks on; SignalIfIdle sets it whenever a change
        /// leaves all trackers idle.
        /// </summary>
        private sealed class IdleWaiter
        {
            public AutoResetEvent IdleEvent;

            public IdleWaiter()
            {
            }

            public void SignalIfIdle()
            {
                if (Singleton<ScanManager>.GetInstance().AllTrackersIdle())
                {
                    this.IdleEvent.Set();
                }
            }
        }
    }
}
