using System;
using System.Collections.Generic;
using System.IO;
using DataAccess;
using Expressions;

namespace App.Import
{
    /// <summary>
    /// Stand-in for the reader of one table of a tab-separated export file. The layout of the file
    /// is not known from the recovered code: this reads the column names from the first line and
    /// the rows up to an empty line, all values as text.
    /// </summary>
    public class TsvRecordReader : Dictionary<string, object>, IRowValues
    {
        private StreamReader reader;
        private ColumnDefinitionCollection columns = new ColumnDefinitionCollection();

        public TsvRecordReader(StreamReader reader)
            : base(ComparerFactory.A())
        {
            this.reader = reader;
            string header = reader.ReadLine();
            int position = 0;
            foreach (string name in header.Split('\t'))
            {
                ColumnDefinition column = new ColumnDefinition();
                column.Name = name;
                column.Position = position++;
                column.Table = ColumnDataType.StringType;
                columns.Add(column);
            }
        }

        public bool Advance()
        {
            Clear();
            string line = reader.ReadLine();
            if (string.IsNullOrEmpty(line))
            {
                return false;
            }
            string[] values = line.Split('\t');
            foreach (ColumnDefinition column in columns)
            {
                this[column.Name] = column.Position < values.Length ? values[column.Position] : null;
            }
            return true;
        }

        public ColumnDefinitionCollection GetColumns()
        {
            return columns;
        }

        /// <summary>
        /// The stream belongs to the caller, which goes on reading the next table from it.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
