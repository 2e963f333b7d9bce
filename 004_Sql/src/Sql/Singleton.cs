using System;
using Reporting;

namespace Sql
{
    /// <summary>
    /// Tek örnekli (singleton) statik nesneyi içerir
    /// </summary>
    public static class Singleton<T0> where T0 : class
    {
        /// <summary>
        /// Nesnenin oluşturulma yolunu belirten delege
        /// </summary>
        public delegate T0 Factory();

        #region Instance Fields
        private static volatile T0 instance;
        private static volatile bool ready;
        private static Factory factory;
        private static Action<T0> afterBuilt;
        private static Object syncRoot = new Object();
        #endregion

        #region Ozellikler - Properties
        /// <summary>
        /// Nesne üretilip üretilmediğini belirtir
        /// </summary>
        public static Boolean IsCreated
        {
            get { return (instance != null); }
        }
        #endregion

        /// <summary>
        /// Double-checked creation. The volatile field keeps other threads from seeing a
        /// half-published instance, and the factory runs at most once per created instance.
        /// </summary>
        public static T0 GetInstance()
        {
            if (!ready)
                lock (syncRoot)
                    if (instance == null)
                    {
                        if (factory != null)
                        {
                            instance = factory();
                            
                            // afterBuilt runs after instance is set and inside the lock, so a call
                            // back into GetInstance on this thread gets the instance, while other
                            // threads wait on the lock until afterBuilt has finished.
                            if (afterBuilt != null)
                                afterBuilt(instance);

                            ready = true;

                            if (Singleton<Logger>.IsCreated)
                                Singleton<Logger>.GetInstance().LogError(StringTable.GetText513(), typeof(T0).ToString());
                        }
                        else
                            throw new InvalidOperationException(
                                String.Format(StringTable.GetText514(), typeof(T0).ToString()));
                    }

            return instance;
        }

        public static void SetFactory(Factory parDlgc)
        {
            SetFactory(parDlgc, null);
        }

        /// <summary>
        /// Nesneyi nasıl oluşturacağını belirten bir delege ile static nesneyi oluşturur
        /// </summary>
        /// <param name="parDlgc">oluşturma yolu</param>
        /// <param name="parAfterBuilt">oluşturulma sonrasında taze oluşturulan bu nesne ile yapılacak aktiviteyi içerir</param>
        public static void SetFactory(Factory parDlgc, Action<T0> parAfterBuilt)
        {
            // Setting a new factory does not replace an instance that already exists. Reset must
            // be called for the new factory to take effect.
            factory = parDlgc;
            afterBuilt = parAfterBuilt;
        }

        public static T0 Resolve()
        {
            return GetInstance();
        }

        public static void Reset()
        {
            lock (syncRoot)
            {
                // Disposes the current instance if it is disposable, then clears it so the next
                // GetInstance builds a new one.
                Object cObDispose = instance as IDisposable;
                if (cObDispose != null)
                    ((IDisposable)cObDispose).Dispose();

                ready = false;
                instance = default(T0);

                if (Singleton<Logger>.IsCreated)
                    Singleton<Logger>.GetInstance().LogError(StringTable.GetText515(), typeof(T0).ToString());
            }
        }
    }
}
