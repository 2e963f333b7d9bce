/*
 * Renders a keyword followed by the view name quoted for the given options. Clone copies only the
 * name, since that is its whole state.
 */
namespace Sql
{
    public class ViewReference : Statement
    {
        public ViewReference(string viewName)
        {
            ViewName = viewName;
        }

        public string ViewName
        {
            get;
            set;
        }

        public override string ToSql(SqlOptions options)
        {
            return options.ApplyKeywordCase(StringTable.GetText705()) + SqlNode.QuoteIdentifier(ViewName, options);
        }

        public override object Clone()
        {
            return new ViewReference(ViewName);
        }
    }
}
