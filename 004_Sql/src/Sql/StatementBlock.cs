using System.Collections.Generic;

namespace Sql
{
  public class StatementBlock : StatementCollection<Statement>
  {
    #region Constructors

    public StatementBlock()
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Appends: a nested block is flattened by moving its statements one by one into this block,
    /// and any other statement is added directly.
    /// </summary>
    public void Append(SqlNode statement)
    {
      StatementBlock statements = statement as StatementBlock;
      if (statements != null)
      {
        // Removing each item from the source keeps index 0 moving forward until the source is
        // empty.
        while (statements.Count > 0)
        {
          Statement item = statements[0];
          statements.Remove(item);
          Append(item);
        }
      }
      else
      {
        base.Add((Statement)statement);
      }
    }

    /// <summary>
    /// Statements are joined with the block separator rather than the list separator.
    /// </summary>
    public override string ToSql ( SqlOptions format )
    {
      return RenderWithSeparator( format, StringTable.GetText78());
    }

    public override object Clone ( )
    {
      StatementBlock clone = new StatementBlock();
      clone.CopyFrom ( this );
      return clone;
    }

    #endregion
  }
}
