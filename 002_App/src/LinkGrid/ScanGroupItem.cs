/*
 * Pairs a scan job with its own Enabled flag; Name is read-only and always reads through to the
 * job.
 */
namespace App.LinkGrid {
    using App.Storage.Xml;

    internal class ScanGroupItem {
        public Reporting.ScanJob2 ScanGroup;

        [MemberKey("Enabled")]
        public bool Enabled { get; set; }

        [MemberKey("Name")]
        public string Name {
            get {
                return this.ScanGroup.Name;
            }
        }
    }
}
