using System;
using System.Collections.Generic;

namespace Reporting
{
    /// <summary>
    /// Stand-in for the scan runner of one scan group. The scanning engine that collects the
    /// inventory of the targets (WMI, registry, SNMP and SSH) is not in the recovered code, so a
    /// runner scans nothing: it is done as soon as it is created, and cancelled once the scheduler
    /// releases it.
    /// </summary>
    public class ScanRunner
    {
        private ScanJob2 scanRequest;
        private bool cancelled;

        public ScanRunner(ScanJob2 scanRequest, Dictionary<Guid, IList<string>> idMap)
        {
            this.scanRequest = scanRequest;
        }

        public ScanJob2 ScanRequest()
        {
            return scanRequest;
        }

        public bool IsCancelled()
        {
            return cancelled;
        }

        public bool IsDone()
        {
            return true;
        }

        /// <summary>
        /// The number of targets the runner has scanned (002 ScanGroupsView adds it to its
        /// totals): none.
        /// </summary>
        public int Stage()
        {
            return 0;
        }

        /// <summary>
        /// The script the runner is running (002 ScanGroupsView lists it): none.
        /// </summary>
        public string CurrentScriptName()
        {
            return null;
        }

        public void Cancel()
        {
            cancelled = true;
        }
    }
}
