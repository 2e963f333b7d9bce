/*
 * A table name node in the SQL tree. It renders as the name quoted for the current options, and
 * equality follows NameComparer on the name.
 */
using System.Xml.Serialization;
using DataAccess;
using Reporting;
using Expressions;

namespace Sql
{
    /// <summary>
    /// A table reference.
    /// </summary>
    public class TableIdentifier : SqlNode
    {
        private string tableName;

        /// <summary>
		/// Usage ("TableName")
		/// </summary>
        public TableIdentifier(string name)
        {
            TableName = name;
        }

        /// <summary>
        /// Table name.
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <see cref="SqlNode.ToSql"/>
        public override string ToSql(SqlOptions context)
        {
            return SqlNode.QuoteIdentifier(TableName, context);
        }

        /// <see cref="SqlNode.Equals(object)"/>
        public override bool Equals(object obj)
        {
            TableIdentifier CastedTable = obj as TableIdentifier;
            if (CastedTable == null)
            {
                return false;
            }
            return NameComparer.AreEqual(TableName, CastedTable.TableName);
        }

        /// <see cref="SqlNode.GetHashCode"/>
        public override int GetHashCode()
        {
            // A null TableName makes this throw NullReferenceException.
            return TableName.GetHashCode();
        }

        /// <see cref="SqlNode.Clone()"/>
        public override object Clone()
        {
            // Only the name is copied, so a clone is equal to its source.
            return new TableIdentifier(this.TableName);
        }
    }
}
