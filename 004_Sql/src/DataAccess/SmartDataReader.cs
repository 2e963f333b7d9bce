/*
 * Wraps an ADO.NET IDataReader as a read-only dictionary of the current row, keyed by column name.
 * The constructor matches every column in the reader's schema to a ColumnDefinition, taken from
 * the caller's select list or created from the schema, and stores each column's ordinal in
 * Position. Advance moves to the next row. The indexer, Values and the enumerators read columns
 * through TryGetValue, which converts raw values and can also produce a synthetic per-row key.
 * Close releases the reader and runs the optional callback once; Dispose goes through it.
 */
using System;
using System.Collections.Generic;
using App.Storage.Xml;
using Reporting;
using Expressions;
using Sql;
using ColumnDefinition = Expressions.ColumnDefinition;
using StorageException = DataAccess.FormattedException;

namespace DataAccess
{
	public class SmartDataReader : IDictionary<string, object>, IRowValues, IDisposable
	{
		private global::System.Data.IDataReader dataReader;
		private ColumnDefinitionCollection columns;
		private DbSession session;
		/// <summary>
		/// Counts how often each row hash has been seen over the reader's whole lifetime, so
		/// identical rows still get distinct synthetic keys.
		/// </summary>
		private global::System.Collections.Generic.Dictionary<int, int> hashCounters;
		/// <summary>
		/// Synthetic key of the current row, cached until Advance moves on.
		/// </summary>
		private string currentRowKey;
		private Callback onDispose;
		private global::System.Data.DataTable schemaTable;

		public SmartDataReader(global::System.Data.IDataReader reader, ColumnDefinitionCollection columnsinfo, DbSession connection, Callback ondispose = null)
		{
			// Set first so that a failure after the reader is stored still runs the callback
			// through Close in the catch block.
			onDispose = ondispose;
			try
			{
				Singleton<Logger>.GetInstance().LogDebug("SmartDataReader created for {0}.", new object[] { connection.ConnectionName });

				if (reader == null)
				{
					throw new ArgumentNullException("reader");
				}
				if (connection == null)
				{
					throw new ArgumentNullException("connection");
				}

				session = connection;
				// A supplied collection is used as is, so the Position values set below are
				// written into the caller's own definitions.
				columns = columnsinfo;
				if (columns == null)
				{
					columns = new ColumnDefinitionCollection();
				}
				dataReader = reader;
				schemaTable = dataReader.GetSchemaTable();

				foreach (global::System.Data.DataRow datarow in schemaTable.Rows)
				{
					ColumnDefinition drinfo = null;
					string name = (string)datarow["ColumnName"];
					if (connection.ProviderKind == ProviderKind.MsJetProvider) name = SqlNode.UnescapeHex(name);

					if (GetColumns().Contains(name))
					{
						drinfo = GetColumns()[name];
					}
					else if (columnsinfo != null)
					{
						// The scan does not stop at a match, so when several definitions qualify
						// the last one wins.
						foreach (ColumnDefinition drinfo1 in GetColumns())
						{
							// PostgreSQL truncates identifiers to 63 characters, so a returned
							// name of exactly that length is matched as a prefix of the selected
							// name.
							if (drinfo1.Name.StartsWith(name) && connection.ProviderKind == ProviderKind.PostgreSqlProvider && name.Length == 63)
							{
								drinfo = drinfo1;
							}
							else if (NameComparer.A(drinfo1.Alias, name))
							{
								drinfo = drinfo1;
							}
						}
						if (drinfo == null)
						{
							throw new StorageException("Database returned column \"{0}\" ({1}) which was not part of the select.", new object[] { name, name.Length });
						}
					}
					else
					{
						// Without a select list each schema column becomes a new definition; this
						// is the only branch that grows the collection.
						drinfo = new ColumnDefinition();
						drinfo.Name = name;
						drinfo.Table = ConstantValue.A((global::System.Type)datarow["DataType"]);
						GetColumns().Add(drinfo);
					}
					drinfo.Position = (int)datarow["ColumnOrdinal"];
					// These dialects report ordinals starting at one, so they are shifted down to
					// the zero-based index GetValue expects. Npgsql 4 (the one served here) counts
					// from zero, unlike the Npgsql this was written for, so it is no longer shifted.
					if (connection.Dialect == DatabaseProvider.MySqlDatabaseProvider) drinfo.Position = drinfo.Position - 1;
				}

				// Catches a select list that does not line up with the schema, for example five
				// selected definitions against four returned columns.
				if (GetColumns().Count != schemaTable.Rows.Count)
				{
					throw new StorageException("selected columns do not match with columns in datareader");
				}
			}
			catch
			{
				// Closing on failure releases the reader and runs the callback before the
				// exception propagates.
				Close();
				throw;
			}
		}

		public ColumnDefinitionCollection GetColumns()
		{
			return columns;
		}

