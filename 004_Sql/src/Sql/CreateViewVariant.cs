namespace Sql
{
    /// <summary>
    /// ALTER VIEW name AS select; CreateViewStatement renders its own keyword for it.
    /// </summary>
    public class CreateViewVariant : CreateViewStatement
    {
        public CreateViewVariant(string viewName, SelectStatement select)
            : base(viewName, select)
        {
        }
    }
}
