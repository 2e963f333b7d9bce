/*
 * Turns import binding values into SQL pieces and reads them back. The BindingParameter
 * constructor turns a name, a text value and a type string into a SqlNode. RawValue, ValueText and
 * ValueKind then give that node back as a plain value, as text and as a kind marker.
 * BindingCondition is a fixed set of a qualified flag, a distinct flag and a SqlCondition that
 * only its constructor sets.
 */
using App.Bootstrap;
using Expressions;
using Sql;
using System;

namespace App.Import
{
	public struct BindingCondition
	{
		private bool qualified;

		private SqlCondition distinctOn;

		private bool distinct;

		public bool Qualified
		{
			get
			{
				return this.qualified;
			}
			private set
			{
				this.qualified = value;
			}
		}

		public SqlCondition DistinctOn
		{
			get
			{
				return this.distinctOn;
			}
			private set
			{
				this.distinctOn = value;
			}
		}

		public bool Distinct
		{
			get
			{
				return this.distinct;
			}
			private set
			{
				this.distinct = value;
			}
		}

		/// <summary>
		/// Chaining to this() zero-initialises the struct, so the property setters can be called
		/// before every field has been assigned.
		/// </summary>
		public BindingCondition(bool qualified, bool distinct, SqlCondition distinctOn)
			: this()
		{
			this.Qualified = qualified;
			this.DistinctOn = distinctOn;
			this.distinct = distinct;
		}
	}
	public class BindingParameter
	{
		private string name;

		private SqlNode value;

		private bool qualified;

		public string Name
		{
			get
			{
				return this.name;
			}
			private set
			{
				this.name = value;
			}
		}

		public SqlNode Value
		{
			get
			{
				return this.value;
			}
			private set
			{
				this.value = value;
			}
		}

		public bool Qualified
		{
			get
			{
				return this.qualified;
			}
			private set
			{
				this.qualified = value;
			}
		}

		/// <summary>
		/// Unwraps a ConstantValue to its stored value and returns any other node as it is; a null
		/// Value gives null.
		/// </summary>
		public object RawValue
		{
			get
			{
				ConstantValue columnValue = this.Value as ConstantValue;
				if (columnValue != null)
				{
					return columnValue.Value;
				}
				return this.Value;
			}
		}

		public string ValueText
		{
			get
			{
				if (this.Value == null)
				{
					return null;
				}
				// An empty kind means a plain ConstantValue, so the cast is expected to hold here.
				if (string.IsNullOrEmpty(this.ValueKind))
				{
					return (string)((ConstantValue)this.Value).Value;
				}
				// Any node with a kind, such as a typed constant, data source or condition, is
				// rendered as SQL with default options.
				return this.Value.ToSql(SqlOptions.CreateDefault());
			}
		}

		/// <summary>
		/// Text constants give null; boolean, integer and unique-id constants, data sources and
		/// conditions each map to their own StringTable kind. Any other constant type or node type
		/// throws NotImplementedException.
		/// </summary>
		public string ValueKind
		{
			get
			{
				if (this.Value == null)
				{
					return null;
				}
				ConstantValue columnValue = this.Value as ConstantValue;
				if (columnValue != null)
				{
					if (columnValue.DataType == ColumnDataType.BooleanType)
					{
						return StringTable.Bc();
					}
					if (columnValue.DataType == ColumnDataType.IntegerType)
					{
						return StringTable.BD();
					}
					if (columnValue.DataType == ColumnDataType.UniqueIdType)
					{
						return StringTable.Bd();
					}
					if (QueryFactory.IsTextType(columnValue.DataType))
					{
						return null;
					}
					throw new NotImplementedException(columnValue.DataType.ToString());
				}
				if (this.Value is SqlDataSource)
				{
					if (!this.Qualified)
					{
						return StringTable.BE();
					}
					return StringTable.Be();
				}
				if (this.Value is SqlCondition)
				{
					return StringTable.BF();
				}
				throw new NotImplementedException(this.Value.ToString());
			}
		}

		/// <summary>
		/// Picks the node from the type string; for example, type "int" with value "42" stores
		/// ConstantValue(42). A value that does not parse throws FormatException from
		/// Convert.ToInt32 or new Guid, and an unknown type throws DataNodeException.
		/// </summary>
		public BindingParameter(string name, string value, string type)
		{
			this.Qualified = true;
			this.Name = name;
			if (string.IsNullOrEmpty(type))
			{
				this.Value = new ConstantValue(value);
			}
			else if (type == "bool")
			{
				this.Value = new ConstantValue(App.Storage.Xml.Helpers.ToBoolean(value));
			}
			else if (type == "int")
			{
				this.Value = new ConstantValue(Convert.ToInt32(value));
			}
			else if (type == "guid")
			{
				this.Value = new ConstantValue(new Guid(value));
			}
			else
			{
				if (!(type == "sqlexpression") && !(type == "sql"))
				{
					if (type == "sqlcondition")
					{
						this.Value = SqlStatementParser.CloneWhereClause(value);
						// The early return keeps Qualified true for conditions.
						return;
					}
					throw new DataNodeException("Unsupported type attribute \"{0}\"", type);
				}
				this.Value = SqlStatementParser.CloneRightArgument(value);
				// "sql" stays qualified and "sqlexpression" does not; for a data source, ValueKind
				// returns Be() or BE() from this flag.
				this.Qualified = (type == "sql");
			}
		}

		public BindingParameter(string name, SqlDataSource value)
		{
			this.Name = name;
			this.Value = value;
			this.Qualified = true;
		}

		public override string ToString()
		{
			return this.Name + StringTable.Bf() + this.Value;
		}
	}
}
