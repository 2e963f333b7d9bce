/*
 * Holds ordering items and renders them comma-separated with no spaces, keeping only the first
 * item for each column. Each OrderByItem renders its column followed by a direction keyword, or
 * nothing for ModeNone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sql
{
    public class OrderByList : StatementCollection<OrderByItem>
    {
        public OrderByList() : base() { }
        public OrderByList(params OrderByItem[] orderByColumns)
        {
            foreach (var item in orderByColumns) Add(item);
        }

        public override string ToSql(SqlOptions options)
        {
            StringBuilder sql = new StringBuilder();

            List<string> seen = new List<string>();
            string key;
            foreach (var item in this)
            {
                // The key uses default options, so duplicates are found whatever casing or quoting
                // the caller's options apply.
                key = item.Column.ToSql(SqlOptions.CreateDefault());
                // For columns a (ModeFirst), b, a (ModeSecond), only a (ModeFirst) and b are
                // written, so the later direction is lost. An empty list gives an empty string.
                if (!seen.Contains(key))
                {
                    if (sql.Length > 0) sql.Append(',');
                    sql.Append(item.ToSql(options));
                    seen.Add(key);
                }
            }

            return sql.ToString();
        }

        public override object Clone()
        {
            OrderByList copy = new OrderByList();
            copy.CopyFrom(this);
            return copy;
        }
    }

    public class OrderByItem : SqlNode
    {
        private SqlDataSource column;

        /// <summary>
        /// Without a direction, ModeNone is used and no keyword is appended.
        /// </summary>
        public OrderByItem(SqlDataSource column)
            : this(column, QueryMode.ModeNone)
        {
        }
        public OrderByItem(SqlDataSource column, QueryMode direction)
        {
            OrderDirection = direction;
            Column = column;
        }

        public SqlDataSource Column
        {
            get
            {
                return column;
            }
            set
            {
                // Detaches the old node and attaches the new one so the tree follows the field.
                RemoveChild(column);
                AddChild(value);
                column = value;
            }
        }
        public QueryMode OrderDirection
        {
            get;
            set;
        }

        public override string ToSql(SqlOptions options)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(Column.ToSql(options));
            switch (OrderDirection)
            {
                case QueryMode.ModeFirst:
                    sql.Append(options.ApplyKeywordCase(StringTable.GetText697()));
                    break;
                case QueryMode.ModeSecond:
                    sql.Append(options.ApplyKeywordCase(StringTable.GetText698()));
                    break;
                case QueryMode.ModeNone:
                    break;
            }
            return sql.ToString();
        }

        public override object Clone()
        {
            // Deep-copies the column and keeps the direction.
            return new OrderByItem((SqlDataSource)Column.Clone(), OrderDirection);
        }
    }
}
