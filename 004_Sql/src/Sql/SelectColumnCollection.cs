/*
 * The select list of a query. Constructors accept ready columns or bare names, and each name
 * becomes an unaliased, unqualified ColumnRef. ToSql joins the rendered columns with commas and
 * skips columns whose Visible is false, except under RenlazaProvider, which gets every column.
 */
using System.Text;
using App.Storage.Xml;
using Reporting;
using Sql;
using Expressions;

namespace Sql
{
    /// <summary>
    /// selectクエリのselect句の列情報を保持します。
    /// </summary>
    public class SelectColumnCollection : StatementCollection<SelectColumn>
		{
        public SelectColumnCollection()
        { }
        
        public SelectColumnCollection(params SelectColumn[] selectColumns)
        {
            foreach (SelectColumn SelectColumn in selectColumns)
            {
                this.Add(SelectColumn);
            }
        }

        public SelectColumnCollection(params string[] selectColumns)
        {
            foreach (string ColumnName in selectColumns)
            {
                this.Add(new SelectColumn(new ColumnRef(ColumnName)));
            }
        }

        /// <see cref="SqlNode.ToSql"/>
            public override string ToSql(SqlOptions Context)
            {
                var Result = new StringBuilder();
                foreach (SelectColumn ColumnIdentifier in this)
                {
                    if (Context.SqlDialect == ProviderKind.RenlazaProvider || ColumnIdentifier.Visible)
                    {
                        // Commas go only between printed columns, so hidden columns leave no empty
                        // slot; a, hidden b and c give a,c.
                        if (Result.Length > 0)
                        {
                            Result.Append(',');
                        }
                        Result.Append(ColumnIdentifier.ToSql(Context));
                    }
                }
                return Result.ToString();
            }

        /// <see cref="SqlNode.Clone()"/>
            public override object Clone()
            {
                SelectColumnCollection New = new SelectColumnCollection();
                New.CopyFrom(this);
				return New;
            }
		}
}
