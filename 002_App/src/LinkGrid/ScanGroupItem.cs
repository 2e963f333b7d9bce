namespace App.LinkGrid {
    using b;

    internal class ScanGroupItem {
        public ScanGroups.ScanGroup ScanGroup;

        [BoundName("Enabled")]
        public bool Enabled { get; set; }

        [BoundName("Name")]
        public string Name {
            get {
                // ScanGroup must be assigned before binding reads Name, or this throws.
                return this.ScanGroup.d();
            }
        }
    }
}
