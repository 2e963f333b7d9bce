/*
 * Renders a collection of DialectNode items as one SQL list, in a form that depends on the
 * dialect. PostgreSQL and MySQL join the items with a separator text. Oracle wraps two or more
 * items in surrounding texts but renders a single item bare. Every other dialect uses the base
 * collection rendering.
 */
using System;

namespace Expressions
{
  public class SqlListExpression : Sql.StatementCollection<Sql.DialectNode>
  {
    public SqlListExpression()
    {
    }

    public override string ToSql(Sql.SqlOptions info)
    {
      switch (info.SqlDialect)
      {
      case Sql.ProviderKind.PostgreSqlProvider:
      case Sql.ProviderKind.MySqlProvider:
        {
          return this.RenderWithSeparator(info, StringTable.GetText17());
        }

      case Sql.ProviderKind.OracleProvider:
        {
          if (1 == this.Count) return base.ToSql(info);
          return StringTable.GetText10() + base.ToSql(info) + StringTable.GetText11();
        }

      default:
        {
          return base.ToSql(info);
        }
      }
    }

    public override object Clone()
    {
      var list = new SqlListExpression();
      list.CopyFrom(this);
      return list;
    }
  }
}
