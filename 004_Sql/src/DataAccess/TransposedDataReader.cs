/*
 * Reads a query that must return exactly one row and turns it into a small table with one row per
 * selected column, so the columns can be walked as rows. The constructor drains a SmartDataReader
 * and calls each column's ValueReader with the row's values to get extra named fields. It stores
 * the column's own value in a "value" table column, exposed as VALUE. Columns without a
 * ValueReader produce no row, and SKIP and SKIPEMPTY fields can drop rows. Advance then steps
 * through the stored rows, and the dictionary members read the current one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using App.Storage.Xml;
using Reporting;
using Expressions;
using Sql;
using ColumnDefinition = Expressions.ColumnDefinition;
using StorageException = DataAccess.FormattedException;

namespace DataAccess
{
	public class TransposedDataReader : IDictionary<string, object>, IRowValues, IDisposable
	{
		private global::System.Data.DataTable table;
		/// <summary>
		/// Index of the current table row; it starts at -1, so Advance must return true before any
		/// value is read.
		/// </summary>
		private int rowIndex;
		private ColumnDefinitionCollection columns;

		public TransposedDataReader(global::System.Data.IDataReader reader, ColumnDefinitionCollection columnsinfo, DbSession connection, Callback ondispose)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			columns = new ColumnDefinitionCollection();

			// Running ordinal shared by VALUE and every field name that the ValueReaders add.
			int order = 0;
			ColumnDefinition valueproperty = new ColumnDefinition();
			valueproperty.Name = "VALUE";
			valueproperty.Table = ColumnDataType.StringType;
			valueproperty.Position = order++;
			GetColumns().Add(valueproperty);

			//=================
			// load
			//=================
			table = new global::System.Data.DataTable();
			// The callback is handed to the inner reader and runs when that reader closes at the
			// end of this constructor, which is why Close here has nothing to release.
			using (SmartDataReader smartReader = new SmartDataReader(reader, columnsinfo, connection, ondispose))
			{
				// Advanced only once here; that same first row feeds every column below.
				bool hasdata = smartReader.Advance();
				table = new System.Data.DataTable();
				table.Locale = global::System.Globalization.CultureInfo.InvariantCulture;
				table.Columns.Add("value", typeof(object));

				foreach (ColumnDefinition drinfo in columnsinfo)
				{
					string columnname = drinfo.Name;
					ColumnDataType expectedtype = drinfo.Table;

					System.Data.DataRow newrow = table.NewRow();

					ColumnDefinition.RowValueReader f = columnsinfo[columnname].ValueReader;
					// A column without a ValueReader adds no row at all.
					if (f != null)
					{
						// The ValueReader gets a fresh row shaped by the whole select list, filled
						// with the current values and DBNull for nulls; with no data the row stays
						// empty.
						System.Data.DataTable datatable = DbSession.CreateDataTable(columnsinfo, null);
						System.Data.DataRow row = datatable.NewRow();

						if (hasdata)
						{
							foreach (global::System.Collections.Generic.KeyValuePair<string, object> pair in smartReader)
							{
								row[pair.Key] = (pair.Value != null ? pair.Value : global::System.DBNull.Value);
							}
						}

						foreach (global::System.Collections.Generic.KeyValuePair<string, ConstantValue> pair in f(row))
						{
							string key = pair.Key;
							ConstantValue value = pair.Value;

							// The first time a field name appears it becomes a new string-typed
							// definition and a table column typed from that value's DataType;
							// later columns reuse it, and rows without the field keep DBNull
							// there.
							if (!GetColumns().Contains(key))
							{
								ColumnDefinition column = new ColumnDefinition();
								column.Name = key;
								column.Table = ColumnDataType.StringType;
								column.Position = order++;
								GetColumns().Add(column);
								table.Columns.Add(key, ConstantValue.A(value.DataType));
							}

							newrow[key] = value.ValueWithDBNull;
						}

						// Without data the value cell keeps its default DBNull.
						if (hasdata)
						{
							ConstantValue value = new ConstantValue(smartReader[columnname], expectedtype);
							newrow["value"] = (value.Value != null ? value.Value : global::System.DBNull.Value);
						}

						// A row is kept unless SKIP is true, or the value is DBNull and SKIPEMPTY
						// is true: with SKIPEMPTY true, a null value drops the row while a present
						// value keeps it.
						if ((!table.Columns.Contains("SKIP") || !Helpers.ToBoolean(newrow["SKIP"])) &&
							(!global::System.Convert.IsDBNull(newrow["value"]) || !table.Columns.Contains("SKIPEMPTY") || !Helpers.ToBoolean(newrow["SKIPEMPTY"])))
						{
							table.Rows.Add(newrow);
						}
					}
				}
					
				rowIndex = -1;

				// A second row is rejected; an empty result is accepted and leaves DBNull in every
				// value cell.
				if (smartReader.Advance()) throw new StorageException("Transposed select must return only one row.");
				// Close runs the callback now, and the using block's Dispose then finds the reader
				// already closed.
				smartReader.Close();
			}
		}

		public ColumnDefinitionCollection GetColumns()
		{
			return columns;
		}

		public bool Advance()
		{
			rowIndex++;
			return rowIndex < table.Rows.Count;
		}

		public void Close()
		{
		}

		#region IDictionary<string, object> Members

		/// <summary>
		/// Every mutating member throws, which matches IsReadOnly returning true.
		/// </summary>
		public void Add(string key, object value)
		{
			throw new StorageException(StringTable.GetText140());
		}

		public bool ContainsKey(string key)
		{
			return GetColumns().Contains(key);
		}

		public ICollection<string> Keys
		{
			get
			{
				
				List<string> keys = new List<string>();
				foreach (ColumnDefinition drinfo in GetColumns())
				{
					keys.Add(drinfo.Name);
				}
				return keys;
			}
		}

		public bool Remove(string key)
		{
			throw new StorageException(StringTable.GetText140());
		}

		bool IDictionary<string, object>.TryGetValue(string key, out object value)
		{
			if (!GetColumns().Contains(key))
			{
				value = null;
				return false;
			}

			// Lower-casing maps the VALUE definition onto the table's "value" column.
			value = table.Rows[rowIndex][key.ToLower(global::System.Globalization.CultureInfo.InvariantCulture)];
			return true;
		}

		public ICollection<object> Values
		{
			get
			{
				List<object> values = new List<object>();
				foreach (ColumnDefinition drinfo in GetColumns())
				{
					values.Add(this[drinfo.Name]);
				}
				return values;
			}
		}

		#endregion
		#region IDictionary<string,object> Members

		public object this[string name]
		{
			get
			{
				object value;
				if (!((IDictionary<string, object>)this).TryGetValue(name, out value))
				{
					throw new StorageException(StringTable.GetText149(), new object[] { name });
				}
				return value;
			}
			set
			{
				throw new StorageException(StringTable.GetText140());
			}
		}

		#endregion
		#region ICollection<KeyValuePair<string,object>> Members

		public void Add(KeyValuePair<string, object> item)
		{
			throw new StorageException(StringTable.GetText140());
		}

		public void Clear()
		{
			throw new StorageException(StringTable.GetText140());
		}

		public bool Contains(KeyValuePair<string, object> item)
		{
			throw new StorageException(StringTable.GetText150());
		}

		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			throw new StorageException(StringTable.GetText150());
		}

		public int Count
		{
			get
			{
				return GetColumns().Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public bool Remove(KeyValuePair<string, object> item)
		{
			throw new StorageException(StringTable.GetText140());
		}

		#endregion

		#region IEnumerable<KeyValuePair<string,object>> Members

		global::System.Collections.Generic.IEnumerator<KeyValuePair<string, object>> global::System.Collections.Generic.IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
		{
			foreach (ColumnDefinition drinfo in GetColumns())
			{
				// Each value is read through the indexer from the current row.
				yield return new KeyValuePair<string, object>(drinfo.Name, this[drinfo.Name]);
			}
		}

		#endregion
		#region IEnumerable Members

		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return CreateEnumerator();
		}

		#endregion

		#region Abstract IDataReader
		protected global::System.Collections.IEnumerator CreateEnumerator()
		{
			foreach (ColumnDefinition drinfo in GetColumns())
			{
				yield return this[drinfo.Name];
			}
		}

		protected virtual void Dispose2(bool disposing)
		{
			if (disposing)
			{
				// Once the table is released, the reader must not be advanced or read again.
				if (table != null)
				{
					table.Dispose();
					table = null;
				}
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose2(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion
	}
}
