using System;
using System.Net;
using System.Reflection;

namespace Subscription
{
    /// <summary>
    /// Stand-in for the vendor's subscription client (002 RootPage's registration renewal and its
    /// cache setting). The vendor's server cannot be reached: renewal is never possible, and a
    /// renewal asked for anyway is refused as the server would refuse it. The cache setting is
    /// kept for the life of the process.
    /// </summary>
    public class SubscriptionService
    {
        private static CachePolicy cache = new CachePolicy();
        private readonly string productCode;

        public SubscriptionService(string productCode)
        {
            this.productCode = productCode;
        }

        /// <summary>
        /// Always false: the server that would grant a renewal is not there.
        /// </summary>
        public bool CanRenew(Assembly product, object state)
        {
            return false;
        }

        public void Renew()
        {
            throw new WebException(productCode, WebExceptionStatus.ConnectFailure);
        }

        public static CachePolicy LoadCache()
        {
            return cache.Clone();
        }

        public static void SaveCache(CachePolicy policy)
        {
            cache = policy.Clone();
        }
    }

    /// <summary>
    /// How many days the subscription data may be kept (-1: not kept) and when that was set.
    /// </summary>
    public class CachePolicy
    {
        private double days = -1;
        private DateTime modified;

        public double GetDays()
        {
            return days;
        }

        public void SetDays(double value)
        {
            days = value;
        }

        public void SetModified(DateTime value)
        {
            modified = value;
        }

        internal CachePolicy Clone()
        {
            return (CachePolicy)MemberwiseClone();
        }
    }
}
