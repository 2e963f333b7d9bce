/*
 * Wraps one SQL node and renders it with a prefix chosen by two things: the SpecType of its
 * grandparent node and the target dialect. Standard adds a prefix only on PostgreSQL and MySQL.
 * Legacy adds one prefix there and a different one on SQL Server. Other dialects get the bare
 * node, and any other SpecType renders a fixed table string in place of the node.
 */
using System;

namespace Sql
{
  public class DialectNode : SqlNode
  {
    private SqlNode mNode;

    public DialectNode(SqlNode module)
    {
      this.Node = module;
    }

    public SqlNode Node
    {
      get
      {
        return this.mNode;
      }
      set
      {
        this.RemoveChild(this.mNode);
        this.AddChild(value);
        this.mNode = value;
      }
    }

    //
    // implement SqlNode

    public override string ToSql(SqlOptions info)
    {
      // Requires the node to sit two levels below an ISpecifiedNode. Otherwise this cast fails
      // before anything is rendered.
      BoolOption specType = ((ISpecifiedNode)this.ParentNode.ParentNode).SpecType;

      switch (specType)
      {
      case BoolOption.Standard:
        switch (info.SqlDialect)
        {
        case ProviderKind.PostgreSqlProvider:
        case ProviderKind.MySqlProvider:
          {
            return info.ApplyKeywordCase(StringTable.gY()) + this.Node.ToSql(info);
          }

        default:
          {
            return this.Node.ToSql(info);
          }
        }

      case BoolOption.Legacy:
        switch (info.SqlDialect)
        {
        case ProviderKind.PostgreSqlProvider:
        case ProviderKind.MySqlProvider:
          {
            return info.ApplyKeywordCase(StringTable.gy()) + this.Node.ToSql(info);
          }

        case ProviderKind.MsSqlProvider:
          {
            return info.ApplyKeywordCase(StringTable.gZ()) + this.Node.ToSql(info);
          }

        default:
          {
            return this.Node.ToSql(info);
          }
        }

      default:
        {
          return StringTable.GetText7();
        }
      }
    }

    //
    // implement ICloneable

    public override object Clone()
    {
      // Clones the wrapped node and passes it to the constructor, which attaches it as the copy's
      // child.
      return new DialectNode((SqlNode)this.Node.Clone());
    }
  }
}
