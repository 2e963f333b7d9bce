/*
 * A named lock built on Monitor, with the Tracer instance itself as the lock object. Enter and
 * Exit take and release it, re-entrantly for the same thread as Monitor allows. Scope returns an
 * IDisposable that enters when created and exits on Dispose, so a using block pairs them. Dispose
 * on the Tracer itself only exits, so it must run on a thread that holds the lock, or Monitor.Exit
 * throws SynchronizationLockException.
 */
using System;
using System.Threading;
using System.Text;

namespace Reporting
{
    /// <summary>
    /// Lock işlemlerini daha dikkatli yapmamızı sağlar
    /// </summary>
    public class Tracer : IDisposable
    {
        #region Instance Fields
        /// <summary>
        /// Shared by all instances; each constructor call takes the current value as its id, giving
        /// 0, 1, 2 in creation order.
        /// </summary>
        private static Int32 instanceCounter;
        private String name;
        private Boolean traceEnabled;
        private Int32 id;
        #endregion

        #region Constructors
        public Tracer(String parName)
        {
            name = parName;
            id = instanceCounter++;
        }
        public Tracer(String parName, Boolean parAsTrace) :
            this(parName)
        {
            name = parName;
            traceEnabled = parAsTrace;
        }
        #endregion
        #region Static Constructor
        static Tracer()
        {
        }
        #endregion
        

        #region Methods
        /// <summary>
        /// Monitor kapısını kilitler
        /// </summary>
        public void Enter(String parCallerMethodName = "\0\0")
        {
            // If the quick attempt fails, the thread blocks in Monitor.Enter, so either way it
            // returns holding the lock.
            if (!Monitor.TryEnter(this))
                Monitor.Enter(this);

            Trace(StringTable.GetText372(), parCallerMethodName);
        }

        /// <summary>
        /// Monitor kapısını açar
        /// </summary>
        public void Exit(String parCallerMethodName = "\0\0")
        {
            // Trace runs before the release, while this thread still holds the lock.
            Trace(StringTable.GetText373(), parCallerMethodName);
            Monitor.Exit(this);
        }

        public IDisposable Scope(String parCallerMethodName)
        {
            return new TraceScope(this, parCallerMethodName);
        }

        private void Trace(String parPrenamedStatement, String parCallerMethodName)
        {
            if (traceEnabled)
            {
                StringBuilder cDownLevSB = new StringBuilder();
                cDownLevSB.Append(parPrenamedStatement).Append(' ').
                    Append(name).
                    Append('(').Append(id).Append(')');

                // The default caller argument is two '\0' characters rather than an empty string,
                // so it is still appended after '/'.
                if (!String.IsNullOrEmpty(parCallerMethodName))
                    cDownLevSB.Append('/').Append(parCallerMethodName);

                cDownLevSB.Append(StringTable.GetText374()).Append(Thread.CurrentThread.ManagedThreadId);
            }
        }

        protected virtual void ReleaseResources(Boolean parIsDisposing)
        {
            if (parIsDisposing)
                Exit(StringTable.GetText375());
        }
        /// <summary>
        /// Lock durumundan çık
        /// 
        /// Kaynaklarla ilikli olarak tanımlanan uygulama özel görevleri serbest bırakır.
        /// </summary>
        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// Pairs one Enter with one Exit under the same caller name: the constructor enters and
        /// Dispose exits.
        /// </summary>
        private class TraceScope : IDisposable
        {
            #region Instance Fields
            private Tracer owner;
            private String callerMethodName;
            #endregion
            #region Constructors
            public TraceScope(Tracer parMonitorResourceToBeDelocked, String parCallerMethodName)
            {
                owner = parMonitorResourceToBeDelocked;
                callerMethodName = parCallerMethodName;

                parMonitorResourceToBeDelocked.Enter(parCallerMethodName);
            }
            #endregion
            #region Dispose
            protected virtual void ReleaseResources(Boolean parIsDisposing)
            {
                if (parIsDisposing)
                {
                    owner.Exit(callerMethodName);
                    // Clearing owner drops the reference to the Tracer once its lock is released.
                    owner = null;
                }
            }
            #endregion
            /// <summary>
            /// Lock durumundan çık
            /// 
            /// Kaynaklarla ilikli olarak tanımlanan uygulama özel görevleri serbest bırakır.
            /// </summary>
            public void Dispose()
            {
                ReleaseResources(true);
                GC.SuppressFinalize(this);
            }
        }
        #endregion
    }
}
