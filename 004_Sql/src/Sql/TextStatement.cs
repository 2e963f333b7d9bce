/*
 * Statement holding raw SQL text that ToSql returns unchanged whatever the format options; it
 * reports no data type, and Clone copies the text into a new instance.
 */
using Expressions;

namespace Sql
{
  public class TextStatement : Statement
  {
    #region Fields

    private string plainStatement;

    #endregion

    #region Constructors

    public TextStatement(string plainStatement)
    {
      PlainStatement = plainStatement;
    }

    #endregion

    #region Methods

    public string PlainStatement
    {
      get { return plainStatement; }
      set { plainStatement = value; }
    }

    public override string ToSql ( SqlOptions format )
    {
      return PlainStatement;
    }

    public override ColumnDataType DataType
    {
      get { return ColumnDataType.NoneType; }
    }

    public override object Clone ( )
    {
      return new TextStatement( PlainStatement );
    }

    #endregion
  }

}
