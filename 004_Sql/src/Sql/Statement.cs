/*
 * Abstract SqlNode subclass that statement nodes such as TextStatement derive from; it adds no
 * members.
 */
namespace Sql
{
    #region Statement

    public abstract class Statement : SqlNode
    {
        protected Statement()
        {

        }
    }

    #endregion
}
