using System;
using Expressions;

namespace Reporting
{
    /// <summary>
    /// One stored scan range of a scan group. The columns other than ID are not named by the
    /// recovered code; they are written plainly here (the 003 network commands set them).
    /// </summary>
    public class ScanRequest2
    {
        private ScanJob2 scanJob;

        [ColumnMap("ID", true)]
        public Guid Id = Guid.NewGuid();

        [ColumnMap("SCANGROUPID")]
        public Guid ScanGroupId;

        [ColumnMap("NAME")]
        public string Name;

        [ColumnMap("TYPE")]
        public CollectionSourceType Kind;

        [ColumnMap("STATE")]
        public ActivationState State;

        [ColumnMap("HOSTNAME")]
        public string HostName;

        [ColumnMap("RANGEFROM")]
        public Mapping.PrefixedIpAddress RangeStart;

        [ColumnMap("RANGETO")]
        public Mapping.PrefixedIpAddress RangeEnd;

        [ColumnMap("PATH")]
        public string Path;

        public void SetScanJob(ScanJob2 value)
        {
            scanJob = value;
        }
    }
}
