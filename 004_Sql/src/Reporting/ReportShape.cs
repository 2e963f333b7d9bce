namespace Reporting
{
    /// <summary>
    /// One column of a TableLayout: its width as a weight, its header text, and the place the
    /// table gave it on the last layout.
    /// </summary>
    public class ReportShape : IVisitor
    {
        public double Width { get; set; }

        public string Cell { get; set; }

        public double Left { get; set; }

        public double ActualWidth { get; set; }
        /// <summary>
        /// The horizontal alignment of the column's cells.
        /// </summary>
        public GroupingMode Alignment { get; set; }

        public void Serialize(XmlObjectWriter writer)
        {
            writer.SetRootName(StringTable.GetText447());
            writer.AddAttribute(nameof(Width), Width);
            writer.AddContent(Cell);
        }

        public void Deserialize(ObjectReader reader)
        {
            Width = reader.GetAttribute<double>(nameof(Width), null);
            Cell = reader.GetContent();
        }
    }
}
