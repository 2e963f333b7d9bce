/*
 * Writes indexed resource states into database tables where each row is bound to a scope id and,
 * for history tables, to a validity interval from ValidFrom to ValidTo. SaveSplitSegments reads
 * the stored rows and cuts the requested interval at every stored boundary. For each piece it
 * builds the set of rows that should hold and passes it to SaveSegments. SaveSegments normalizes
 * row ids with NormalizeRows and AddPrimaryAddress, deletes, cuts or stretches the stored
 * intervals to match, inserts the rest and saves the table. SaveSingleSegment inserts one
 * normalized row directly, and EnsureRecordId derives and stores a device type for a scope.
 * indexCache and typeNameCache are filled lazily per instance and never cleared, so they hold
 * whatever this instance has read or written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using App.Catalog;
using App.Import;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Mapping;
using Sql;
using FormattedException = App.Catalog.FormattedException;

namespace Reporting
{
	/// <summary>
	/// Индексатор ресурсов.
	/// </summary>
	public class RecordStore
	{
		/// <summary>
		/// Служба правил формирования списков.
		/// </summary>
		private ListGenRuleService context;


		/// <summary>
		/// Кэширующий справочник последних индексов ресурсов по областям действия.
		/// </summary>
		private Dictionary<Guid, Dictionary<string, KeyValue>> indexCache = new Dictionary<Guid, Dictionary<string, KeyValue>>();


		/// <summary>
		/// Кэширующий справочник представлений настроек ресурсов.
		/// </summary>
		private Dictionary<string, Dictionary<Guid, string>> typeNameCache = new Dictionary<string, Dictionary<Guid, string>>();


		/// <summary>
		/// Индексатор ресурсов.
		/// </summary>
		public RecordStore()
		{
			// The private setter means this constructor is the only place Context is assigned.
			Context = new ListGenRuleService();
		}


		/// <summary>
		/// Предельная дата фиксации существования хранимого данного в области действия.
		/// </summary>
		public static readonly DateTime OpenEndDate = DateTime.Parse("2100-01-01");


		/// <summary>
		/// Идентификаторы типов устройств.
		/// </summary>
		public static readonly Dictionary<string, Guid> FieldIds = new Dictionary<string, Guid> { 
			{ DeviceTypes.Unknown, new Guid("AC71B82F-8E7C-0001-0003-000000000000") },
			{ DeviceTypes.Workstation, new Guid("AC71B82F-8E7C-0001-0003-000000000001") },
			{ DeviceTypes.Notebook, new Guid("AC71B82F-8E7C-0001-0003-000000000002") },
			{ DeviceTypes.Server, new Guid("AC71B82F-8E7C-0001-0003-000000000003") },
			{ DeviceTypes.NetworkDevice, new Guid("AC71B82F-8E7C-0001-0003-000000000004") },
			{ DeviceTypes.NetworkSwitch, new Guid("AC71B82F-8E7C-0001-0003-000000000005") },
			{ "", new Guid("AC71B82F-8E7C-0001-0003-000000000000") }
		};


		/// <summary>
		/// Служба правил формирования списков.
		/// </summary>
		public ListGenRuleService Context
		{
			get { return this.context; }
			private set { this.context = value; }
		}


		/// <summary>
		/// Запросить сведения о ресурсе.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Область действия.</param>
		/// <param name="userId">Пользователь.</param>
		/// <param name="table">Тип ресурса.</param>
		/// <param name="from">Момент времени начала действия хранения значения.</param>
		/// <param name="to">Момент времени окончания действия хранения значения.</param>
		/// <param name="byObject">Признак отбора по идентификатору объекта.</param>
		/// <returns>Сведения о ресурсах.</returns>
		private DataTable SelectRows(DbSession connection, Guid scopeId, string userId, TableDefinition table, DateTime from, DateTime to, bool byObject)
		{
			// Rows belong to the scope through ObjectIdKey when byObject is set, otherwise through
			// CompOfKey; SaveSegments uses the same flag when it writes new rows.
			SqlCondition filter = new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.Name), byObject ? RxColumnKeys.ObjectIdKey : RxColumnKeys.CompOfKey), new ConstantValue(scopeId));
			OrderByList order = null;
			// Only history tables are filtered by time, and the test is inclusive at both ends.
			// For example, a stored row [1,5] and a request [5,9] give 5 >= 5 and 1 <= 9, so the
			// row is returned. SaveSegments needs such touching rows to merge adjacent intervals.
			if (table.KeepsHistory)
			{
				filter = new BinaryCondition(SortOrder.And, filter,
					new BinaryCondition(SortOrder.And, 
						new BinaryExpression(FilterOperator.GreaterOrEqual, new ColumnRef(new TableIdentifier(table.Name), RxColumnKeys.ValidToKey), new ConstantValue(from)),
						new BinaryExpression(FilterOperator.LessOrEqual, new ColumnRef(new TableIdentifier(table.Name), RxColumnKeys.ValidFromKey), new ConstantValue(to))
					)
				);
				// User-bound tables must get a userId and other tables must not; either mismatch
				// throws with the table name.
				if (table.HoldsUserData)
				{
					if (string.IsNullOrEmpty(userId))
					{
						throw new FormattedException(StringTable.Dy(), new object[] { table.Name });
					}
					filter = QueryFactory.AndConditions(filter, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.Name), RxColumnKeys.UserIdKey), new ConstantValue(userId)));
				}
				else if (!string.IsNullOrEmpty(userId))
				{
					throw new FormattedException(StringTable.DZ(), new object[] { table.Name });
				}
				// Ordering by ValidFrom is set only for history tables; other tables return rows
				// in the order the database chooses.
				order = new OrderByList(new[] { new OrderByItem(new ColumnRef(RxColumnKeys.ValidFromKey), QueryMode.ModeSecond) });
			}


			var columns = new SelectColumnCollection(new[] { StringTable.ao() });
			// Tables without history get a constant ValidFrom and an OpenEndDate ValidTo in each
			// row, so callers can read both interval columns from any table the same way.
			if (!table.KeepsHistory)
			{
				columns.Add(new SelectColumn(new ConstantValue(DateTime.Parse(StringTable.Dz())), RxColumnKeys.ValidFromKey));
				columns.Add(new SelectColumn(new ConstantValue(RecordStore.OpenEndDate), RxColumnKeys.ValidToKey));
			}
			// Tables holding one row per scope get a constant IndexKey of 1, so code reading
			// IndexKey works for them too.
			if (!table.IsNotSingle())
			{
				columns.Add(new SelectColumn(new ConstantValue(1), RxColumnKeys.IndexKey));
			}
			return connection.QueryTable(new SelectStatement(columns, new DerivedTable(table.Name), filter, (ExpressionList)null, order, (SqlCondition)null));
		}


		/// <summary>
		/// Запросить идентификатор ресурса.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="typeTable">Тип ресурса.</param>
		/// <param name="name">Представление ресурса.</param>
		/// <returns>Идентификатор ресурса.</returns>
		private Guid GetTypeId(DbSession connection, string typeTable, string name)
		{
			// A null name is replaced before hashing and before caching, so null and that
			// replacement share one id.
			if (name == null) name = StringTable.X();
			// The first call for a typeTable loads the whole table into the cache, keyed by
			// IndexKey. Add throws if the table returns the same id twice.
			if (!typeNameCache.TryGetValue(typeTable, out var names))
			{
				names = new Dictionary<Guid, string>();
				typeNameCache.Add(typeTable, names);
				using (var reader = connection.QueryReader((Statement)QueryFactory.CreateSelect(typeTable, (SqlCondition)null)))
				{
					while (reader.Advance())
					{
						names.Add((Guid)reader[RxColumnKeys.IndexKey], (string)reader[StringTable.be()] ?? StringTable.X());
					}
				}
			}


			// The id depends only on the lowercased name, so two spellings differing only in case
			// map to one id. Only the first spelling seen is inserted.
			var id = ComputeNameId(name);
			// A missing name is inserted into the table and into the cache at once, so a later
			// call with the same name does not insert again.
			if (!names.TryGetValue(id, out var knownName))
			{
				var values = new ColumnAssignmentList();
				values.Add(new ColumnAssignment(RxColumnKeys.IndexKey, new ConstantValue(id)));
				values.Add(new ColumnAssignment(StringTable.be(), new ConstantValue(name)));
				var insert = new InsertStatement(new TableIdentifier(typeTable), values);
				connection.ExecuteNonQuery(insert);
				names.Add(id, name);
			}
			return id;
		}


		/// <summary>
		/// Запросить следующий индекс ресурса.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Ключевой ресурс.</param>
		/// <param name="tableName">Имя ресурса.</param>
		/// <param name="defaultValue">Значение ресурса по умолчанию.</param>
		/// <returns>Значение ресурса.</returns>
		private KeyValue GetNextIndex(DbSession connection, Guid scopeId, string tableName, KeyValue defaultValue)
		{
			// Indexes are cached per scope, then per table name, so the same table can count
			// separately in each scope.
			if (!indexCache.TryGetValue(scopeId, out Dictionary<string, KeyValue> indexes))
			{
				indexes = new Dictionary<string, KeyValue>();
				indexCache.Add(scopeId, indexes);
			}
			// On the first request for a table in this scope, MAX(IndexKey) is read for the scope,
			// using ObjectIdKey or CompOfKey depending on the table's HasObjId.
			if (!indexes.ContainsKey(tableName))
			{
				var columns = new SelectColumnCollection();
				columns.Add(new SelectColumn(new SqlFunctionCall(ReportAlignment.Max, new ColumnRef(RxColumnKeys.IndexKey)), StringTable.dA()));
				var idKey = Singleton<MetadataSchema>.GetInstance().GetTables().Find(tableName).HasObjId ? RxColumnKeys.ObjectIdKey : RxColumnKeys.CompOfKey;
				var query = new SelectStatement(columns, new DerivedTable(tableName), new BinaryExpression(FilterOperator.Equal, new ColumnRef(idKey), new ConstantValue(scopeId)));
				DataTable result = connection.QueryTable(query);
				var last = result.Rows[0][StringTable.dA()];
				// With no stored rows, MAX is DBNull and counting starts one step below
				// defaultValue, so the first Advance returns defaultValue. For example, default 2
				// gives a cached 1, and 2 is returned. A stored maximum of 7 gives 8, then 9 on
				// the next call.
				var index = defaultValue;
				index.StepBack();
				if (!(last is DBNull))
				{
					index = new KeyValue(last);
				}
				indexes.Add(tableName, index);
			}
			// The advanced value is written back to the cache, so each call within this instance
			// returns a new index without querying again.
			var next = indexes[tableName];
			next.Advance();
			indexes[tableName] = next;
			return next;
		}


		/// <summary>
		/// Запросить идентификатор по источнику.
		/// </summary>
		/// <param name="source">Источник.</param>
		/// <returns>Идентификатор.</returns>
		private static Guid ComputeNameId(string source)
		{
			// A null source is treated like the replacement string used in GetTypeId, so both
			// methods hash the same text.
			if (source == null) source = StringTable.X();
			// Lowercasing with the invariant culture makes the id ignore case and not depend on
			// the machine's locale.
			source = source.ToLower(CultureInfo.InvariantCulture);
			var hash = Sha1.ComputeHash(Encoding.UTF8.GetBytes(source));
			var bytes = new byte[16];
			// The first 16 bytes of the hash of the UTF-8 text become the Guid, so the same name
			// always gives the same id.
			Array.Copy(hash, bytes, bytes.Length);
			return new Guid(bytes);
		}


		/// <summary>
		/// Упорядочить набор объявлений ресурсов в пределах области действия по использованию результатов слияния настроек.
		/// </summary>
		/// <param name="nodes">Объявления ресурсов.</param>
		/// <returns>Результат упорядочения.</returns>
		public static RowSetCollection OrderByDependencies(IEnumerable<NodeKey> nodes)
		{
			// Builds the order by fixed-point passes. A node is added once it has no LinksTo, or
			// once the node formed from LinksTo with the same SubKey and Settings is already
			// ordered. Passes repeat until one adds nothing. For example, if A links to B and B
			// links to nothing, pass 1 adds B, pass 2 adds A and pass 3 ends. A node whose link
			// never resolves, because the target is absent or the links form a cycle, is left out
			// of the result.
			var ordered = new RowSetCollection();
			var added = default(bool);
			do
			{
				added = false;
				foreach (var node in nodes)
				{
					if (!ordered.ContainsKey(node))
					{
						var config = node.Config();
						if (string.IsNullOrEmpty(config.LinksTo) || ordered.ContainsKey(new NodeKey(config.LinksTo, node.SubKey(), node.Settings())))
						{
							// The value is a null placeholder; only the key order matters here.
							ordered.Add(node, (IndexedCollection)null);
							added = true;
						}
					}
				}
			} while (added);
			return ordered;
		}


		/// <summary>
		/// Определить, что проиндексированный ресурс действительно представляет ресурс описанного типа.
		/// </summary>
		/// <param name="table">Тип ресурса.</param>
		/// <param name="id">Проиндексированый ресурс.</param>
		/// <returns>Результат определения.</returns>
		public static bool NeedsRefresh(TableDefinition table, KeyValue id)
		{
			var name = table.Name;
			// Tables that are not multiple-ordered return true at once unless they are
			// multiple-fixed-first and the id is the default one. Every other case returns true
			// only for the three named tables.
			if (!table.IsMultipleOrdered())
			{
				if (!table.IsMultipleFixedFirst() || !id.Equals(KeyValue.CreateDefault(table.HasGuidIndex))) return true;
			}
			return name == StringTable.da() || name == StringTable.dB() || name == StringTable.db();
		}


		/// <summary>
		/// Нормализовать значения индексируемых свойств ресурса.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Ключевой ресурс.</param>
		/// <param name="table">Тип ресурса.</param>
		/// <param name="rows">Результат упорядочения данных.</param>
		private void NormalizeRows(DbSession connection, Guid scopeId, TableDefinition table, IndexedCollection rows)
		{
			var tableName = table.Name;
			// known maps each id already assigned in this batch to its row, so later rows can
			// detect collisions.
			var known = new Dictionary<KeyValue, RowValues>();
			// The loop runs over a copy because skipped rows are removed from rows inside it.
			foreach (var row in new List<RowValues>(rows))
			{
				var skip = false;
				// A child row always takes its parent's id, even when it has one of its own.
				if (row.GetParent() != null)
				{
					row.SetId(row.GetParent().GetId());
				}
				// Ids are assigned when a row has none, and always for the two tables compared
				// here, whose ids come from their drive field.
				if (row.GetId().IsEmpty() || tableName == StringTable.dC() || tableName == StringTable.dc())
				{
					var id = KeyValue.Create(table.HasGuidIndex);
					if (tableName == StringTable.dC() || tableName == StringTable.dc())
					{
						var field = row[StringTable.dD()];
						var drive = (string)field.GetValue().Value;
						if (drive != null) drive = drive.ToUpper(CultureInfo.InvariantCulture);
						// A value like "c:" becomes upper case, and its letter maps to a negative
						// id. For example, C gives 0 - (67 - 65 + 1) = -3, so drive letters cannot
						// clash with positive generated indexes. Any other value keeps the row's
						// current id.
						if (!string.IsNullOrEmpty(drive) && drive.Length == 2 && drive[1] == ':')
						{
							id = KeyValue.Create(table.HasGuidIndex, 0 - ((int)drive.ToUpper(CultureInfo.InvariantCulture)[0] - (int)'A' + 1));
						}
						else
						{
							id = row.GetId();
						}
					}
					else if (tableName == StringTable.da())
					{
						// The id is the case-insensitive name hash, so the same name gives the
						// same id on every run.
						var field = row[StringTable.be()];
						id = new KeyValue((object)ComputeNameId((string)field.GetValue().Value));
					}
					else if (tableName == StringTable.dB() || tableName == StringTable.db())
					{
						// The name is turned into an id through the lookup table named by the
						// table name plus a suffix, inserting the name there if needed. A row
						// without a name is dropped from the batch.
						var typeName = (string)null;
						if (row.TryGetValue(StringTable.be(), out FieldValue nameField))
						{
							typeName = (string)nameField.GetValue().Value;
						}
						if (!string.IsNullOrEmpty(typeName))
						{
							id = new KeyValue((object)this.GetTypeId(connection, tableName + StringTable.dd(), typeName));
						}
						else
						{
							skip = true;
						}
					}
					else if (!table.IsNotSingle())
					{
						// Single-row tables always use the default id.
						id = KeyValue.CreateDefault(table.HasGuidIndex);
					}
					else if (!table.IsMultipleOrdered())
					{
						// Unordered multiple tables get the next free index for this scope.
						// Counting starts at 2 when the first slot is reserved as fixed, otherwise
						// at 1. Ordered tables keep the value created above.
						id = this.GetNextIndex(connection, scopeId, tableName, KeyValue.Create(table.HasGuidIndex, table.IsMultipleFixedFirst() ? 2 : 1));
					}
					if (!skip)
					{
						// An id still empty at this point is an error for the table.
						if (id.IsEmpty())
						{
							throw new FormattedException(StringTable.dE(), new object[] { tableName });
						}
						// On a collision the id is advanced until it is free. If Advance throws,
						// the four named tables log the clash and drop the row; others throw with
						// both rows in the message.
						while (known.ContainsKey(id))
						{
							try
							{
								id.Advance();
							}
							catch (Exception ex)
							{
								var message = string.Format(StringTable.de() + Environment.NewLine + StringTable.dF() + Environment.NewLine + StringTable.df(),
									table.Name, known[id], row);
								if (tableName == StringTable.dB() || tableName == StringTable.db() || tableName == StringTable.da() || tableName == StringTable.dC())
								{
									Singleton<Logger>.GetInstance().LogError(message);
									skip = true;
									break;
								}
								throw new FormattedException(message, ex);
							}
						}
						row.SetId(id);
						// For these two tables the name field is removed once it has been turned
						// into the id, so it is not written as a column.
						if (tableName == StringTable.dB() || tableName == StringTable.db())
						{
							if (row.ContainsKey(StringTable.be()))
							{
								row.Remove(StringTable.be());
							}
						}
					}
				}
				if (!skip)
				{
					// Rows that kept their own id were not checked for collisions, so Add throws
					// here if two of them share an id.
					known.Add(row.GetId(), row);
				}
				else
				{
					rows.Remove(row);
				}
			}
		}


		/// <summary>
		/// Дополнить описание состояния сетевых сервисов значением сетевого адреса активного сетевого интерфейса.
		/// </summary>
		/// <param name="scopeId">Индексируемый ресурс.</param>
		/// <param name="table">Тип ресурса.</param>
		/// <param name="rows">Результат упорядочения данных.</param>
		private void AddPrimaryAddress(Guid scopeId, TableDefinition table, IndexedCollection rows)
		{
			var tableName = table.Name;
			foreach (var row in rows)
			{
				// Only the one table named here is changed; rows of any other table pass through
				// untouched.
				if (tableName == StringTable.dG())
				{
					// The target column is looked up in the schema of table K, and its Column name
					// is used to check the row and to add the value.
					var column = Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns().Find(StringTable.dg());
					// Addresses and masks must both be present, and a value already set in the
					// target column is never overwritten.
					if (row.ContainsKey(StringTable.dH()) && row.ContainsKey(StringTable.dh()) && !row.ContainsKey(column.Column))
					{
						var addressField = row[StringTable.dH()];
						var addresses = (IpAddressList)addressField.GetValue().Value;
						var masks = (IpAddressList)row[StringTable.dh()].GetValue().Value;
						var networks = new IpAddressList();
						if (addresses != null && addresses.Count > 0)
						{
							for (int index = 0; index < addresses.Count; index++)
							{
								PrefixedIpAddress network = null;
								var address = addresses[index];
								// Masks are paired with addresses by position; an address without
								// a mask at its position gets null.
								var mask = masks != null && masks.Count > index ? masks[index] : null;
								// A prefix length takes priority over the paired mask. Its bits
								// are set from the most significant end; for example, prefix 20 on
								// a 4-byte address gives FF FF F0 00.
								if (address.PrefixLength() > 0)
								{
									network = address;
									var maskBytes = new byte[address.AddressBytes().Length];
									for (int bit = 0; bit < address.PrefixLength(); bit++)
									{
										maskBytes[bit / 8] |= (byte)(1 << (7 - (bit % 8)));
									}
									mask = new PrefixedIpAddress(maskBytes);
								}
								if (mask != null)
								{
									network = address.ApplyMask(mask);
								}
								// An address with neither a prefix nor a mask adds no network.
								if (network != null)
								{
									networks.Add(network);
								}
							}
						}
						// The first IPv4 network wins. If there is none, the first network of any
						// family is used, and nothing is added when the list is empty.
						PrefixedIpAddress primary = null;
						foreach (var candidate in networks)
						{
							if (primary == null) primary = candidate;
							if (candidate.AddressFamily() == AddressFamily.InterNetwork)
							{
								primary = candidate;
								break;
							}
						}
						if (primary != null)
						{
							var single = new IpAddressList();
							single.Add(primary);
							row.AddValue(new FieldValue(column, new ConstantValue(single)));
						}
					}
				}
			}
		}


		/// <summary>
		/// Создать копию строки.
		/// </summary>
		/// <param name="row">Хранимое данное.</param>
		/// <param name="validFrom">Момент времени начала действия хранимого данного.</param>
		/// <param name="validTo">Момент времени окончания действия хранимого данного.</param>
		/// <returns>Копия хранимого данного.</returns>
		private static DataRow CopyRow(DataRow row, DateTime validFrom, DateTime validTo)
		{
			// The copy is created from the same table but not added to it; the caller adds it
			// after enumeration ends.
			var copy = row.Table.NewRow();
			foreach (DataColumn column in row.Table.Columns)
			{
				copy[column] = row[column];
			}
			copy[RxColumnKeys.ValidFromKey] = validFrom;
			copy[RxColumnKeys.ValidToKey] = validTo;
			return copy;
		}


		/// <summary>
		/// Зафиксировать результат индексирования ресурса.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Область действия.</param>
		/// <param name="node">Объявление ресурса.</param>
		/// <param name="rows">Результат упорядочения данных.</param>
		/// <param name="from">Момент времени начала действия хранимого данного.</param>
		/// <param name="to">Момент времени окончания действия хранимого данного.</param>
		/// <param name="store">Набор данных, содержащий хранимые данные.</param>
		public void SaveSegments(DbSession connection, Guid scopeId, NodeKey node, IndexedCollection rows, DateTime from, DateTime to, DataTable store)
		{
			// A node without a Container is bound to the scope through ObjectIdKey, otherwise
			// through CompOfKey.
			var byObject = node.Config().Container == null;
			var table = node.Provider();
			// SaveSplitSegments passes one shared table for all segments; otherwise the rows
			// overlapping the interval are read here.
			var stored = store != null ? store : this.SelectRows(connection, scopeId, node.SubKey(), table, from, to, byObject);
			var actual = new IndexedCollection();
			// Copying into a new collection keeps removals away from the caller's collection, but
			// the row objects are shared and get their ids set by NormalizeRows.
			foreach (var row in rows) actual.Add(row);
			NormalizeRows(connection, scopeId, table, actual);
			AddPrimaryAddress(scopeId, table, actual);
			// Ids change during normalization, so the index must be rebuilt before Find is used.
			actual.RebuildIndex();
			var deleted = new List<DataRow>();
			var added = new List<DataRow>();
			var extended = new Dictionary<RowValues, DataRow>();
			// Pass 1 handles stored rows that cover the whole interval and takes their matches out
			// of actual. Pass 2 then uses only the leftover actual rows to stretch adjacent stored
			// rows.
			for (int pass = 1; pass <= 2; pass++)
			{
				foreach (DataRow storedRow in stored.Rows)
				{
					var validFrom = (DateTime)storedRow[RxColumnKeys.ValidFromKey];
					var validTo = (DateTime)storedRow[RxColumnKeys.ValidToKey];
					var storedValues = new RowValues(node, storedRow, (RowValues)null);
					// Rows that do not overlap or touch the interval are ignored.
					if (validFrom > to || validTo < from) continue;
					// A covering row with no matching new state is deleted, and its outside parts
					// are added back. For example, a stored [1,10] with an interval [4,6] becomes
					// [1,4] and [6,10]. With a match, the stored row stays and the match is not
					// inserted again.
					if (validFrom <= from && validTo >= to)
					{
						if (pass != 1) continue;
						var match = actual.Find(storedValues, table);
						if (match == null)
						{
							deleted.Add(storedRow);
							if (validFrom < from)
							{
								added.Add(CopyRow(storedRow, validFrom, from));
							}
							if (validTo > to)
							{
								added.Add(CopyRow(storedRow, to, validTo));
							}
						}
						else
						{
							// Text columns are refreshed only when the stored row began before
							// this interval.
							if (from > validFrom)
							{
								this.SyncTextValues(match, storedRow);
							}
							actual.Remove(match);
						}
					}
					else if (validFrom == to || validTo == from)
					{
						if (pass != 2) continue;
						// A stored row that touches a row already stretched in this call is folded
						// into it and deleted, so consecutive touching pieces become one interval.
						foreach (var pair in extended)
						{
							var extendedValues = pair.Key;
							var extendedRow = pair.Value;
							if (extendedValues.Matches(storedValues, table))
							{
								if (validTo == (DateTime)extendedRow[RxColumnKeys.ValidFromKey])
								{
									extendedRow[RxColumnKeys.ValidFromKey] = storedRow[RxColumnKeys.ValidFromKey];
									deleted.Add(storedRow);
								}
								if (validFrom == (DateTime)extendedRow[RxColumnKeys.ValidToKey])
								{
									extendedRow[RxColumnKeys.ValidToKey] = storedRow[RxColumnKeys.ValidToKey];
									deleted.Add(storedRow);
								}
							}
						}
						// If a new state matches the touching row, that row is stretched over the
						// interval instead of inserting a new one. For example, a stored [1,4]
						// with a request [4,6] becomes [1,6].
						var adjacent = actual.Find(storedValues, table);
						if (adjacent != null)
						{
							if (from > validFrom)
							{
								this.SyncTextValues(adjacent, storedRow);
							}
							if (validTo == from)
							{
								storedRow[RxColumnKeys.ValidToKey] = to;
							}
							if (validFrom == to)
							{
								storedRow[RxColumnKeys.ValidFromKey] = from;
							}
							extended.Add(adjacent, storedRow);
							actual.Remove(adjacent);
						}
					}
					else
					{
						// Any partial overlap throws with all four dates, so callers must pass
						// intervals whose ends fall on stored boundaries; SaveSplitSegments builds
						// them that way.
						throw new FormattedException(StringTable.dI(), new object[] { validFrom, validTo, from, to });
					}
				}
			}
			// Deletions and additions are applied only after both passes, because the Rows
			// collection is being enumerated until then.
			foreach (var row in deleted) row.Delete();
			foreach (var row in added) stored.Rows.Add(row);
			// For multi-row tables, live rows sharing an index and a ValidFrom keep only the one
			// with the latest ValidTo. On a tie the row seen first is kept.
			if (table.IsNotSingle())
			{
				var latest = new Dictionary<RowKey, DataRow>();
				var duplicates = new List<DataRow>();
				foreach (DataRow storedRow in stored.Rows)
				{
					if (storedRow.RowState != DataRowState.Deleted)
					{
						var key = new RowKey(new KeyValue(storedRow[RxColumnKeys.IndexKey]), (DateTime)storedRow[RxColumnKeys.ValidFromKey]);
						if (latest.ContainsKey(key))
						{
							var previous = latest[key];
							if ((DateTime)previous[RxColumnKeys.ValidToKey] >= (DateTime)storedRow[RxColumnKeys.ValidToKey])
							{
								duplicates.Add(storedRow);
							}
							else
							{
								duplicates.Add(previous);
								latest[key] = storedRow;
							}
						}
						else
						{
							latest.Add(key, storedRow);
						}
					}
				}
				foreach (var duplicate in duplicates) duplicate.Delete();
			}
			// Whatever is left in actual had no stored counterpart and is inserted for exactly
			// this interval.
			foreach (var values in actual)
			{
				var newRow = stored.NewRow();
				if (byObject)
				{
					newRow[RxColumnKeys.ObjectIdKey] = scopeId;
				}
				else
				{
					newRow[RxColumnKeys.CompOfKey] = scopeId;
				}
				newRow[RxColumnKeys.ValidFromKey] = from;
				newRow[RxColumnKeys.ValidToKey] = to;
				if (table.HoldsUserData)
				{
					newRow[RxColumnKeys.UserIdKey] = node.SubKey();
				}
				values.WriteToRow(newRow);
				stored.Rows.Add(newRow);
			}
			// The table is saved here on each call, so each segment from SaveSplitSegments is
			// written before the next one is processed.
			DbSession.SaveTable(stored);
		}


		/// <summary>
		/// Синхронизировать описание состояния ресурса с таблицей состояний.
		/// </summary>
		/// <param name="values">Изменяемая запись.</param>
		/// <param name="row">Состояние ресурса.</param>
		private void SyncTextValues(RowValues values, DataRow row)
		{
			// Only fields whose value is a string on both sides are copied, and only when the text
			// differs; a null on either side leaves the stored value as it was.
			foreach (var field in values)
			{
				var newText = field.Value.GetValue().Value as string;
				var storedText = row[field.Key] as string;
				if (newText != null && storedText != null)
				{
					if (newText != storedText)
					{
						row[field.Key] = newText;
					}
				}
			}
		}


		/// <summary>
		/// Зафиксировать результат индексирования ресурса.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Область действия.</param>
		/// <param name="node">Объявление ресурса.</param>
		/// <param name="rows">Результат упорядочения данных.</param>
		/// <param name="from">Момент времени начала действия хранимого данного.</param>
		/// <param name="to">Момент времени окончания действия хранимого данного.</param>
		public void SaveSegments(DbSession connection, Guid scopeId, NodeKey node, IndexedCollection rows, DateTime from, DateTime to)
		{
			// Passing a null table makes SaveSegments read the stored rows itself.
			SaveSegments(connection, scopeId, node, rows, from, to, (DataTable)null);
		}


		/// <summary>
		/// Записать состояние ресурса.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Область действия.</param>
		/// <param name="node">Объявление ресурса.</param>
		/// <param name="values">Записываемое состояние ресурса.</param>
		/// <param name="from">Момент времени начала действия хранимого данного.</param>
		/// <param name="to">Момент времени окончания действия хранимого данного.</param>
		public void SaveSingleSegment(DbSession connection, Guid scopeId, NodeKey node, RowValues values, DateTime from, DateTime to)
		{
			var table = node.Provider();

			// вычислить набор актуальных ресурсов
			var actual = new IndexedCollection();
			actual.Add(values);
			// values is normalized in place through a one-element collection, so its id is set and
			// its name field may be removed before the columns below are built.
			NormalizeRows(connection, scopeId, node.Provider(), actual);
			// A row that normalization dropped is not written.
			if (actual.Count == 0) return;

			// применить ключевые значения
			AddPrimaryAddress(scopeId, node.Provider(), actual);

			// сформировать запрос на запись ресурса
			var columns = new ColumnAssignmentList();
			foreach (var field in values)
			{
				// Each value is cloned so the statement does not share constant nodes with values.
				columns.Add(new ColumnAssignment(field.Key, (ConstantValue)field.Value.GetValue().Clone()));
			}
			// The scope column here is chosen by the table's HasObjId, not by the node's Container
			// as in SaveSegments.
			columns.Add(new ColumnAssignment(table.HasObjId ? RxColumnKeys.ObjectIdKey : RxColumnKeys.CompOfKey, new ConstantValue(scopeId)));
			if (table.KeepsHistory)
			{
				columns.Add(new ColumnAssignment(RxColumnKeys.ValidFromKey, new ConstantValue(from)));
				columns.Add(new ColumnAssignment(RxColumnKeys.ValidToKey, new ConstantValue(to)));
			}
			if (table.IsNotSingle())
			{
				// The index comes from the id set during normalization.
				columns.Add(new ColumnAssignment(RxColumnKeys.IndexKey, (SqlDataSource)values.GetId().ToConstant()));
			}
			if (table.HoldsUserData)
			{
				columns.Add(new ColumnAssignment(RxColumnKeys.UserIdKey, new ConstantValue(node.SubKey())));
			}
			var insert = new InsertStatement(new TableIdentifier(node.BaseKey()), columns);

			// применить запрос
			try
			{
				// If the insert fails, a value that identifies the row is written to the console,
				// then the table is queried with the primary-key columns of this insert. Exactly
				// one matching row counts as already saved and the error is dropped; any other
				// count rethrows the original exception.
				connection.ExecuteNonQuery(insert);
			}
			catch (Exception)
			{
				if (values.ContainsKey(StringTable.be()))
				{
					var nameField = values[StringTable.be()];
					Console.WriteLine(nameField.GetValue().Value);
				}
				else if (values.ContainsKey(StringTable.di()))
				{
					Console.WriteLine(values[StringTable.di()].GetValue().Value);
				}
				else
				{
					Console.WriteLine(StringTable.ac());
				}

				// проверить, что запись уже сохранена
				SqlCondition filter = null;
				foreach (ColumnAssignment column in columns)
				{
					if (connection.TableMap.Tables.Find(node.BaseKey()).PrimaryIndex.Columns.Contains(column.ColumnName))
					{
						filter = QueryFactory.AndConditions(filter, new BinaryExpression(FilterOperator.Equal, new ColumnRef(column.ColumnName), (SqlNode)column.ValueExpression.Clone()));
					}
				}
				var existing = connection.QueryTable((SqlNode)QueryFactory.CreateSelect(node.BaseKey(), filter));
				if (existing.Rows.Count != 1)
				{
					throw;
				}
			}
		}


		/// <summary>
		/// Обновить состояние ресурса в интервале действия с разбиением по границам хранимых состояний.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Область действия.</param>
		/// <param name="node">Объявление ресурса.</param>
		/// <param name="values">Состояние ресурса.</param>
		/// <param name="from">Момент времени начала действия.</param>
		/// <param name="to">Момент времени окончания действия.</param>
		/// <param name="remove">Тип актуализации (true - исключить состояние ресурса из периода действия; false - установить состояние ресурса в периоде действия).</param>
		public void SaveSplitSegments(DbSession connection, Guid scopeId, NodeKey node, RowValues values, DateTime from, DateTime to, bool remove)
		{
			var byObject = node.Config().Container == null;
			var table = node.Provider();
			if (!table.KeepsHistory)
			{
				// Tables without history accept only open-ended updates, which are moved to start
				// at the same constant ValidFrom that SelectRows puts in their rows. Any other
				// interval returns without doing anything.
				if (to == OpenEndDate)
				{
					from = DateTime.Parse(StringTable.Dz());
				}
				else
				{
					return;
				}
			}

			// сформировать набор сведений о состоянии
			DataTable stored = SelectRows(connection, scopeId, node.SubKey(), table, from, to, byObject);

			// сформировать граничные строки набора данных
			var bounds = new List<DateTime>();
			// The interval is cut at every stored start or end that falls in [from, to), plus from
			// and to themselves, sorted without duplicates. For example, a request [3,9] with
			// stored rows [1,5] and [5,12] gives 3, 5, 9, so the segments are [3,5] and [5,9].
			foreach (DataRow row in stored.Rows)
			{
				var validFrom = (DateTime)row[RxColumnKeys.ValidFromKey];
				var validTo = (DateTime)row[RxColumnKeys.ValidToKey];
				if (validFrom >= from && validFrom < to)
				{
					if (!bounds.Contains(validFrom)) bounds.Add(validFrom);
				}
				if (validTo >= from && validTo < to)
				{
					if (!bounds.Contains(validTo)) bounds.Add(validTo);
				}
			}
			if (!bounds.Contains(to)) bounds.Add(to);
			if (!bounds.Contains(from)) bounds.Add(from);
			bounds.Sort();

			// перебор границ обновления
			for (var index = 0; index < bounds.Count; index++)
			{
				var segment = new IndexedCollection();
				var bound = bounds[index];
				// Reaching to ends the method, so bounds[index + 1] is always in range for the
				// segments that are saved.
				if (bound == to) return;

				// сформировать представление набора установленных данных в границах актуализации
				var rowFilter = string.Format(CultureInfo.InvariantCulture, StringTable.dJ(),
					RxColumnKeys.ValidFromKey, Helpers.FormatDateTimeShort(bound), RxColumnKeys.ValidToKey);
				var view = new DataView(stored, rowFilter, null, DataViewRowState.OriginalRows);
				var found = false;

				// перебор актуальных сведений о состоянии
				foreach (DataRowView rowView in view)
				{
					KeyValue id;

					// произвести поиск ресурса, к которому относится состояние
					var matches = false;
					// Every stored row needs an id to be compared. Single-row tables use the
					// default id, and other tables must return IndexKey or the method throws.
					if (!table.IsNotSingle())
					{
						id = KeyValue.CreateDefault(table.HasGuidIndex);
					}
					else if (view.Table.Columns.Contains(RxColumnKeys.IndexKey))
					{
						id = new KeyValue(rowView[RxColumnKeys.IndexKey]);
					}
					else
					{
						throw new FormattedException(StringTable.dj(), new object[] { node.BaseKey() });
					}
					// Single-row tables always match, ordered tables match by id, and other tables
					// match by comparing field values.
					if (!table.IsNotSingle())
					{
						matches = true;
					}
					else if (table.IsMultipleOrdered())
					{
						if (values.GetId().Equals(id))
						{
							matches = true;
						}
					}
					else
					{
						var candidate = new RowValues(node, rowView.Row, (RowValues)null);
						if (values.Matches(candidate, table))
						{
							matches = true;
						}
					}

					// перевести состояние в соответствии с критерием
					RowValues merged = null;
					if (matches)
					{
						// Two stored rows matching the same state in one segment throw.
						if (found)
						{
							throw new FormattedException(StringTable.dK(), new object[] { node.FullKey() });
						}
						// A match combines the stored row with the new values. When removing, the
						// match is left out of the segment, so SaveSegments deletes or cuts it.
						merged = new RowValues(node, rowView.Row, values);
						found = true;
						if (!remove) segment.Add(merged);
					}
					else
					{
						// Stored rows that do not match are kept unchanged, so SaveSegments sees
						// them as still current and does not delete them.
						merged = new RowValues(node, rowView.Row, (RowValues)null);
						segment.Add(merged);
					}
				}

				// добавить состояние в период действия при отсутствии совпадающего хранимого состояния
				if (!found && !remove) segment.Add(values);

				// зафиксировать интервал действия состояния
				SaveSegments(connection, scopeId, node, segment, bounds[index], bounds[index + 1], stored);
			}
		}


		/// <summary>
		/// Определить идентификатор типа устройства точки хранения.
		/// </summary>
		/// <param name="connection">Подключение к базе данных.</param>
		/// <param name="scopeId">Идентификатор точки хранения.</param>
		/// <param name="deviceTypeId">Заданный идентификатор типа устройства.</param>
		/// <param name="force">Признак принудительного применения заданного типа.</param>
		/// <param name="moment">Момент времени.</param>
		/// <returns>Идентификатор типа устройства.</returns>
		public Guid EnsureRecordId(DbSession connection, Guid scopeId, Guid deviceTypeId, bool force, DateTime moment)
		{
			// сформировать описание запроса
			var columns = new SelectColumnCollection(new[] { StringTable.bF(), StringTable.dk(), StringTable.dL(), StringTable.k() });
			// The query reads the method, the descriptions and the stored type, plus the MAX of
			// two further columns under the aliases dM and dN, for the row of table K whose bd
			// column equals scopeId.
			columns.Add(new SelectColumn(new SqlFunctionCall(ReportAlignment.Max, new ColumnRef(StringTable.dl())), StringTable.dM()));
			columns.Add(new SelectColumn(new SqlFunctionCall(ReportAlignment.Max, new ColumnRef(StringTable.dm())), StringTable.dN()));
			var filter = new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.bd()), new ConstantValue(scopeId));
			var query = new SelectStatement(columns, new DerivedTable(StringTable.K()), (SqlCondition)filter.Clone(), new ExpressionList(new SqlDataSource[0]), (OrderByList)null, (SqlCondition)null);

			// зафиксировать результаты запроса
			DataTable result = connection.QueryTable(query);
			DataRow record = result.Rows[0];

			// вычислить значения индексируемых на точке свойств
			var current = !Convert.IsDBNull(record[StringTable.k()]) ? (Guid)record[StringTable.k()] : Guid.Empty;
			// The type is recomputed only when none is stored, when the stored one is Unknown, or
			// when force is set with a non-empty given type. Otherwise the stored type is returned
			// unchanged.
			if (current == Guid.Empty || current == FieldIds[DeviceTypes.Unknown] || (force && deviceTypeId != Guid.Empty))
			{
				var method = Helpers.ToNullableString(record[StringTable.bF()]);
				var firstCount = Convert.ToInt32(record[StringTable.dM()]);
				var secondCount = Convert.ToInt32(record[StringTable.dN()]);
				var description = Helpers.ToNullableString(record[StringTable.dk()]);
				Helpers.ToNullableString(record[StringTable.dL()]);
				var typeId = Guid.Empty;

				// The base type follows the credential method. The two Windows-style methods give
				// Server when the lowercased description contains a marker string and Workstation
				// otherwise; unlisted methods give Unknown.
				if (method == CredentialMethods.WMI || method == CredentialMethods.Registry)
				{
					if (description != null && description.ToLower(CultureInfo.InvariantCulture).Contains(StringTable.dn()))
					{
						typeId = FieldIds[DeviceTypes.Server];
					}
					else
					{
						typeId = FieldIds[DeviceTypes.Workstation];
					}
				}
				else if (method == CredentialMethods.SNMP)
				{
					typeId = FieldIds[DeviceTypes.NetworkDevice];
				}
				else if (method == CredentialMethods.SshLinux)
				{
					typeId = FieldIds[DeviceTypes.Server];
				}
				else if (method == CredentialMethods.SshMac)
				{
					typeId = FieldIds[DeviceTypes.Workstation];
				}
				else if (method == CredentialMethods.UserEditable)
				{
					// For a user-editable method the given type is used, even when it is
					// Guid.Empty.
					typeId = deviceTypeId;
				}
				else
				{
					typeId = FieldIds[DeviceTypes.Unknown];
				}
				// A Workstation becomes a Notebook when the first count is positive, and a
				// NetworkDevice becomes a NetworkSwitch when the second count is positive.
				if (typeId == FieldIds[DeviceTypes.Workstation] && firstCount > 0)
				{
					typeId = FieldIds[DeviceTypes.Notebook];
				}
				if (typeId == FieldIds[DeviceTypes.NetworkDevice] && secondCount > 0)
				{
					typeId = FieldIds[DeviceTypes.NetworkSwitch];
				}
				// Any non-empty given type replaces the derived one. force only decides whether to
				// recompute: with Server stored and X given, force false returns Server, and force
				// true stores and returns X.
				if (deviceTypeId != Guid.Empty)
				{
					typeId = deviceTypeId;
				}

				// обновить запись точки хранения
				var values = new ColumnAssignmentList();
				values.Add(new ColumnAssignment(StringTable.GetString9(), new ConstantValue(typeId)));
				Statement command = null;
				// No stored type leads to an insert of a new record for the scope; otherwise the
				// existing record for the scope is updated.
				if (current == Guid.Empty)
				{
					values.Add(new ColumnAssignment(RxColumnKeys.CompOfKey, new ConstantValue(scopeId)));
					command = new InsertStatement(new TableIdentifier(TableNames.DeviceInfoTable), values);
				}
				else
				{
					command = new UpdateStatement(new TableIdentifier(TableNames.DeviceInfoTable), values, new BinaryExpression(FilterOperator.Equal, new ColumnRef(RxColumnKeys.CompOfKey), new ConstantValue(scopeId)));
				}
				connection.ExecuteNonQuery((SqlNode)command);
				return typeId;
			}
			else return current;
		}


		/// <summary>
		/// Объявление ключевого ресурса
		/// </summary>
		private struct RowKey
		{
			/// <summary>
			/// The index and ValidFrom together form the key SaveSegments uses to find multi-row
			/// table rows that start the same interval.
			/// </summary>
			public KeyValue Value;
			public DateTime EffectiveDate;
			public RowKey(KeyValue value, DateTime effectiveDate)
			{
				this.Value = value;
				this.EffectiveDate = effectiveDate;
			}
			/// <summary>
			/// The hash XORs the two parts that Equals compares, so equal keys always have equal
			/// hashes.
			/// </summary>
			public override Int32 GetHashCode()
			{
				return Value.GetHashCode() ^ EffectiveDate.GetHashCode();
			}
			public override bool Equals(Object obj)
			{
				var other = (RowKey)obj;
				return this.Value.Equals(other.Value) && this.EffectiveDate == other.EffectiveDate;
			}
		}

	}
}
