/*
 * One entry of a FROM list: either a plain table reference, or a join that combines a nested
 * JoinTable on the left with a table, a join type and an ON condition. Entries can nest through
 * SelectTable. ToSql renders the left side, the join keyword for Inner, LeftOuter or RightOuter,
 * the table and the condition between StringTable texts. Under GenOracleJoinCondition it instead
 * combines the condition with the left side and leaves out the join keyword.
 */
using App.Storage.Xml;
using Sql;
using Reporting;
using Expressions;

namespace Sql
{
    /// <summary>
    /// Additional table reference.
    /// </summary>
    public class JoinTable : SqlNode
    {
        /// <summary>
        /// Left side of the join; null for a plain table reference.
        /// </summary>
        private JoinTable selectTable;

        private XmlValueKind joinType;

        private DerivedTable tableRef;
        
        private SqlCondition conditionalExpression;

        /// <summary>
        /// 結合のないテーブル参照を指定するコンストラクタ。
        /// </summary>
        public JoinTable(DerivedTable tableRef)
            : this(null, XmlValueKind.None, tableRef, null)
        { }

        /// <summary>
        /// Additional table reference.
        /// </summary>
        public JoinTable(JoinTable selectTable, XmlValueKind joinType,
            DerivedTable tableLink, SqlCondition cond)
		{
            // For XmlValueKind.None the left side and condition arguments are not stored, so a
            // plain reference has neither even if they were passed in.
            if (joinType != XmlValueKind.None)
			{
				SelectTable = selectTable;
				ConditionalExpression = cond;
			}
			JoinType = joinType;
			TableRef = tableLink;
		}

        /// <summary>
        /// 結合元のテーブル参照。
        /// </summary>
        public JoinTable SelectTable
        {
            get { return selectTable; }
            set
            {
                SqlNode OldNode = selectTable;
                RemoveChild(OldNode);
                AddChild(value);
                selectTable = value;
            }
        }

        public XmlValueKind JoinType
		{
			get { return joinType; }
			set { joinType = value; }
		}

        /// <summary>
        /// このテーブル指定で参照するテーブル参照。
        /// </summary>
        public DerivedTable TableRef
        {
            get { return tableRef; }
            set
            {
                SqlNode OldNode = tableRef;
                RemoveChild(OldNode);
                AddChild(value);
                tableRef = value;
            }
        }

        /// <summary>
        /// 結合のon句の内容。
        /// </summary>
        public SqlCondition ConditionalExpression
        {
            get { return conditionalExpression; }
            set
            {
                SqlNode OldNode = conditionalExpression;
                RemoveChild(OldNode);
                AddChild(value);
                conditionalExpression = value;
            }
        }

        /// <see cref="SqlNode.ToSql"/>
        public override string ToSql(SqlOptions Context)
        {
            // A join with a left side but a None type or no condition cannot be rendered and
            // throws DataException.
            if (SelectTable != null)
            {
                if (JoinType == XmlValueKind.None)
                {
                    throw new DataException(StringTable.GetText643());
                }

                if (ConditionalExpression == null)
                {
                    throw new DataException(StringTable.GetText644());
                }
            }

            // In this mode the join is expressed through its condition joined to the left side;
            // TableRef itself is not rendered here.
            if (Context.GenOracleJoinCondition) // Oracleの結合方式
            {
                return SqlNode.FormatNodes(Context, ConditionalExpression, Context.ApplyKeywordCase(StringTable.GetText645()), XmlElementName.Join, SelectTable);
            }
            else
            {
                if (JoinType != XmlValueKind.None)
                {
                    string JoinKeyword = StringTable.GetText7();
                    // A join type other than Inner, LeftOuter or RightOuter keeps the initial
                    // StringTable text as its keyword.
                    switch (this.JoinType)
                    {
                        case XmlValueKind.Inner:
                            JoinKeyword = Context.ApplyKeywordCase(StringTable.GetText646());
                            break;
                        case XmlValueKind.LeftOuter:
                            JoinKeyword = Context.ApplyKeywordCase(StringTable.GetText647());
                            break;
                        case XmlValueKind.RightOuter:
                            JoinKeyword = Context.ApplyKeywordCase(StringTable.GetText648());
                            break;
                    }
                    return StringTable.GetText10() + SelectTable.ToSql(Context) + StringTable.GetText642() + JoinKeyword + StringTable.GetText642()
                        + TableRef.ToSql(Context) + Context.ApplyKeywordCase(StringTable.GetText649()) + ConditionalExpression.ToSql(Context) + StringTable.GetText11();
                }
                else
                {
                    return TableRef.ToSql(Context);
                }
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
            // Cloning goes through the constructor, so the left side and condition are dropped for
            // a None join type, the same way they were stored.
            return new JoinTable(
                (JoinTable)QueryFactory.CloneOrNull(SelectTable),
                JoinType,
                (DerivedTable)QueryFactory.CloneOrNull(TableRef),
                (SqlCondition)QueryFactory.CloneOrNull(ConditionalExpression)
                );
        }
    }
}
