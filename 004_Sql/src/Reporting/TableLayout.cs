/*
 * Lays out a table as a block. Measure turns the column weights into offsets and actual widths and
 * builds a template row whose empty cell slots take each column's cell. It then rebuilds Items as
 * an optional cloned Prefix followed by one fresh cell per row, starting with the template row at
 * index -1. After the base block measures them, each child that is not a data cell gets the first
 * and last row numbers of the data cells that follow it, plus the total row count. GetChildren
 * reuses the templateRow built by Measure, so Measure must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Reporting
{
    public class TableLayout : ReportBlock
    {
        /// <summary>
        /// Rebuilt by each Measure; GetChildren uses it for its index -1 cell.
        /// </summary>
        private ReportChart templateRow;

        private ItemCollection<ReportChart> rows;
        private ItemCollection<ReportShape> columns;

        private Element2 prefix;
        private Element2 suffix;
        private ReportCell templateCell;
        private ReportCell defaultCell;
        private ReportCell oddCell;
        private Element2 summary;

        public TableLayout() : base(true)
        {
            Rows = new ItemCollection<ReportChart>(typeof(ReportChart));
            Columns = new ItemCollection<ReportShape>();
            FillHeight = true;
        }

        public ItemCollection<ReportChart> Rows
        {
            get { return rows; }
            private set { rows = value; }
        }
        public ItemCollection<ReportShape> Columns
        {
            get { return columns; }
            private set { columns = value; }
        }
        public Element2 Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }
        public Element2 Suffix
        {
            get { return suffix; }
            set { suffix = value; }
        }
        public ReportCell TemplateCell
        {
            get { return templateCell; }
            set { templateCell = value; }
        }
        public ReportCell DefaultCell
        {
            get { return defaultCell; }
            set { defaultCell = value; }
        }
        public ReportCell OddCell
        {
            get { return oddCell; }
            set { oddCell = value; }
        }
        public Element2 Summary
        {
            get { return summary; }
            set { summary = value; }
        }

        public override void Measure(PdfCanvas canvas, double width, double height, IBounded bounds)
        {
            double totalWidth = 0;
            foreach (ReportShape column in Columns)
            {
                // Column widths act as weights, and ActualWidth below is each column's share of
                // the available width.
                totalWidth += column.Width;
            }

            templateRow = new ReportChart();
            templateRow.Cell = TemplateCell;

            double offset = 0;
            int columnIndex = 0;
            foreach (ReportShape column in Columns)
            {
                column.Left = offset;
                // With widths 1 and 3 and an available width of 200, the columns get ActualWidth
                // 50 and 150 and Left 0 and 50.
                column.ActualWidth = column.Width / totalWidth * width;
                offset += column.ActualWidth;

                // Only slots that are still empty take the column's cell.
                if (templateRow.Cells[columnIndex] == null)
                    templateRow.Cells[columnIndex] = column.Cell;

                columnIndex++;
            }

            // Both lists are rebuilt on every Measure, so cells from earlier passes do not
            // accumulate.
            Items.Clear();
            Children.Clear();

            if (Prefix != null)
                Items.Add((Element2)Prefix.Clone());

            int rowIndex;
            ReportChart row;
            ReportCell cell;
            // Index -1 is the template row and 0 to Rows.Count-1 are the data rows. Each gets its
            // own cell from CreateCell, and the row and cell are linked to each other and to this
            // table.
            for (rowIndex = -1; rowIndex < Rows.Count; rowIndex++)
            {
                row = rowIndex >= 0 ? Rows[rowIndex] : templateRow;
                cell = CreateCell(row, rowIndex);
                cell.RowIndex = rowIndex;
                row.Table = this;
                cell.Row = row;
                Items.Add((Element2)cell);
            }

            base.Measure(canvas, width, height, bounds);

            int rowNumber = 0;
            int childIndex, count, nextIndex;
            Element2 child;
            ReportCell childCell, nextCell;
            // rowNumber counts the data cells (RowIndex >= 0) passed so far. Any other child,
            // including a template-row cell, gets the range of the run of data cells that follows
            // it.
            for (childIndex = 0; childIndex < Children.Count; childIndex++)
            {
                child = Children[childIndex];
                childCell = child as ReportCell;

                if (childCell != null && childCell.RowIndex >= 0)
                {
                    rowNumber++;
                }
                else
                {
                    // Skips non-data children until the first data cell, then counts data cells
                    // until the next non-data child. For children [prefix, template, d0, d1, d2,
                    // template, d3], the first two get 1 and 3 and the second template gets 4 and
                    // 4. With no data cells after it, a child gets first rowNumber+1 and last
                    // rowNumber, for example 6 and 5 after five rows.
                    count = 0;
                    for (nextIndex = childIndex; nextIndex < Children.Count; nextIndex++)
                    {
                        nextCell = Children[nextIndex] as ReportCell;
                        if (nextCell != null && nextCell.RowIndex >= 0)
                        {
                            count++;
                        }
                        else if (count > 0)
                        {
                            break;
                        }
                    }
                    child.SetAttribute(StringTable.GetText488(), "" + (rowNumber + 1));
                    child.SetAttribute(StringTable.GetText489(), "" + (rowNumber + count));
                    child.SetAttribute(StringTable.GetText490(), "" + Rows.Count);
                }
            }
        }

        /// <summary>
        /// Picks row.Cell first, then OddCell for indexes 1, 3, 5 and so on, then DefaultCell. It
        /// always returns a fresh object, either a clone or a new ReportCell, so setting RowIndex
        /// and Row never changes the shared template cells. Index -1 never takes OddCell.
        /// </summary>
        private ReportCell CreateCell(ReportChart row, int index)
        {
            ReportCell cell = row.Cell;
            if (cell == null && index >= 0 && index % 2 == 1)
            {
                cell = OddCell;
            }
            if (cell == null)
            {
                cell = DefaultCell;
            }
            if (cell == null)
            {
                cell = new ReportCell();
            }
            else
            {
                cell = (ReportCell)cell.Clone();
            }
            return cell;
        }

        public override IList<Element2> GetChildren(int index, out bool complete)
        {
            // complete is true for indexes up to 3. The list holds only a cloned Prefix and a new
            // template-row cell.
            complete = index <= 3;

            List<Element2> children = new List<Element2>();

            if (Prefix != null)
            {
                children.Add((Element2)Prefix.Clone());
            }

            ReportCell cell = CreateCell(templateRow, -1);
            cell.RowIndex = -1;
            cell.Row = templateRow;
            children.Add((Element2)cell);

            return children;
        }

        public override void Serialize(XmlObjectWriter writer)
        {
            base.Serialize(writer);

            writer.SetRootName(StringTable.GetText445());
            // With a null name, AddPending uses the default name and replaces anything
            // base.Serialize queued under it; the null value is then skipped when written.
            writer.AddElement(null, null);
            writer.AddElements(StringTable.GetText491(), Columns);

            writer.AddElement(StringTable.GetText492(), Prefix);
            writer.AddElement(StringTable.GetText493(), Suffix);
            writer.AddElement(StringTable.GetText494(), TemplateCell);
            writer.AddElement(StringTable.GetText495(), DefaultCell);
            writer.AddElement(StringTable.GetText496(), OddCell);
            writer.AddElement(StringTable.GetText497(), Summary);

            writer.AddElements(StringTable.GetText498(), Rows);

            writer.AddAttribute(StringTable.GetText430(), null);
        }

        public override void Deserialize(ObjectReader reader)
        {
            reader.ReadElements<ReportChart>(StringTable.GetText498(), Rows);
            base.Deserialize(reader);
            reader.ReadElements<ReportShape>(StringTable.GetText491(), Columns);

            Prefix = (Element2)reader.ReadElement(StringTable.GetText492());
            Suffix = (Element2)reader.ReadElement(StringTable.GetText493());
            TemplateCell = (ReportCell)reader.ReadElement(StringTable.GetText494());
            DefaultCell = (ReportCell)reader.ReadElement(StringTable.GetText495());
            OddCell = (ReportCell)reader.ReadElement(StringTable.GetText496());
            Summary = (Element2)reader.ReadElement(StringTable.GetText497());
            // Set after reading, so it overrides whatever base.Deserialize left.
            FillWidth = true;
        }
    }
}
