/*
 * Holds column definitions keyed by column name, so a caller can look up a column's data type by
 * name. Lookups, Contains and duplicate detection all use the comparer returned by
 * ComparerFactory.Create.
 */
using System.Collections.ObjectModel;
using DataAccess;
using Expressions;

namespace Reporting
{
    /// <summary>
    /// SQL文のカラム定義のコレクションを提供します。
    /// </summary>
    public class ColumnInfoCollection : KeyedCollection<string, ColumnInfo>
    {
        /// <summary>
        /// Keys are compared with the comparer from ComparerFactory.Create, so Contains and the
        /// indexer follow its notion of equal names. Adding a second item whose name matches an
        /// existing key throws ArgumentException.
        /// </summary>
        public ColumnInfoCollection()
            : base(ComparerFactory.Create())
        { }

        /// <summary>
        /// The key is read from the item when it is added, so changing ColumnName on a stored item
        /// afterwards does not rekey it.
        /// </summary>
        protected override string GetKeyForItem(ColumnInfo cols)
        {
            return cols.ColumnName;
        }
    }

    /// <summary>
    /// カラム定義を表します。
    /// </summary>
    public class ColumnInfo
    {
        public string ColumnName;
        public ColumnDataType ColumnType;

        /// <summary>
        /// カラム定義の新しいインスタンスを初期化します。
        /// </summary>
        public ColumnInfo(string name, ColumnDataType type)
        {
            this.ColumnName = name;
            this.ColumnType = type;
        }
    }
}
