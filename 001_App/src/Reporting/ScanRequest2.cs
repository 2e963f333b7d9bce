using System;
using Expressions;

namespace Reporting
{
    /// <summary>
    /// One stored scan range of a scan group.
    /// </summary>
    public class ScanRequest2
    {
        private ScanJob2 scanJob;

        [ColumnMap("ID", true)]
        public Guid Id;

        public void SetScanJob(ScanJob2 value)
        {
            scanJob = value;
        }
    }
}
