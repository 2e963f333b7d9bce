using App.Bootstrap;
using D;
using Services;
using System;

namespace App.Import
{
	public struct BindingCondition
	{
		private bool qualified;

		private Condition distinctOn;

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

		public Condition DistinctOn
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
		/// Distinct is written through the field, the others through private setters; both end in
		/// the same backing fields.
		/// </summary>
		public BindingCondition(bool qualified, bool distinct, Condition distinctOn)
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

		private ExpressionNode value;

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

		public ExpressionNode Value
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

		public object RawValue
		{
			get
			{
				ColumnValue columnValue = this.Value as ColumnValue;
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
				// An empty kind means a plain ColumnValue, so the cast is expected to hold here.
				if (string.IsNullOrEmpty(this.ValueKind))
				{
					return (string)((ColumnValue)this.Value).Value;
				}
				return this.Value.A(NodeNames.A());
			}
		}

		public string ValueKind
		{
			get
			{
				if (this.Value == null)
				{
					return null;
				}
				ColumnValue columnValue = this.Value as ColumnValue;
				if (columnValue != null)
				{
					if (columnValue.DataType == ColumnType.DbString)
					{
						return StringTable.Bc();
					}
					if (columnValue.DataType == ColumnType.DbStringPacked)
					{
						return StringTable.BD();
					}
					if (columnValue.DataType == ColumnType.DbDateTime)
					{
						return StringTable.Bd();
					}
					if (ExpressionBuilder.A(columnValue.DataType))
					{
						return null;
					}
					// Column types outside the handled string, date and recognised set throw
					// rather than return a kind.
					throw new NotImplementedException(columnValue.DataType.ToString());
				}
				if (this.Value is ColumnExpression)
				{
					if (!this.Qualified)
					{
						return StringTable.BE();
					}
					return StringTable.Be();
				}
				if (this.Value is Condition)
				{
					return StringTable.BF();
				}
				throw new NotImplementedException(this.Value.ToString());
			}
		}

		/// <summary>
		/// An empty type keeps the text as a string value; "bool", "int" and "guid" convert the
		/// text and throw on text that does not parse.
		/// </summary>
		public BindingParameter(string name, string value, string type)
		{
			this.Qualified = true;
			this.Name = name;
			if (string.IsNullOrEmpty(type))
			{
				this.Value = new ColumnValue(value);
			}
			else if (type == "bool")
			{
				this.Value = new ColumnValue(b.Queries.B(value));
			}
			else if (type == "int")
			{
				this.Value = new ColumnValue(Convert.ToInt32(value));
			}
			else if (type == "guid")
			{
				this.Value = new ColumnValue(new Guid(value));
			}
			else
			{
				// "sqlexpression" and "sql" parse the same way and differ only in Qualified, which
				// is false for "sqlexpression".
				if (!(type == "sqlexpression") && !(type == "sql"))
				{
					if (type == "sqlcondition")
					{
						// Conditions return before the qualified flag is touched, so they keep the
						// default of true.
						this.Value = ExpressionParser.B(value);
						return;
					}
					throw new DataNodeException("Unsupported type attribute \"{0}\"", type);
				}
				this.Value = ExpressionParser.b(value);
				this.Qualified = (type == "sql");
			}
		}

		public BindingParameter(string name, ColumnExpression value)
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
