/*
 * Runs queued delegates one at a time on a single worker thread started by the constructor. On
 * each pass the worker picks the due item with the lowest priority number; when nothing is due it
 * sleeps until the nearest due time or until wakeEvent is set. Callers enqueue through the Enqueue
 * methods and get back an IAsyncResult that EndInvoke can block on. The pending list is shared
 * between callers and the worker under a lock on the list itself. Repeating items are rescheduled
 * before they run, and Stop completes everything pending and lets the worker leave its loop.
 */
namespace Expressions {
    using System;
    using System.Threading;
    using System.Collections.Generic;
    public class AsyncInvoker {

        /// <summary>
        /// 表示排队等待执行的异步操作。
        /// </summary>
        private class AsyncInvokeResult : IAsyncResult {
            #region Methods

            #region Internal Methods

            internal void Complete() {
                lock (syncRoot) {
                    if (waitHandle != null) {
                        waitHandle.Set();
                    }
                    isCompleted = true;
                }
            }

            #endregion

            #endregion

            #region Fields

            /// <summary>
            /// Guards waitHandle and isCompleted together, so a handle created after Complete
            /// starts signaled and a handle created before it is set by Complete; no waiter can
            /// miss completion.
            /// </summary>
            private object syncRoot = new object();
            private System.Threading.ManualResetEvent waitHandle;
            private bool isCompleted;
            private object asyncState;
            /// <summary>
            /// Among items that are due, lower numbers run first.
            /// </summary>
            public int priority;
            /// <summary>
            /// Null means due at once; otherwise the worker skips the item until DateTime.Now is
            /// later than this value.
            /// </summary>
            public DateTime? dueTime;
            /// <summary>
            /// When set, the item goes back into the pending list with its due time advanced each
            /// time it runs.
            /// </summary>
            public TimeSpan? interval;
            public Delegate handler;
            public AsyncCallback completion;
            public object[] arguments;
            /// <summary>
            /// Filled only for delegates run through DynamicInvoke; stays null for
            /// Reporting.Callback handlers, for calls that throw and for items cleared before they
            /// run.
            /// </summary>
            public object result;
            #endregion

            #region Properties

            #region Public Properties

            public object AsyncState {
                get {
                    return asyncState;
                }
            }

            public WaitHandle AsyncWaitHandle {
                get {
                    WaitHandle w;
                    lock (syncRoot) {
                        if (waitHandle == null) {
                            // The initial state copies isCompleted, so a caller asking after
                            // Complete gets a handle that is already set and does not block.
                            waitHandle = new ManualResetEvent(isCompleted);
                        }
                        w = waitHandle;
                    }
                    return w;

                }
            }

            public bool CompletedSynchronously {
                get {
                    // Always false because every item runs on the worker thread, never inside the
                    // call that enqueued it.
                    return false;
                }
            }

            public bool IsCompleted {
                get {
                    return isCompleted;
                }
            }

            #endregion

            #region Internal Properties

            /// <summary>
            /// 设置用户定义的异步状态对象。
            /// </summary>
            internal void SetState(object state) {
                asyncState = state;
            }

            #endregion

            #endregion
        }

        #region Fields

        private Thread workerThread;
        private List<AsyncInvokeResult> pendingItems = new List<AsyncInvokeResult>();
        private AutoResetEvent wakeEvent = new AutoResetEvent(false);
        /// <summary>
        /// Read by the worker at the top of each loop pass without a lock; once true, the worker
        /// exits after finishing any item it is running.
        /// </summary>
        private volatile bool stopping = false;
        private UnhandledExceptionEventHandler unhandledException;
        /// <summary>
        /// True only while the worker is inside a handler call; written by the worker and read by
        /// any thread through IsExecuting.
        /// </summary>
        private bool isExecuting;
        #endregion

        #region Properties

        #region Public Properties

        /// <summary>
        /// 获取指示控制线程当前是否正在执行异步操作的值。
        /// </summary>
        public bool IsExecuting {
            get {
                return isExecuting;
            }
            private set {
                isExecuting = value;
            }
        }
        #endregion

        #endregion

        #region Events

        /// <summary>
        /// 添加在调用的委托抛出异常并且未被捕获处理时调用的处理程序。
        /// </summary>
        public void AddUnhandledException(UnhandledExceptionEventHandler value) {
            // Lock-free add: the combined delegate is published only if the field still holds the
            // value it was built from; otherwise the loop rebuilds it from the newer value, so
            // concurrent adds and removes are not lost.
            UnhandledExceptionEventHandler current, combined;
            do {
                current = unhandledException;
                combined = (UnhandledExceptionEventHandler) Delegate.Combine(current, value);
            } while (System.Threading.Interlocked.CompareExchange(ref unhandledException, combined, current)
                     != current);
        }

