/*
 * Holds the FROM list entries of a select query. Under GenOracleJoinCondition it folds the entries
 * into one text, joining each with a StringTable separator at Join precedence. Otherwise the base
 * collection renders them.
 */
using App.Storage.Xml;
using Reporting;
using Sql;
using Expressions;

namespace Sql
{
    /// <summary>
    /// selectクエリのfrom句の表情報を保持します。
    /// </summary>
    public sealed class JoinTableCollection : StatementCollection<JoinTable>
    {
        public JoinTableCollection()
        { }

        public JoinTableCollection(JoinTable table)
        {
            this.Add(table);
        }

        public override void Add(JoinTable item)
        {
            base.Add(item);
        }

        /// <see cref="SqlNode.ToSql"/>
        public override string ToSql(SqlOptions Context)
        {
            if (Context.GenOracleJoinCondition) // Oracleの結合方式
            {
                // Folds left to right from an initial StringTable text, so entries appear in
                // collection order.
                string Result = StringTable.GetText7();
                foreach (JoinTable TableSpecifier in this)
                {
                    Result = SqlNode.FormatBinaryWithNode(Context, Result,
                        XmlElementName.Join, Context.ApplyKeywordCase(StringTable.GetText645()), XmlElementName.Join, TableSpecifier);
                }
                return Result;
            }
            else
            {
                return base.ToSql(Context);
            }
        }

        /// <see cref="SqlNode.GetPrecedence"/>
        protected override XmlElementName GetPrecedence(SqlOptions Context)
        {
            return XmlElementName.Join;
        }

        /// <see cref="SqlNode.Clone()"/>
        public override object Clone()
        {
            // Fills a fresh collection from this one through CopyFrom.
            JoinTableCollection CloneNode = new JoinTableCollection();
            CloneNode.CopyFrom(this);
            return CloneNode;
        }
    }
}
