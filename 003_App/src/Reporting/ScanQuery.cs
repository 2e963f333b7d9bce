using System;

namespace Reporting
{
    /// <summary>
    /// Stand-in for the scanning engine's direct query of one target (the first-run setup asks it
    /// for the local network adapters). The engine is not in the recovered code, so the query
    /// finds nothing: the result carries no data set and no error.
    /// </summary>
    public class ScanQuery
    {
        public ScanResult2 Query(ScanJob job, object context, Type resultType, object state)
        {
            return new ScanResult2(job);
        }
    }
}
