using System;
using PdfSharp.Drawing;

namespace Reporting
{
    /// <summary>
    /// Draws one row of a TableLayout: each cell text goes into a copy of the table's text element
    /// (Suffix for the header row, Summary for data rows), placed in its column.
    /// </summary>
    public class ReportCell : Element2
    {
        /// <summary>
        /// Index of the row in the table; -1 for the header row.
        /// </summary>
        public int RowIndex { get; set; }

        public ReportChart Row { get; set; }

        public override void Measure(PdfCanvas context, double width, double height, IBounded style)
        {
            Element2 template = (RowIndex < 0) ? Row.Table.Suffix : Row.Table.Summary;
            double rowHeight = 0;
            Children.Clear();
            for (int index = 0; index < Row.Table.Columns.Count; index++)
            {
                ReportShape column = Row.Table.Columns[index];
                Element2 cell = (Element2)template.Clone();
                ((IReportSink)cell).SetText(Row.Cells[index]);
                cell.HorizontalAlignment = column.Alignment;
                cell.Measure(context, column.ActualWidth - cell.Margin.Left - cell.Margin.Right, -1, null);
                cell.Offset = new XPoint(column.Left + cell.Margin.Left, Padding.Top + cell.Margin.Top);
                rowHeight = Math.Max(rowHeight, cell.Margin.Top + cell.Size.Height + cell.Margin.Bottom);
                Children.Add(cell);
            }
            Size = new XSize(width, Padding.Top + rowHeight + Padding.Bottom);
        }

        public override void Serialize(XmlObjectWriter writer)
        {
            base.Serialize(writer);
            writer.SetRootName(StringTable.GetText446());
        }
    }
}
