using App.Import;

namespace Reporting
{
    /// <summary>
    /// A scan result in the insert queue of the scan manager: the result, the runner that made it,
    /// its insert state and, once inserted, the outcome of the insert.
    /// </summary>
    public class ScanResultItem : ScanResult2
    {
        public ScanResultItem(ScanJob scanRequest)
            : base(scanRequest)
        {
        }

        public InsertState InsertState { get; set; }

        public ScanCompletion InsertResult { get; set; }

        public ScanRunner ScanGroupInfo { get; set; }

        /// <summary>
        /// The result as the scan result dialog shows it (002 ScanGroupsView opens the dialog with
        /// it); set by the scanning engine that makes the result, which is not in the recovered
        /// code.
        /// </summary>
        public ScanGroups.ScanResultModel ScanEventInfo { get; set; }
    }
}
