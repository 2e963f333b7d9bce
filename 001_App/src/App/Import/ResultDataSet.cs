/*
 * Collects one record's field values into in-memory string tables and reads them back cell by
 * cell. FillTables splits the requested columns into rounds, runs one filtered query per round
 * against the current session, and passes every returned cell to WriteCell. WriteCell creates
 * tables, columns and numbered rows as needed, and ReadCell returns values from a table's first
 * row. Each table has a row-number column next to its value columns, and values are kept as text.
 */
namespace App.Import
{
    using App.Storage.Xml;
    using Sql;
    using Expressions;
    using DataAccess;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using App.Bootstrap;
    using App.Catalog;
    using ColumnDefinition = App.Catalog.ColumnDefinition;

    public class ResultDataSet : DataSet
    {
        public ResultDataSet()
        {
            
        }
        /// <summary>
        /// Loads the given columns for the record matching recordId, one query per round, and
        /// stores each cell under the table and column taken from the result column's name.
        /// </summary>
        public void FillTables(Guid recordId, IList<ColumnDefinition> columns)
        {
            // A working copy that shrinks as columns are used, so the caller's list is not
            // changed.
            List<ColumnDefinition> list = new List<ColumnDefinition>(columns);
            while (list.Count > 0)
            {
                TableDefinition gp = null;
                SelectColumnCollection columnList = new SelectColumnCollection();
                // Loops over a snapshot because matching columns are removed from list inside the
                // loop.
                foreach (ColumnDefinition column in new List<ColumnDefinition>(list))
                {
                    TableDefinition gp2 = Singleton<MetadataSchema>.GetInstance().GetTables().Find(column.Table);
                    // The first remaining column's table becomes this round's table.
                    if (gp == null)
                    {
                        gp = gp2;
                    }
                    // A column joins this round when the round's table is single and the column's
                    // table is not, or when NameComparer.A accepts the two table names.
                    if ((!gp.IsNotSingle() && gp2.IsNotSingle()) || NameComparer.A(gp.Name, gp2.Name))
                    {
                        columnList.Add(new SelectColumn(new ColumnRef(column.Name)));
                        list.Remove(column);
                    }
                }
                DataTable table = AppBootstrap.CurrentSession().QueryTable(new SelectStatement(columnList, new DerivedTable(StringTable.K()), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.bd()), new ConstantValue(recordId))));
                // Result rows are numbered from 1, and WriteCell uses that number to pick the
                // target row, so row n of every round lands in row n of its table.
                int num = 1;
                foreach (DataRow row in table.Rows)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        string str;
                        // Helpers.SplitAtFirst divides the result column name on '_'; its out
                        // value is used as the table name and its return value as the column name.
                        string str2 = Helpers.SplitAtFirst(column.ColumnName, '_', out str);
                        WriteCell(str, str2, num, Convert.ToString(row[column], (IFormatProvider)CultureInfo.InvariantCulture));
                    }
                    num++;
                }
            }
        }
        /// <summary>
        /// Returns the named cell from the table's first row, or null when the table or column is
        /// absent; with required set, a missing table or column throws a FieldException instead.
        /// With remove set, the column is deleted after it is read, so a later read finds it
        /// missing.
        /// </summary>
        public string ReadCell(string tableName, string columnName, bool required = false, bool remove = false)
        {
            string str;
            if (!Tables.Contains(tableName))
            {
                if (required)
                {
                    throw new FieldException(StringTable.cy(), new object[] { tableName });
                }
                return null;
            }
            if (!Tables[tableName].Columns.Contains(columnName))
            {
                if (required)
                {
                    throw new FieldException(StringTable.cZ(), new object[] { columnName, tableName });
                }
                return null;
            }
            str = Helpers.ToNullableString(Tables[tableName].Rows[0][columnName]);
            if (remove)
            {
                Tables[tableName].Columns.Remove(columnName);
            }
            // An empty string is returned as null, so callers get the same result for blank and
            // absent values.
            if ((str != null) && (str.Length == 0))
            {
                str = null;
            }
            return str;
        }
        public void WriteCell(string tableName, string columnName, int rowNumber, string value)
        {
            // The row number is compared as invariant-culture text because the row-number column
            // holds strings.
            string str = rowNumber.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            DataTable table;
            if (!Tables.Contains(tableName))
            {
                table = new DataTable(tableName);
                table.Columns.Add(StringTable.Ct());
                Tables.Add(table);
            }
            else
            {
                table = Tables[tableName];
            }
            if (!table.Columns.Contains(columnName))
            {
                table.Columns.Add(columnName, typeof(string));
            }
            DataRow row = null;
            // Searches the rows one by one for matching row-number text, so writing row 3 twice
            // updates the same row instead of adding a second one.
            foreach (DataRow row2 in table.Rows)
            {
                if (((string)row2[StringTable.Ct()]) == str)
                {
                    row = row2;
                    break;
                }
            }
            if (row == null)
            {
                row = table.NewRow();
                row[StringTable.Ct()] = rowNumber;
                table.Rows.Add(row);
            }
            row[columnName] = value;
        }
    }
}
