namespace Reporting
{
    /// <summary>
    /// One row of a TableLayout: the cell texts by column, and optionally the cell element that
    /// draws this row instead of the table's default.
    /// </summary>
    public class ReportChart : IVisitor
    {
        public ReportChart()
        {
            Cells = new ItemCollection<string>();
        }

        public ReportCell Cell { get; set; }

        public ItemCollection<string> Cells { get; private set; }

        /// <summary>
        /// The table that lays the row out; set on every layout.
        /// </summary>
        public TableLayout Table { get; set; }

        public void Serialize(XmlObjectWriter writer)
        {
            writer.SetRootName(StringTable.GetText198());
            writer.AddElement(nameof(Cell), Cell);
            writer.AddElements(null, Cells);
        }

        public void Deserialize(ObjectReader reader)
        {
            Cell = (ReportCell)reader.ReadElement(nameof(Cell));
            reader.ReadElements<string>(null, Cells);
        }
    }
}
