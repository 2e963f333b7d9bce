/*
 * Renders a view-creation statement. It writes a keyword chosen by whether the object is a
 * CreateViewVariant, then the quoted view name, prefixed on MsSql outside the Compact variant by
 * another quoted identifier, then the nested SelectStatement's SQL.
 */
using System.Linq;
using System.Text;

namespace Sql
{
    public class CreateViewStatement : Statement
    {
        private SelectStatement selectStatement;

        public CreateViewStatement(string viewName, SelectStatement select)
        {
            ViewName = viewName;
            SelectStatement = select;
        }

        public string ViewName
        {
            get;
            set;
        }
        public SelectStatement SelectStatement
        {
            get
            {
                return selectStatement;
            }
            set
            {
                // Detaching the old select and attaching the new one keeps the node tree's
                // children in step with the field.
                RemoveChild(selectStatement);
                AddChild(value);
                selectStatement = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            StringBuilder sql = new StringBuilder();

            if (this is CreateViewVariant)
            {
                sql.Append(options.ApplyKeywordCase(StringTable.GetText701()));
            }
            else
            {
                sql.Append(options.ApplyKeywordCase(StringTable.GetText702()));
            }

            string name = QuoteIdentifier(ViewName, options);
            if (options.SqlDialect == ProviderKind.MsSqlProvider && options.SqlDialectVariants != ParseOptions.Compact)
            {
                name = QuoteIdentifier(StringTable.GetText703(), options) + StringTable.GetText43() + name;
            }

            sql.Append(options.ApplyKeywordCase(StringTable.GetText704())).Append(name).Append(StringTable.GetText639());

            // This sets UseParameter on the caller's options object, so the nested select is
            // rendered with it off and it stays false after ToSql returns.
            if (options.SqlDialect == ProviderKind.MsSqlProvider || options.SqlDialect == ProviderKind.MsJetProvider || options.SqlDialect == ProviderKind.OracleProvider) options.UseParameter = false;

            sql.Append(SelectStatement.ToSql(options));

            return sql.ToString();
        }

        public override object Clone()
        {
            // Keeps the runtime subtype and deep-clones the select, so the copy shares no child
            // nodes.
            if (this is CreateViewVariant)
                return new CreateViewVariant(ViewName, (SelectStatement)SelectStatement.Clone());
            else
                return new CreateViewStatement(ViewName, (SelectStatement)SelectStatement.Clone());
        }
    }
}