        /// <summary>
        /// 移除在调用的委托抛出异常并且未被捕获处理时调用的处理程序。
        /// </summary>
        public void RemoveUnhandledException(UnhandledExceptionEventHandler value) {
            // Same compare-and-swap retry as AddUnhandledException, using Delegate.Remove;
            // removing a handler that is not present leaves the list unchanged.
            UnhandledExceptionEventHandler current, combined;
            do {
                current = unhandledException;
                combined = (UnhandledExceptionEventHandler)Delegate.Remove(current, value);
            } while (System.Threading.Interlocked.CompareExchange(ref unhandledException, combined, current)
                     != current);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// 新建控制线程
        /// </summary>
        public AsyncInvoker()
            : this(null) {
        }
        public AsyncInvoker(string name) {
            // The worker runs ProcessQueue from construction until Stop; a new Thread is a
            // foreground thread, so it keeps the process alive until Stop is called.
            workerThread = new Thread(ProcessQueue);
            workerThread.Name = name;
            workerThread.Start();
        }
        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// 添加一个异步操作并允许控制这个异步操作的执行优先级。
        /// </summary>
        public IAsyncResult EnqueueDelegate(int priority, Delegate method, object state, AsyncCallback callback, params object[] args) {
            // The state object is attached through SetState and read back through AsyncState; the
            // callback runs on the worker thread after the item is completed.
            AsyncInvokeResult r = new AsyncInvokeResult() {priority = priority, handler = method, completion = callback, arguments = args};
            r.SetState(state);
            return Enqueue(r);
        }

        /// <summary>
        /// 添加一个异步操作并允许控制这个异步操作的执行优先级。
        /// </summary>
        public IAsyncResult EnqueueAction(int priority, Reporting.Callback action) {
            // A Reporting.Callback handler is called directly with no arguments, so the result of
            // this item stays null and no completion callback is attached.
            AsyncInvokeResult vb = new AsyncInvokeResult() {priority = priority, handler = action};
            return Enqueue(vb);
        }

        /// <summary>
        /// 添加一个异步操作并允许控制这个异步操作的执行时间和优先级。
        /// </summary>
        public IAsyncResult EnqueueAt(int priority, System.DateTime dueTime, Reporting.Callback action) {
            // The worker skips the action until DateTime.Now is later than dueTime; after that it
            // competes by priority with the other due items.
            AsyncInvokeResult vb = new AsyncInvokeResult() {priority = priority, dueTime = dueTime, handler = action};
            return Enqueue(vb);
        }

        /// <summary>
        /// 添加一个重复执行的异步操作并允许控制这个异步操作的执行时间和优先级。
        /// </summary>
        public IAsyncResult EnqueueRepeating(int priority, System.DateTime dueTime, System.TimeSpan interval, Reporting.Callback action) {
            // Example: dueTime 10:00 with an interval of one minute runs near 10:00, 10:01 and so
            // on. The IAsyncResult is completed after the first run, so EndInvoke does not wait
            // for later runs.
            AsyncInvokeResult vb = new AsyncInvokeResult() {priority = priority, dueTime = dueTime, interval = interval, handler = action};
            return Enqueue(vb);
        }

        /// <summary>
        /// 等待调度程序完成以执行此异步操作。
        /// </summary>
        public object EndInvoke(IAsyncResult asyncResult) {
            // Only results created by this class are accepted; any other IAsyncResult raises
            // ArgumentException.
            AsyncInvokeResult vb = asyncResult as AsyncInvokeResult;
            if (vb == null) {
                throw new ArgumentException(StringTable.iX());
            }
            // Blocks until the worker completes the item, or until ClearPending or Stop completes
            // it without running it. In that case, and when the handler threw, the returned result
            // is null.
            if (!vb.IsCompleted) {
                vb.AsyncWaitHandle.WaitOne();
            }
            return vb.result;
        }

        /// <summary>
        /// 清除所有异步操作。
        /// </summary>
        public void ClearPending() {
            // Each pending item is completed so callers blocked in EndInvoke wake, but neither its
            // handler nor its completion callback runs. A non-repeating item the worker has
            // already taken is no longer in the list and still runs.
            lock (pendingItems) {
                foreach (AsyncInvokeResult item in pendingItems) {
                    item.Complete();
                }
                pendingItems.Clear();
            }
        }

        /// <summary>
        /// 完成所有正在执行的任务，并释放所有由控制线程使用的资源。
        /// </summary>
        public void Stop(bool waitForExit) {
            // Order matters: stopping is set first so the worker leaves its loop at the next
            // check, pending waiters are then released, and wakeEvent is set last to end any wait
            // in ProcessQueue.
            stopping = true;
            ClearPending();
            wakeEvent.Set();
            if (waitForExit) {
                // Calling this with waitForExit true from the worker thread itself, such as from a
                // handler, joins the current thread and never returns.
                workerThread.Join();
            }
        }

        //添加一个异步操作到队列
        private AsyncInvokeResult Enqueue(AsyncInvokeResult item) {
            lock (pendingItems) {
                // wakeEvent is set only after the item is in the list, so a worker woken by it
                // sees the item. Several sets before the worker waits wake it only once, which is
                // enough because each pass scans the whole list.
                pendingItems.Add(item);
            }
            wakeEvent.Set();
            return item;
        }

        //循环执行到期的异步操作，直到调度程序被停止。
        private void ProcessQueue() {
            while (!stopping) {
                AsyncInvokeResult due = null;
                AsyncInvokeResult next = null;
                lock (pendingItems) {
                    foreach (AsyncInvokeResult item in pendingItems) {
                        // An item is due when it has no due time or its time has passed. Among due
                        // items the lowest priority wins, and ties keep the one earliest in the
                        // list; next tracks the earliest future due time. Example: A (priority 5,
                        // no time), B (priority 2, no time) and C (due in 3 s) run as B, then A,
                        // then C once its time passes.
                        if (!item.dueTime.HasValue || item.dueTime.Value < System.DateTime.Now) {
                            if (due == null || item.priority < due.priority) {
                                due = item;
                            }
                        } else if (next == null || next.dueTime.Value > item.dueTime.Value) {
                            next = item;
                        }
                    }
                    if (due != null) {
                        // The item leaves the list under the lock, and the handler runs after the
                        // lock is released, so other threads can enqueue while it runs.
                        pendingItems.Remove(due);
                        if (due.interval.HasValue) {
                            // The due time moves forward in whole intervals until it lies in the
                            // future, so missed runs are skipped rather than replayed. With
                            // dueTime 10:00, an interval of one minute and now 10:02:30, it steps
                            // to 10:01, 10:02 and stops at 10:03. The item is re-added before it
                            // runs.
                            do {
                                due.dueTime = due.dueTime + due.interval;
                            } while (due.dueTime < System.DateTime.Now);
                            pendingItems.Add(due);
                        }
                    }
                }
                if (due != null) {
                    try {
                        IsExecuting = true;
                        // Reporting.Callback handlers are called directly; any other delegate goes
                        // through DynamicInvoke with the stored arguments, and its exceptions
                        // arrive wrapped in TargetInvocationException.
                        Reporting.Callback d = due.handler as Reporting.Callback;
                        if (d != null) {
                            d();
                        } else {
                            due.result = due.handler.DynamicInvoke(due.arguments);
                        }
                    } catch (Exception e) {
                        // The exception is passed to handlers with the item as sender and
                        // IsTerminating false, then swallowed so the worker keeps running; with no
                        // handler added it is dropped.
                        if (unhandledException != null) {
                            unhandledException(due, new UnhandledExceptionEventArgs(e, false));
                        }
                    } finally {
                        IsExecuting = false;
                        // Complete runs before the completion callback, so a callback that calls
                        // EndInvoke on its own item returns at once. The callback runs on the
                        // worker thread, and an exception it throws is not caught by this try.
                        due.Complete();

                        if (due.completion != null) {
                            due.completion(due);
                        }
                    }
                } else if (next != null) {
                    // Sleeps until the earliest future due time or until Enqueue or Stop sets
                    // wakeEvent, whichever comes first, then rescans the list.
                    TimeSpan s = next.dueTime.Value - System.DateTime.Now;
                    if (s.Milliseconds > 0) {
                        wakeEvent.WaitOne(s, false);
                    }
                } else {
                    // With nothing pending, the worker waits with no timeout until Enqueue or Stop
                    // sets wakeEvent.
                    wakeEvent.WaitOne();
                }
            }
        }

        #endregion //Private Methods

        #endregion //Methods
    }
}
