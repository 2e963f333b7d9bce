using System;
using App.Bootstrap;

namespace ScanGroups
{
    /// <summary>
    /// One scan result or event as the scan result dialog shows it (003 calls it f.SourceDescriptor
    /// and makes it from the selected result node). A scan result shows its scan time as text; an
    /// event its date, name and severity.
    /// </summary>
    public class ScanResultModel
    {
        public ScanResultModel()
        {
        }

        /// <summary>
        /// Takes the values of a result node of the explorer tree, each under its column name.
        /// </summary>
        public ScanResultModel(INode node)
        {
            IsScan = node.GetValue(StringTable.ScanResultIsScanColumn()) as bool? ?? false;
            Scandatetime = Convert.ToString(node.GetValue(StringTable.ScanResultTimeColumn()));
            EventDateTime = node.GetValue(StringTable.ScanResultEventTimeColumn()) as DateTime? ?? DateTime.MinValue;
            EventName = node.GetValue(StringTable.ScanResultEventNameColumn()) as string;
            EventSeverity = node.GetValue(StringTable.ScanResultSeverityColumn()) as string;
            Actionname = node.GetValue(StringTable.ScanResultActionColumn()) as string;
            Description = node.GetValue(StringTable.ScanResultDescriptionColumn()) as string;
            Model = node.GetValue(StringTable.ScanResultModelColumn()) as string;
            ProcessResult = node.GetValue(StringTable.ScanResultProcessResultColumn()) as string;
            ProcessDetails = node.GetValue(StringTable.ScanResultProcessDetailsColumn()) as string;
            Kbdocurl = node.GetValue(StringTable.ScanResultArticleColumn()) as string;
        }

        public bool IsScan { get; set; }

        public string Scandatetime { get; set; }

        public DateTime EventDateTime { get; set; }

        public string EventName { get; set; }

        public string EventSeverity { get; set; }

        public string Actionname { get; set; }

        public string Description { get; set; }

        public string Model { get; set; }

        public string ProcessResult { get; set; }

        public string ProcessDetails { get; set; }

        /// <summary>
        /// The address of the knowledge-base article on the result, or null.
        /// </summary>
        public string Kbdocurl { get; set; }
    }
}
