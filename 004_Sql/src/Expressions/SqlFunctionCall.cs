/*
 * Models a one-argument SQL function call as a node in the SQL tree. The Function selector sets
 * the result type that DataType reports and the function name that ToSql writes around the
 * rendered argument. The argument is kept as a child node through the Argument setter. On SQL
 * Server a UniqueIdType argument gets extra wrapping text. Values can't be computed in memory,
 * because Resolve always throws.
 */
using System.Data;

namespace Expressions
{
  public class SqlFunctionCall : Sql.SqlDataSource
  {
    private ReportAlignment mFunction;
    private Sql.SqlDataSource mArgument;

    public SqlFunctionCall(ReportAlignment function, Sql.SqlDataSource argument)
    {
      Function = function;
      Argument = argument;
    }

    public ReportAlignment Function
    {
      get
      {
        return this.mFunction;
      }
      set
      {
        this.mFunction = value;
      }
    }

    public Sql.SqlDataSource Argument
    {
      get
      {
        return this.mArgument;
      }
      set
      {
        // The previous argument is detached before the new one is attached, so the node holds one
        // argument child at a time. On the first assignment, from the constructor, mArgument is
        // still null.
        this.RemoveChild(this.mArgument);
        this.AddChild(value);
        this.mArgument = value;
      }
    }

    public override ColumnDataType DataType
    {
      get
      {
        var function = this.Function;
        // jS always reports IntegerType and jT always reports NumberType, whatever the argument
        // is. js, jt and jU pass the argument's own type through. Any other selector value throws
        // a DataException naming that value.
        switch (function)
        {
        case ReportAlignment.jS:
          {
            return ColumnDataType.IntegerType;
          }

        case ReportAlignment.jT:
          {
            return ColumnDataType.NumberType;
          }

        case ReportAlignment.js:
        case ReportAlignment.jt:
        case ReportAlignment.jU:
          {
            return this.Argument.DataType;
          }

        default:
          {
            throw new DataException(StringTable.gz(), this.Function.ToString());
          }
        }
      }
    }

    public override string ToSql(Sql.SqlOptions info)
    {
      string function = null;

      Sql.SqlNode argument = this.Argument;
      string value;

      ReportAlignment variant = this.Function;
      switch (variant)
      {
      case ReportAlignment.jS:
        {
          // Only jS replaces a missing argument with a fixed text statement. The other selectors
          // have no such fallback before argument.ToSql below.
          if (argument == null) argument = new Sql.TextStatement(StringTable.fv());
          function = StringTable.HA();
          break;
        }

      case ReportAlignment.jt:
        {
          function = StringTable.Ha();
          break;
        }

      case ReportAlignment.jU:
        {
          function = StringTable.HB();
          break;
        }

      case ReportAlignment.js:
        {
          function = StringTable.Hb();
          break;
        }

      case ReportAlignment.jT:
        {
          function = StringTable.HC();
          break;
        }
      }

      // The argument is rendered once with the same options. ApplyKeywordCase is applied to the
      // function name and the wrapper texts but never to this rendered argument text.
      value = argument.ToSql(info);

      // On SQL Server a UniqueIdType argument is wrapped before the call; for jt and jU the call result is
      // wrapped again.
      if (info.SqlDialect == Sql.ProviderKind.MsSqlProvider && argument.DataType == ColumnDataType.UniqueIdType)
      {
        value = info.ApplyKeywordCase(StringTable.GE()) + value + info.ApplyKeywordCase(StringTable.Hc());

        if (this.Function == ReportAlignment.jt || this.Function == ReportAlignment.jU)
          return info.ApplyKeywordCase(StringTable.GE()) + info.ApplyKeywordCase(function) + '(' + value + ')' + info.ApplyKeywordCase(StringTable.HD());
      }

      // Example: with function name F and rendered argument a, the result is F(a), where F has
      // been passed through ApplyKeywordCase.
      return info.ApplyKeywordCase(function) + '(' + value + ')';
    }

    /// <summary>
    /// Reports the JD level for every target, without looking at the options.
    /// </summary>
    protected override Sql.XmlElementName GetPrecedence(Sql.SqlOptions target)
    {
      return Sql.XmlElementName.JD;
    }

    public override Sql.ConstantValue Resolve(DataRow data)
    {
      throw new DataException(StringTable.GetText150());
    }

    public override object Clone()
    {
      // Passes the same selector and QueryFactory.CloneOrNull of the argument to the constructor.
      // The constructor attaches that result as the copy's child through the Argument setter.
      return new SqlFunctionCall(this.Function, (Sql.SqlDataSource)QueryFactory.CloneOrNull(this.Argument));
    }
  }
}