		public bool Advance()
		{
			// Clearing the cached key makes the synthetic key get computed again for the new row.
			currentRowKey = null;
			return dataReader.Read();
		}

		public void Close()
		{
			// The null check makes Close idempotent, so the callback runs only on the first call,
			// whether that comes from the catch block, Dispose or the caller.
			if (dataReader != null)
			{
				dataReader.Close();
				dataReader = null;
				Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText139(), new object[] { session.ConnectionName });

				if (onDispose != null)
				{
					onDispose();
				}
			}
		}

		#region IDictionary<string, object> Members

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

		bool System.Collections.Generic.IDictionary<string, object>.TryGetValue(string key, out object value)
		{
			if (!GetColumns().Contains(key))
			{
				value = null;
				return false;
			}

			// The synthetic key is served only if it is also in the column collection, because the
			// check above returns false otherwise.
			if (key == StringTable.GetText141())
			{
				// synthetic key
				if (hashCounters == null) hashCounters = new Dictionary<int, int>();
				if (currentRowKey != null)
				{
					value = currentRowKey;
					return true;
				}
				// The hash XORs every column's name hash with the hash of its converted value,
				// skipping null values.
				int num = 0;

				foreach (ColumnDefinition drinfo1 in GetColumns())
				{
					num ^= drinfo1.Name.GetHashCode();
					object val = ConstantValue.A(dataReader.GetValue(drinfo1.Position), drinfo1.Table, (IFormatProvider)null);
					if (val != null)
					{
						num ^= val.GetHashCode();
					}
				}
				{
					int num3 = 0;
					// The first occurrence of a hash gets counter 0 and each repeat one more, so
					// rows A, B, A get 0, 0 and 1, keeping keys distinct for duplicate rows.
					if (hashCounters.TryGetValue(num, out num3))
					{
						num3++;
					}
					hashCounters[num] = num3;

					currentRowKey = num.ToString(StringTable.GetText142()) + num3.ToString(StringTable.GetText143());
					value = currentRowKey;
					return true;
				}
			}
			else
			{
				{
					ColumnDefinition column = GetColumns()[key];
					{
						{
							global::System.Exception unboxed = null;
							object boxed = null;
							try
							{
								// For Oracle numeric columns the value is fetched through
								// reflection on the reader's concrete type, so no provider types
								// are named here; the boolean property read next decides whether
								// the inner value is taken or null is used.
								if (column.Table == ColumnDataType.NumberType && session.Dialect == DatabaseProvider.OracleDatabaseProvider)
								{
									boxed = dataReader.GetType().GetMethod(StringTable.GetText144()).Invoke(dataReader, new object[] { column.Position });
									boxed = boxed.GetType().GetMethod(StringTable.GetText145()).Invoke(null, new object[] { boxed, 28 });
									if (!(bool)boxed.GetType().GetProperty(StringTable.GetText146()).GetValue(boxed, null))
									{
										boxed = boxed.GetType().GetProperty(StringTable.GetText147()).GetValue(boxed, null);
									}
									else boxed = null;
								}
								else boxed = dataReader.GetValue(column.Position);
							}
							catch (Exception ex)
							{
								// Only an exception whose type name matches the StringTable entry
								// falls back to a plain GetValue; any other exception is rethrown.
								if (ex.GetType().Name == StringTable.GetText148())
								{
									boxed = dataReader.GetValue(column.Position);
								}
								else
								{
									throw;
								}
							}

							// PostgreSQL binary columns that arrive as strings are decoded from
							// Base64 instead of going through the general conversion.
							if (session.ProviderKind == ProviderKind.PostgreSqlProvider && column.Table == ColumnDataType.BinaryType && boxed is string)
							{
								value = Convert.FromBase64String((string)boxed);
							}
							else
							{
								value = ConstantValue.A(boxed, column.Table, (IFormatProvider)null);
							}

							// An Exception object that comes back from the conversion is turned
							// into null rather than returned.
							unboxed = value as global::System.Exception;
							if (unboxed != null) value = null;
						}
					}
				}
				// Any known column reports success, even when its value ends up null.
				return true;
			}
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
				// Unlike TryGetValue, the indexer throws for a name that is not in the collection.
				if (!((IDictionary<string, object>)this).TryGetValue(name, out value))
				{
					throw new StorageException(StringTable.GetText149(), new object[] { name });
				}
				return value;
			}
			set
			{
				// Every mutating member throws, which matches IsReadOnly returning true.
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

		IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
		{
			// Values are read through the indexer, so enumerating a row that includes the
			// synthetic column also computes and caches its key.
			foreach (ColumnDefinition drinfo in GetColumns())
			{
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

		protected virtual void Dispose3(bool disposing)
		{
			if (disposing)
			{
				// Close runs before the log call, so the callback fires before the disposal
				// message is written.
				Close();
				Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText151(), new object[] { session.ConnectionName });
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose3(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion
	}
}
