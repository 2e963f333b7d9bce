/*
 * Represents one node in a tree of data rows. Each node keeps named values in a dictionary, and
 * its children are loaded lazily by running the SQL of its ReportDefinition sections and turning
 * each result row into a child DataNode. Load starts LoadAsync on a background thread, and
 * LoadCallBack clears m_asyncResult when it ends. Callers either block in Load(true) or stream
 * children through EnumerateDescendants while rows arrive, all coordinating through Monitor on
 * m_lock. GetValue resolves names through the parent chain, section parameters and computed keys,
 * and ResolveTemplate substitutes those values into SQL trees before execution. Which children are
 * visible is decided by predicates built from sort-column labels, and Expand or ApplyFilter can
 * apply them again.
 */
namespace App.Bootstrap {
	using System;
	using System.Data;
	using System.Threading;
	using System.Globalization;
	using System.Text;
	using System.Xml;
	using System.Collections;
	using System.Collections.Generic;

	using Sql;
	using App.Storage.Xml;
	using DataAccess;
	using Expressions;
	using Reporting;
	using App.Catalog;
	using App.Import;

	/// <summary>
	/// Specific implementation of INode interface containting all functionality required
	/// by most node objects.
	/// </summary>
	public class DataNode : INode, IList<INode>, ICloneable {
		#region Private Fields

		/// <summary>
		/// Stores generic user-data and named constants defined iin context 
		/// </summary>
		Dictionary<string, object> m_Fields = new Dictionary<string, object>(ComparerFactory.A());

		/// <summary>
		/// Stores reference to the section object, which defines this node's
		/// data source and data structure.
		/// </summary>
		FilterCriteria m_dataElement;

		/// <summary>
		/// Stores full list of all child context objects currently loaded in memory
		/// </summary>
		List<INode> m_children;

		/// <summary>
		/// Stores list of filtered (Visible) child context objects, updated after Filter() has run
		/// </summary>
		List<INode> m_visibles;

		/// <summary>
		/// Stores total (Virtual) child count, which is initialized after calling Load() thread returns;
		/// </summary>
		int m_childCount;

		/// <summary>
		/// Stores total Visible child count, which is initialized after calling Filter()
		/// </summary>
		int m_visibleCount;

		/// <summary>
		/// Determines whether the child lists must be sorted once loading has completed.
		/// </summary>
		volatile bool m_bRebuildHierarchy = false;

		/// <summary>
		/// Stores the columns returned by the queries of this node.
		/// </summary>
		ColumnDefinitionCollection m_dataColumns;

		/// <summary>
		/// Thread synchronization object
		/// </summary>
		object m_lock = new object();

		/// <summary>
		/// Store async task execution state
		/// </summary>
		IAsyncResult m_asyncResult;

		/// <summary>
		/// Store exception encountered during asynchronous excution
		/// </summary>
		Exception m_exception;

		#endregion

		#region INode Property Implementations
		/// <summary>
		/// Root of the whole tree; AttachChild copies it into every loaded child, and the path key
		/// stops climbing when it reaches this node.
		/// </summary>
		INode m_owner;
		public INode Root() {
			return this.m_owner;
		}

		public void SetRoot(INode i) {
			m_owner = i;
		}

		INode m_parent;
		public INode Parent() {
			return this.m_parent;
		}

		public void SetParent(INode i) {
			m_parent = i;
		}

		/// <summary>
		/// Set by IsValid; Load calls IsValid first whenever this is still null.
		/// </summary>
		ReportDefinition m_conditions;
		public ReportDefinition Report() {
			return this.m_conditions;
		}

		void SetReport(ReportDefinition i) {
			m_conditions = i;
		}

		public IEnumerable<string> GetPropertyNames() {
			return new List<string>(m_Fields.Keys);
		}

		/// <summary>
		/// Reads GetIsAnd of the node's section, so it needs m_dataElement to be set, which
		/// LoadAsync and Clone do for child nodes.
		/// </summary>
		public bool IsExpanded() {
			return m_dataElement.GetIsAnd();
		}

		/// <summary>
		/// Set to true by IsValid when any section of the report has GetIsAnd false; no shown code
		/// sets it back to false.
		/// </summary>
		bool m_isSelectedForTranspose;
		public bool IsVisible() {
			return this.m_isSelectedForTranspose;
		}

		void SetIsVisible(bool value) {
			m_isSelectedForTranspose = value;
		}

		/// <summary>
		/// Set from the visibility predicate by LoadAsync and ApplyFilter; true exactly when the
		/// node was placed in its parent's m_visibles.
		/// </summary>
		bool m_isSelectedByParent;
		public bool IsLeaf() {
			return this.m_isSelectedByParent;
		}

		void SetIsLeaf(bool value) {
			m_isSelectedByParent = value;
		}
		#endregion

		#region DataNode Members

		/// <summary>
		/// Works on a clone, so the caller's tree is unchanged. Each pass replaces every
		/// SqlNamedExpression with its value and every SqlIdentifier with a condition or removes
		/// it. Passes repeat while anything was found, because substituted values can contain
		/// further placeholders, and stop once a pass finds none or the tree has been removed
		/// entirely, in which case null is returned.
		/// </summary>
		public SqlNode ResolveTemplate(SqlNode row, FilterCriteria relation) {
			SqlNode cl = (SqlNode)row.Clone();

			bool more;
			do {
				more = false;

				SqlNode[] identifiers = cl.FindDescendants(typeof(SqlNamedExpression), true, true);
				foreach(SqlNode identifier in identifiers) {
					object fieldvalue = GetValue(((SqlNamedExpression)identifier).Name, relation);

					// SqlNode values are inserted as clones; any other non-null value becomes a
					// ConstantValue typed from its runtime type, and null becomes a null string
					// constant.
					SqlNode identifierNew = fieldvalue as SqlNode;
					if(identifierNew == null) {
						if(fieldvalue != null) {
							identifierNew = new ConstantValue(fieldvalue, ConstantValue.A(fieldvalue.GetType()));
						}
						else {
							identifierNew = new ConstantValue((string)null);
						}
					}

					// When the placeholder is the tree's own root there is no parent to call
					// ReplaceChild on, so the replacement becomes the new root.
					if(identifier != cl) {
						identifier.ParentNode.ReplaceChild(identifier, (SqlNode)identifierNew.Clone());
					}
					else {
						cl = (SqlNode)identifierNew.Clone();
					}

					more = true;
				}

				SqlNode[] functions = cl.FindDescendants(typeof(SqlIdentifier), true, true);
				foreach(SqlNode function in functions) {
					object fieldvalue = GetValue(((SqlIdentifier)function).Name, relation);

					// A SqlCondition value is used as it is; a string value is parsed into a
					// where-condition first.
					SqlCondition fieldvalueNew = fieldvalue as SqlCondition;
					if(fieldvalueNew == null && fieldvalue is string) {
						fieldvalueNew = SqlStatementParser.CloneWhereClause((string)fieldvalue);
					}

					// An identifier with no usable condition is cut out of the tree. A
					// SelectStatement can detach it in place; a bare condition is wrapped in a
					// temporary select on StringTable.R() so detaching shrinks its where clause,
					// and whatever remains (or null) becomes the new root.
					if(fieldvalueNew == null) {
						if(function != cl) {
							Exception exception;
							if(typeof(SelectStatement).IsAssignableFrom(cl.GetType())) {
								exception = RowFilterRewriter.DetachCondition((SqlCondition)function, true);
							}
							else {
								SelectStatement query = QueryFactory.CreateSelect(StringTable.R(), (SqlCondition)cl);
								exception = RowFilterRewriter.DetachCondition((SqlCondition)function, true);
								if(query.Where != null) {
									cl = query.Where;
									cl.ParentNode = null;
								}
								else {
									cl = null;
								}
							}
							// DetachCondition reports failure by returning an exception rather
							// than throwing it, so it is thrown here.
							if(exception != null) {
								throw exception;
							}
						}
						else {
							// The whole tree was an identifier without a value, so the result is
							// null and the loop ends.
							cl = null;
						}
					}
					else if(function.ParentNode == null) {
						cl = (SqlNode)fieldvalueNew.Clone();
					}
					else {
						function.ParentNode.ReplaceChild(function, (SqlNode)fieldvalueNew.Clone());
					}

					more = true;
				}

			} while(cl != null && more != false);

			return cl;
		}

		/// <summary>
		/// Text between pairs of '$' is looked up with GetValue; other characters are copied. A
		/// name that is exactly one token returns the looked-up object with its own type, e.g.
		/// "$a$" with a=5 returns the int 5, while "x$a$" returns the string "x5". An empty name
		/// returns null, and text after an unclosed '$' is dropped.
		/// </summary>
		object CalculatedFieldAwareAccessor(string name, FilterCriteria relation) {
			StringBuilder fieldvalue = new StringBuilder(0);
			int i = 0;
			bool isDelimitedFunction = false;
			StringBuilder functionName = new StringBuilder();
			bool doCalc = true;
			object retValue = null;

			while(i < name.Length) {
				char c = name[i];
				//Start Calculated Function Parsing mode
				if(c == '$' && !isDelimitedFunction) {
					isDelimitedFunction = true;
				}
				// Currently Parsing a Calculated Function
				else if(isDelimitedFunction) {
					// End of function
					if(c == '$') {
						// A second token turns the result into text only when an earlier token
						// produced a non-null value.
						if(retValue != null) {
							doCalc = false;
						}

						retValue = GetValue(functionName.ToString(), relation);
						fieldvalue.Append(retValue);

						// start new function string
						functionName = new StringBuilder();
						// End function parsing
						isDelimitedFunction = false;


					}
					// Parse function
					else {
						functionName.Append(c);
					}
				}
				// Parse normal character
				else {
					fieldvalue.Append(c);
					doCalc = false;
				}

				i++;
			}

			if(doCalc) {
				return retValue;
			}
			else {
				return fieldvalue.ToString();
			}
		}

		/// <summary>
		/// Returns the first attribute whose Name equals the given name by ordinal comparison, or
		/// null.
		/// </summary>
		XmlAttribute GetKnownXmlAttribute(XmlNode xmlData, string name) {
			foreach(XmlAttribute attribute in xmlData.Attributes) {
				if(attribute.Name == name) {
					return attribute;
				}
			}
			return null;
		}

		/// <summary>
		/// A node may have only one parent: attaching a child that already has one throws. The
		/// child inherits this node's root.
		/// </summary>
		void AttachChild(INode i) {
			if(i.Parent() != null) {
				throw new DataNodeException(StringTable.r());
			}
			i.SetParent(this);
			((DataNode)i).SetRoot(this.Root());
		}
		
		/// <summary>
		/// Formats the value under StringTable.s() with the format string StringTable.S().
		/// </summary>
		public override string ToString() {
			return string.Format(StringTable.S(), GetValue(StringTable.s()));
		}

		/// <summary>
		/// Without a report, IsValid(false) builds one from the login-name value first. A finished
		/// load returns at once; a load in progress is not started twice, only waited on.
		/// </summary>
		void Load(bool wait) {
			if(this.Report() == null) {
				IsValid(false);
			}
			lock(m_lock) {
				if(this.HasChildren() && m_asyncResult == null) {
					return; //Already Loaded
				}

				if(!this.HasChildren() && m_asyncResult == null) {
					// LoadAsync runs on a thread-pool thread; LoadCallBack runs when it finishes
					// and clears m_asyncResult.
					m_asyncResult = new ThreadStart(this.LoadAsync).BeginInvoke(LoadCallBack, null);
				}
			}
			// The wait handle is read under the lock but waited on outside it, so LoadAsync can
			// still take the lock; the loop ends once LoadCallBack has cleared m_asyncResult.
			if(wait) {
				while(true) {
					WaitHandle waitHandle;
					lock(m_lock) {
						if(m_asyncResult == null) {
							break;
						}
						waitHandle = m_asyncResult.AsyncWaitHandle;
					}

					waitHandle.WaitOne();
				}

				//If there was an exception, throw one here on the calling thread.
				if(m_exception != null) {
					throw new Exception(StringTable.T(), m_exception);
				}
			}
		}

		void LoadAsync() {
			try {
				DbSession connection;
				bool authenticationByIp;

				// The lists are replaced by empty ones before querying, so readers see a load in
				// progress instead of stale children.
				lock(m_lock) {
					m_children = new List<INode>();
					m_visibles = new List<INode>();
					m_childCount = 0;
					m_visibleCount = 0;
					m_bRebuildHierarchy = false;
				}

				if(this.Report() != null) {

					connection = AppBootstrap.OpenSession(StringTable.t());

					try {
						// When the flag under StringTable.U() is true, only sections with GetIsAnd
						// true are queried, and the flag is copied into every child.
						authenticationByIp = Helpers.ToBoolean(GetValue(StringTable.U()));

						m_dataColumns = new ColumnDefinitionCollection();

						foreach(FilterCriteria condition in this.Report().Sections) {
							if(!authenticationByIp || condition.GetIsAnd()) {

								SelectStatement dataElementRecurse = (SelectStatement)ResolveTemplate((SqlNode)condition.GetValueType(), condition);
								// Non-transposed queries are ordered in SQL by the sort columns;
								// transposed ones set m_bRebuildHierarchy so the lists are sorted
								// in memory after loading.
								if(!dataElementRecurse.Transpose) {
									Details().ApplyOrdering(dataElementRecurse);
								}
								else {
									m_bRebuildHierarchy = true;
								}

								ColumnDefinitionCollection columns = null;
								Statement statement = connection.RewriteStatementWithFilter((Statement)dataElementRecurse, out columns);
								// The rewritten statement is resolved a second time, so
								// placeholders in the filtered statement are substituted too.
								statement = (Statement)ResolveTemplate(statement, condition);
								IRowValues reader = connection.QueryReaderCore(statement, columns);

								try {
									// Columns are merged across all sections by name. A name that
									// reappears with a different Table type throws, naming this
									// node's StringTable.V() value and the column.
									foreach(Expressions.ColumnDefinition column in reader.GetColumns()) {
										if(m_dataColumns.Contains(column.Name)) {
											Expressions.ColumnDefinition existing = m_dataColumns[column.Name];
											if(existing.Table != column.Table) {
												throw new DataNodeException(StringTable.u(), new object[] { GetValue(StringTable.V()), column.Name });
											}
										}
										else {
											m_dataColumns.Add(column);
										}
									}

									// Built per section after the columns are merged, because
									// GenerateContextClause reads m_dataColumns to type its column
									// references.
									Predicate<INode> filter = CreatePredicate(GenerateContextClause(), false);

									while(reader.Advance()) {
										DataNode child = new DataNode();

										AttachChild(child);

										child.m_dataElement = condition;

										if(authenticationByIp) {
											child.SetValue(StringTable.U(), true);
										}

										// For GetIsAnd sections, the StringTable.v() column is
										// parsed as XML into the StringTable.W() value. The
										// StringTable.w() column is split into conditions, and
										// each one becomes a BindingParameter named after its
										// left-hand column. All other columns go through SetValue.
										if(condition.GetIsAnd()) {

											foreach(KeyValuePair<string, object> field in reader) {
												if(field.Key.Equals(StringTable.v())) {
													child.SetValue(StringTable.W(), XmlData((string)field.Value));
												}
												else if(field.Key.Equals(StringTable.w()) && field.Value != null) {
													foreach(BinaryExpression parameter in SqlStatementParser.GetConditionList((string)field.Value)) {
														string parameterName = ((ColumnRef)parameter.LeftArgument).ColumnName;
														child.SetValue(parameterName, new BindingParameter(parameterName, (SqlDataSource)parameter.RightArgument));
													}
													continue;
												}
												else {
													child.SetValue(field.Key, field.Value);
												}
											}
										}
										else {
											// Values are stored directly; DBNull and null values
											// leave no field at all.
											foreach(KeyValuePair<string, object> field in reader) {
												child.Fields_SetIndexer(field.Key, field.Value);
											}
										}

										// Formatting runs before the filter test, so values it
										// sets are visible to the check and the predicate.
										TemplateProcessor.FormatNode(child, StringTable.X());

										bool passedFilterCriteria = false;
										// Rows whose StringTable.x() value converts to true are
										// dropped and never become children.
										if(Helpers.ToBoolean(child.GetValue(StringTable.x()))) {
											passedFilterCriteria = true;
										}

										if(passedFilterCriteria == false) {
											// Each kept child is added under the lock. Children
											// from GetIsAnd sections are listed but not counted,
											// so m_visibleCount can be smaller than
											// m_visibles.Count: with three visible children, one
											// of them from such a section, the counts are 2 and 3.
											lock(m_lock) {
												m_children.Add(child);
												child.SetIsLeaf(filter(child));

												if(child.IsLeaf()) {
													m_visibles.Add(child);

													if(!condition.GetIsAnd()) {
														m_visibleCount++;
													}
													//Signal readers waiting for visible rows in Reader()
													Monitor.PulseAll(m_lock);
												}
												if(!condition.GetIsAnd()) {
													m_childCount++;
												}

											}
										}
									}
								}
								finally {
									if(reader != null) {
										((IDisposable)reader).Dispose();
									}
								}
							}
						}
					}
					finally {
						if(connection != null) {
							((IDisposable)connection).Dispose();
						}
					}
				}
			}
			catch(Exception e) {
				// Rows loaded before the failure stay in the lists; the stored exception is raised
				// by Load(true) and EnumerateDescendants.
				lock(m_lock) {
					m_exception = e;
					Monitor.PulseAll(m_lock);
				}
			}

			// Runs even after a failure. Each sort column re-sorts both lists completely;
			// List.Sort is not stable, so ties in a later column need not keep the order of an
			// earlier pass.
			if(m_bRebuildHierarchy) {
				lock(m_lock) {
					foreach(SortColumn mergable in Details().Columns()) {
						SortColumn criterion = mergable;
						// Keys of the same comparable type use CompareTo; mixed types compare
						// their ToString text, so 5 against "abc" compares "5" with "abc".
						// Descending columns negate the result. A comparable key sorts before a
						// non-comparable one, and when a's key is not comparable the result is 1.
						Comparison<INode> comparison = delegate(INode a, INode b) {
							object aKey = a.GetValue(criterion.Key());
							object bKey = b.GetValue(criterion.Key());
							IComparable aKeyComparer = aKey as IComparable;
							IComparable bKeyComparer = bKey as IComparable;
							if(aKeyComparer != null && bKeyComparer != null) {
								int result;
								if(aKeyComparer.GetType() == bKeyComparer.GetType()) {
									result = aKeyComparer.CompareTo(b.GetValue(criterion.Key()));
								}
								else {
									result = aKeyComparer.ToString().CompareTo(b.GetValue(criterion.Key()).ToString());
								}
								if(!criterion.IsDescending()) {
									return result;
								}
								else {
									return (-result);
								}
							}
							else if(aKeyComparer != null) {
								return -1;
							}
							else {
								return 1;

							}
						};
						m_children.Sort(comparison);
						m_visibles.Sort(comparison);
					}
					// Clearing the flag and pulsing releases enumerators that were holding back
					// while the lists were unsorted.
					m_bRebuildHierarchy = false;
					Monitor.PulseAll(m_lock);
				}
			}
		}

		/// <summary>
		/// Returns null for null or empty text; otherwise parses the text with XmlResolver set to
		/// null, so external references are not fetched.
		/// </summary>
		static XmlDocument XmlData(string loginName) {
			XmlDocument doc = null;
			if(!string.IsNullOrEmpty(loginName)) {
				doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(loginName);
			}
			return doc;
		}

		/// <summary>
		/// Queries StringTable.Y() for rows whose StringTable.y() column equals this node's
		/// StringTable.V() value; returns null when there is no value or no row.
		/// </summary>
		DataTable GetUserLogin() {
			string loginName = (string)GetValue(StringTable.V());
			if(loginName == null) {
				return null;
			}

			//Create Search condition on Login Name
			SelectStatement loginCondition = QueryFactory.CreateSelect(StringTable.Y(), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.y()), new ConstantValue(loginName)));

			//Retrieve search condition
			DataTable dtauser = AppBootstrap.CurrentSession().QueryTable(loginCondition);

			//Test for the loginName column more than 0 rows
			if(dtauser.Rows.Count > 0) {
				//If row found return with dataset
				return dtauser;
			}
			//Otherwise return with null
			return null;
		}
		/// <summary>
		/// Generate new search clause based on the sort columns of this node
		/// </summary>
		/// <returns>New search clause</returns>
		SqlCondition GenerateContextClause() {
			// Only sort columns with a non-empty Label contribute, each one typed from
			// m_dataColumns (StringType when the query did not return it) and ANDed together. Null
			// means no labels, and CreatePredicate then accepts everything. m_dataColumns is set
			// by LoadAsync.
			SqlCondition clause = null;
			foreach(SortColumn eo in Details()) {
				if(!string.IsNullOrEmpty(eo.Label())) {
					ColumnDataType dtype;
					if(m_dataColumns.Contains(eo.Key())) {
						dtype = m_dataColumns[eo.Key()].Table;
					}
					else {
						dtype = ColumnDataType.StringType;
					}

					ColumnRef value = new ColumnRef(eo.Key());
					value.Type = dtype;

					clause = QueryFactory.AndConditions(clause, ColumnMappingTable.CreateFilter(value, eo.Label()));
				}
			}
			return clause;
		}

		/// <summary>
		/// The returned predicate tests a node by copying its values into a DataRow and calling
		/// condition.Matches. The row's schema holds one column per ColumnRef in the condition and
		/// is built once per parent, then cached in rowCache for later calls of the same predicate.
		/// </summary>
		static Predicate<INode> CreatePredicate(SqlCondition condition, bool includeUnmatched) {
			if(condition == null) {
				return AcceptAll;
			}

			Dictionary<INode, DataRow> rowCache = new Dictionary<INode, DataRow>();
			return delegate(INode node) {
				DataRow row;
				DataNode parent = (DataNode)node.Parent();
				if(!rowCache.TryGetValue(parent, out row)) {
					DataTable table = new DataTable();
					row = table.NewRow();
					foreach(SqlNode item in condition.FindDescendants(typeof(ColumnRef))) {
						ColumnRef reference = (ColumnRef)item;
						ColumnDataType type;
						if(parent.m_dataColumns.Contains(reference.ColumnName)) {
							type = parent.m_dataColumns[reference.ColumnName].Table;
						}
						else {
							type = ColumnDataType.StringType;
						}
						if(!table.Columns.Contains(reference.ColumnName)) {
							DataColumn column = table.Columns.Add(reference.ColumnName, ConstantValue.A(type));
							column.ExtendedProperties[typeof(ColumnDataType)] = type;
						}
					}
					rowCache.Add(parent, row);
				}

				DataNode dataNode = node as DataNode;
				// With includeUnmatched false, children of GetIsAnd sections pass without being
				// tested.
				if(!includeUnmatched && dataNode != null && dataNode.m_dataElement.GetIsAnd()) {
					return true;
				}

				bool restart;
				do {
					restart = false;
					foreach(DataColumn column in row.Table.Columns) {
						object value = node.GetValue(column.ColumnName);
						// A value that does not fit its column's type replaces the column with one
						// of the value's type and restarts the copy; an Int32 column given the
						// string "12" becomes a string column. Null values are stored as DBNull.
						if(value != null && !column.DataType.IsAssignableFrom(value.GetType())) {
							row.Table.Columns.Remove(column);
							row.Table.Columns.Add(column.ColumnName, value.GetType());
							restart = true;
							break;
						}
						row[column.ColumnName] = value != null ? value : DBNull.Value;
					}
				} while(restart);

				return condition.Matches(row);
			};
		}

		/// <summary>
		/// All IList mutators throw; children change only through loading, Collapse and filtering.
		/// </summary>
		public void Add(INode item) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Waits for a complete load and searches only the visible children.
		/// </summary>
		public bool Contains(INode item) {
			Load(true);
			return this.m_visibles.Contains(item);
		}

		public void CopyTo(INode[] array, int arrayIndex) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Streams the visible children while they load instead of waiting for the whole load.
		/// </summary>
		public IEnumerator<INode> GetEnumerator() {
			return this.EnumerateDescendants(true);
		}

		/// <summary>
		/// Starts a load without waiting and yields children as LoadAsync appends them, from
		/// m_visibles when visible is true and from m_children otherwise. The lock is held while
		/// checking but released around each yield, so caller code and the loader can run. When the
		/// reader has caught up, or a sort is pending, it waits up to 100 ms or until pulsed, and
		/// it ends only when no load is running and no error is stored.
		/// </summary>
		public IEnumerator<INode> EnumerateDescendants(bool visible) {
			Load(false);
			int readerIndex = 0;

			Monitor.Enter(m_lock);
			while(true) {
				if((visible ? m_visibles : m_children) == null ||
					readerIndex >= (visible ? m_visibles : m_children).Count ||
					m_bRebuildHierarchy) {
					if(m_asyncResult == null && m_exception == null) {
						Monitor.Exit(m_lock);
						yield break;
					}
					Monitor.Wait(m_lock, 100);
				}

				if((visible ? m_visibles : m_children) != null &&
					readerIndex < (visible ? m_visibles : m_children).Count &&
					m_bRebuildHierarchy == false) {
					INode member = (visible ? m_visibles : m_children)[readerIndex];
					Monitor.Exit(m_lock);
					yield return member;

					Monitor.Enter(m_lock);
					readerIndex++;
				}

				// A stored load error is thrown from the enumerator, wrapped, after the lock is
				// released.
				if(m_exception != null) {
					Monitor.Exit(m_lock);
					throw (new Exception(StringTable.gk(), m_exception));
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			foreach(INode c in this) {
				yield return c;
			}
		}

		/// <summary>
		/// Index, indexer and Count all wait for a complete load and refer to the visible list
		/// only.
		/// </summary>
		public int IndexOf(INode item) {
			Load(true);
			return this.m_visibles.IndexOf(item);
		}

		public void Insert(int index, INode item) {
			throw new NotSupportedException();
		}

		public bool Remove(INode item) {
			throw new NotSupportedException();
		}

		public void RemoveAt(int index) {
			throw new NotSupportedException();
		}

		public INode this[int index] {
			get {
				Load(true);
				return this.m_visibles[index];
			}
			set {
				throw new NotSupportedException();
			}
		}

		public void Clear() {
			throw new NotSupportedException();
		}

		public int Count {
			get {
				Load(true);
				return this.m_visibles.Count;
			}
		}

		public bool IsReadOnly {
			get {
				return false;
			}
		}

		/// <summary>
		/// True only when a visible list exists and no load is pending; false while loading and
		/// after Collapse, which makes Load start a fresh query.
		/// </summary>
		public bool HasChildren() {
			bool retv;
			Monitor.Enter(m_lock);
			try {
				retv = (m_visibles != null && m_asyncResult == null);
			}
			finally {
				Monitor.Exit(m_lock);
			}
			return retv;
		}

		/// <summary>
		/// Unlike Count, this excludes children from GetIsAnd sections.
		/// </summary>
		public int ChildCount() {
			Load(true);
			return m_visibleCount;
		}

		/// <summary>
		/// Needs a login-name value under StringTable.V(); without one it returns false and leaves
		/// the report untouched, so a later LoadAsync finds no report and loads no children. A
		/// missing report or reLoad builds a new report; otherwise the existing one reloads and its
		/// result is returned.
		/// </summary>
		public bool IsValid(bool reLoad = false) {
			bool ok = true;
			string loginName = (string)GetValue(StringTable.V());

			if(!string.IsNullOrEmpty(loginName)) {
				if(this.Report() == null || reLoad) {
					SetReport(ReportDefinition.Create(loginName, AppBootstrap.CurrentSession()));
				}
				else {
					ok = this.Report().LoadFromDatabase(AppBootstrap.CurrentSession());
				}

				// The presence of a StringTable.Z() field clears all sections, so loading runs no
				// queries.
				if(m_Fields.ContainsKey(StringTable.Z())) {
					this.Report().Sections.Clear();
				}

				foreach(FilterCriteria conditionLoginName in this.Report().Sections) {
					if(!conditionLoginName.GetIsAnd()) {
						SetIsVisible(true);

						break;
					}
				}

				// Each report element is evaluated once and stored as a field value.
				foreach(BindingParameter ff in this.Report().Elements) {
					SetValue(ff.Name, Expression(ff, null, null));
				}
			}
			else {
				ok = false;
			}

			// A successful validation drops the loaded children so the next access queries again.
			if(ok) {
				Collapse();
			}

			return ok;
		}

		/// <summary>
		/// Waits for a running load before clearing, so LoadAsync does not keep filling lists that
		/// were just discarded. Afterwards HasChildren is false and the next access starts a new
		/// load; m_dataColumns is kept.
		/// </summary>
		public void Collapse() {
			bool b;
			lock(m_lock) {
				b = m_asyncResult != null;
			}
			if(b) {
				Load(true);
			}
			lock(m_lock) {
				m_children = null;
				m_visibles = null;
				m_exception = null;
				m_childCount = 0;
				m_visibleCount = 0;
			}
		}

		/// <summary>
		/// Needs Report() to be set.
		/// </summary>
		public SortableColumnList Details() {
			return this.Report().Fields;
		}

		/// <summary>
		/// Waits for a full load first. A null filter makes m_visibles the same list instance as
		/// m_children and marks every child visible.
		/// </summary>
		public void ApplyFilter(Predicate<INode> filter) {
			Load(true);
			if(filter == null) {
				m_visibles = m_children;
				m_visibleCount = m_childCount;

				foreach(DataNode child in m_children) {
					child.SetIsLeaf(true);
				}
			}
			else {
				// Rebuilds the visible list, counting only children whose section has GetIsAnd
				// false, which matches how LoadAsync counts.
				this.m_visibles = new List<INode>();
				m_visibleCount = 0;
				foreach(DataNode child in m_children) {
					if(filter(child)) {
						child.SetIsLeaf(true);
						m_visibles.Add(child);

						if(!child.IsExpanded()) {
							m_visibleCount++;
						}
					}
					else {
						child.SetIsLeaf(false);
					}
				}
			}
		}

		/// <summary>
		/// Reapplies the sort-label filter. GetIsAnd children always pass, and no labelled column
		/// means every child becomes visible.
		/// </summary>
		public void Expand() {
			Predicate<INode> filter = null;
			SqlCondition clause = GenerateContextClause();
			if(clause != null) {
				filter = CreatePredicate(clause, false);
			}
			ApplyFilter(filter);
		}



		/// <summary>
		/// Walks up through Parent until match accepts a node. The topmost node, whose
		/// Parent is null, is never accepted, and the result is then empty. Each child
		/// predicate then filters one level deeper, using all children rather than only the visible
		/// ones.
		/// </summary>
		public IList<INode> FindAll(Predicate<INode> match, params Predicate<INode>[] childPredicates) {
			List<INode> list = new List<INode>();

			// With no match, the search starts at this node.
			DataNode parent = this;
			if(match != null) {
				while(!match(parent)) {
					parent = (DataNode)parent.Parent();
					if(parent == null || parent.Parent() == null) {
						return list;
					}
				}
			}
			// Without child predicates the result is the single node found. Otherwise the first
			// predicate selects among all loaded children and the rest recurse through
			// child.FindAll(null, ...), so FindAll(null, p1, p2) returns grandchildren matching p2
			// whose parent matched p1.
			if(childPredicates.Length == 0) {
				list.Add(parent);
				return list;
			}
			else {
				using(IEnumerator<INode> children = parent.EnumerateDescendants(false)) {
					while(children.MoveNext()) {
						INode child = children.Current;
						if(childPredicates[0](child)) {
							if(childPredicates.Length > 1) {
								Predicate<INode>[] nextChildPredicates = new Predicate<INode>[childPredicates.Length - 1];
								Array.Copy(childPredicates, 1, nextChildPredicates, 0, childPredicates.Length - 1);
								list.AddRange(child.FindAll(null, nextChildPredicates));
							}
							else {
								list.Add(child);
							}
						}
					}
				}
				return list;
			}
		}

		/// <summary>
		/// Runs the complete FindAll and returns its first entry, or null.
		/// </summary>
		public INode FindFirst(Predicate<INode> match, params Predicate<INode>[] childPredicates) {
			IList<INode> foundList = FindAll(match, childPredicates);
			if(foundList.Count > 0) {
				return foundList[0];
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// Predicates here use includeUnmatched true, so GetIsAnd children are tested as well. A
		/// null child condition accepts all children.
		/// </summary>
		public IList<INode> FindAllByCondition(SqlCondition match, params SqlCondition[] childConditions) {
			Predicate<INode> condition = null;
			if(match != null) {
				condition = CreatePredicate(match, true);
			}
			List<Predicate<INode>> nextChilds = new List<Predicate<INode>>();
			foreach(SqlCondition childEO in childConditions) {
				nextChilds.Add(CreatePredicate(childEO, true));
			}
			return this.FindAll(condition, nextChilds.ToArray());
		}



		public object GetValue(string name) {
			return GetValue(name, null);
		}

		/// <summary>
		/// Leading dotted segments equal to StringTable.z() each move one level up. A first other
		/// segment equal to StringTable.aA() or StringTable.aa() searches upward for the first
		/// non-null value of the rest, where aA() skips this node and aa() includes it. Otherwise
		/// the complete original name, prefixes included, is looked up on the node reached.
		/// </summary>
		object GetValue(string name, FilterCriteria relation) {
			string getExpression = name;
			DataNode child = this;
			int dotIdx;
			string objTarget;

			while(true) {
				dotIdx = getExpression.IndexOf('.');
				// A name without a dot, or one starting with a dot, is looked up directly.
				if(dotIdx <= 0) {
					return child.EvaluateExpressionOrKey(getExpression, relation);
				}
				objTarget = getExpression.Substring(0, dotIdx);
				getExpression = getExpression.Substring(dotIdx + 1);

				if(NameComparer.A(objTarget, StringTable.z())) {
					child = (DataNode)child.Parent();
				}
				else break;
			}

			if(NameComparer.A(objTarget, StringTable.aA()) || NameComparer.A(objTarget, StringTable.aa())) {
				while(child != null) {
					DataNode tmp = child;
					if(!ReferenceEquals(tmp, this) || NameComparer.A(objTarget, StringTable.aa())) {
						object result = tmp.EvaluateExpressionOrKey(getExpression, relation);
						if(result != null) {
							return result;
						}
					}
					child = (DataNode)child.Parent();
				}
				return null;
			}

			return child.EvaluateExpressionOrKey(name, relation);
		}

		/// <summary>
		/// The value parameter is always overwritten. An empty ValueKind means ValueText names
		/// another value to look up; otherwise the stored Value is used. A qualified SqlDataSource
		/// is template-resolved and evaluated without a row.
		/// </summary>
		object Expression(BindingParameter fe, FilterCriteria relation, object value) {
			if(string.IsNullOrEmpty(fe.ValueKind)) {
				value = GetValue(fe.ValueText, relation);
			}
			else {
				value = fe.Value;
			}

			if((value is SqlDataSource) && fe.Qualified) {
				value = ((SqlDataSource)this.ResolveTemplate((SqlNode)value, relation)).Resolve((DataRow)null).Value;
			}

			return value;
		}

		/// <summary>
		/// Lookup order is own fields (BindingParameters evaluated on every read), then section
		/// parameters, then the computed keys, which are compared against the lowercased key. Any
		/// other key yields null.
		/// </summary>
		object EvaluateExpressionOrKey(string key, FilterCriteria relation) {
			object value;

			if(m_Fields.TryGetValue(key, out value)) {
				BindingParameter fe = value as BindingParameter;
				if(fe != null) {
					value = this.Expression(fe, relation, value);
				}
				return value;
			}

			string keyLower = key.ToLower(CultureInfo.InvariantCulture);

			if(m_dataElement != null && m_dataElement.GetParameters().Contains(key)) {
				value = this.Expression(m_dataElement.GetParameters()[key], relation, value);
			}
			else if(keyLower == StringTable.W()) {
				if(m_dataElement != null && !m_dataElement.GetIsAnd()) {
					value = m_dataElement.GetGroup().LayoutXml;
				}
				else {
					value = null;
				}
			}
			else if(keyLower == StringTable.aB()) {
				SqlCondition syntax = null;
				if(m_dataElement != null) {
					foreach(BindingCondition fex in m_dataElement.GetChildren()) {
						if(relation != null && fex.Qualified == relation.GetIsAnd() && !fex.Distinct) {
							syntax = QueryFactory.AndConditions(syntax, (SqlCondition)((SqlNode)fex.DistinctOn).Clone());
						}
					}
					if(syntax != null) {
						syntax = (SqlCondition)this.ResolveTemplate(syntax, relation);
						if(syntax != null) {


							List<BindingCondition> parentFilters = new List<BindingCondition>(m_dataElement.GetChildren());
							parentFilters.AddRange(relation.GetChildren());

							foreach(BindingCondition ff in parentFilters) {
								if(relation != null && ff.Qualified == relation.GetIsAnd() && ff.Distinct) {
									SqlCondition childClause = ff.DistinctOn;
									childClause = (SqlCondition)ResolveTemplate(childClause, relation);
									if(childClause != null) {
										// The temporary select gives DetachCondition a where
										// clause to shrink; once nothing remains, the loop stops
										// with a null value.
										SelectStatement noFilter = QueryFactory.CreateSelect(StringTable.ab(), syntax);
										foreach(SqlNode cqNamed in syntax.FindDescendants(typeof(SqlCondition), true)) {
											SqlCondition cqNamedNext = (SqlCondition)cqNamed;
											if(NameComparer.A(cqNamedNext.ToSql(SqlOptions.CreateDefault()), childClause.ToSql(SqlOptions.CreateDefault()))) {
												RowFilterRewriter.DetachCondition(cqNamedNext, false);
												break;
											}
										}
										syntax = (SqlCondition)QueryFactory.CloneOrNull(noFilter.Where);
										if(syntax == null) {
											break;
										}
									}
								}
							}
						}
						value = syntax;
					}
					else {
						value = null;
					}
				}
				else {
					value = null;
				}
			}
			else if(keyLower == StringTable.aC()) {
				// Builds a path from this node up to, but not including, Root(), joined with
				// aD(). The result is cached as a field, so later reads return it through the
				// lookup above.
				string path = null;
				INode tmp = this;
				while(tmp != null && !ReferenceEquals(tmp, this.Root())) {
					// Each level contributes its StringTable.s() value formatted with
					// StringTable.ac(), prepended, so nodes A then B then C below the root give A,
					// B and C in that order, separated by StringTable.aD().
					string identifier = TemplateProcessor.FormatValue(tmp.GetValue(StringTable.s()), StringTable.ac());
					if(path != null) {
						path = identifier + StringTable.aD() + path;
					}
					else {
						path = identifier;
					}
					tmp = tmp.Parent();
				}
				value = path;
				m_Fields.Add(key, value);
			}
			else if(keyLower == StringTable.ad()) {
				// Lists every field as key=value joined by commas, then every section parameter as
				// '[', its name, StringTable.aE() and its value; this key needs a section on the
				// node.
				StringBuilder pageVariables = new StringBuilder();
				foreach(KeyValuePair<string, object> kpair in m_Fields) {
					if(pageVariables.Length > 0) {
						pageVariables.Append(',');
					}
					pageVariables.Append(kpair.Key).Append('=').Append(this.PrimitiveValueToXmlString(kpair.Value));
				}
				foreach(BindingParameter ff in m_dataElement.GetParameters()) {
					if(pageVariables.Length > 0) {
						pageVariables.Append(',');
					}
					pageVariables.Append('[').Append(ff.Name).Append(StringTable.aE());
					object cvalue;
					if(string.IsNullOrEmpty(ff.ValueKind)) {
						cvalue = GetValue(ff.ValueText, relation);
					}
					else {
						cvalue = ff.RawValue;
					}
					pageVariables.Append(this.PrimitiveValueToXmlString(cvalue));
				}

				value = pageVariables.ToString();
			}
			else if(keyLower == StringTable.ae()) {
				// Reading this key forces a full load of the children.
				value = this.Count;
			}
			else if(keyLower.StartsWith(StringTable.aF())) {
				// Counts visible children with a non-null value for the part of the key after the
				// first StringTable.q(), using the lowercased key text.
				string fldName = keyLower.Substring(keyLower.IndexOf(StringTable.q()) + 1);
				int cnt = 0;
				foreach(INode obj in this) {
					object oval = obj.GetValue(fldName);
					if(oval != null) {
						cnt++;
					}
				}
				value = cnt;
			}
			else if(keyLower.StartsWith(StringTable.af())) {
				// Asks the parent to name all its visible children and reads this node's own name;
				// the root has no parent and yields null.
				if(Parent() != null) {
					((DataNode)Parent()).AssignRowNames();

					value = m_Fields[StringTable.af()];
				}
			}
			else if(keyLower.StartsWith(StringTable.aG())) {
				AssignRowNames();
				value = m_Fields[StringTable.aG()];
			}

			return value;
		}

		/// <summary>
		/// Gives each visible child a name that is unique within this node, using ordinal string
		/// comparison. The name comes from the child's StringTable.s() value, or from its group's
		/// first field when that is null, with invalid file-name characters turned into '_'.
		/// Duplicates get StringTable.n(), a counter from 1 and StringTable.aH(), so three rows
		/// named Sales become Sales and then two suffixed variants, numbered 1 and 2.
		/// </summary>
		void AssignRowNames() {
			Dictionary<string, INode> names = new Dictionary<string, INode>();
			foreach(INode row in this) {
				string text = TemplateProcessor.FormatValueWithOptions(row.GetValue(StringTable.s()), null, true);
				if(text == null) {
					text = TemplateProcessor.FormatValueWithOptions(row.GetValue(((DataNode)row).m_dataElement.GetGroup().Fields[0].Key()), StringTable.ac(), true);
				}
				string baseName = Helpers.ReplaceInvalidFileNameChars(text, '_');
				// A name ending in StringTable.ag() has its last character replaced with '_'.
				if(baseName.EndsWith(StringTable.ag())) {
					baseName = baseName.Substring(0, baseName.Length - 1) + '_';
				}
				int index = 0;
				string name;
				do {
					if(index > 0) {
						name = baseName + StringTable.n() + index.ToString() + StringTable.aH();
					}
					else {
						name = baseName;
					}
					index++;
				} while(names.ContainsKey(name));
				names.Add(name, row);
				row.SetValue(StringTable.af(), name);
			}
			// The name-to-row map is stored on this node; each child stores its own name under
			// StringTable.af().
			SetValue(StringTable.aG(), names);
		}

		/// <summary>
		/// Null maps to StringTable.ah() and every Guid to the fixed text StringTable.aI(); other
		/// values use ToString with the current culture.
		/// </summary>
		string PrimitiveValueToXmlString(object value) {
			string retv;
			if(value == null) {
				retv = StringTable.ah();
			}
			else if(value is Guid) {
				retv = StringTable.aI();
			}
			else {
				retv = value.ToString();
			}
			return retv;
		}

		/// <summary>
		/// DBNull and null remove the key, so an absent field and a null value read the same.
		/// </summary>
		void Fields_SetIndexer(string key, object value) {
			if(System.Convert.IsDBNull(value)) {
				value = null;
			}
			if(value != null) {
				m_Fields[key] = value;
			}
			else {
				m_Fields.Remove(key);
			}
		}

		public void SetValue(string key, object value) {
			// Overwriting an existing key on a node with a section first drops cached fields that
			// derive from it: parameters whose ValueText contains the key between '$' signs,
			// compared case-insensitively (setting Region drops a parameter computed from
			// "$region$ total"), and matching identifiers in qualifying child conditions. A key's
			// first assignment skips this.
			if(m_Fields.ContainsKey(key) && m_dataElement != null) {
				foreach(BindingParameter ff in m_dataElement.GetParameters()) {
					if(string.IsNullOrEmpty(ff.ValueKind)) {
						string fieldValueStr = ff.ValueText;
						if(fieldValueStr != null && fieldValueStr.ToUpper(CultureInfo.InvariantCulture).Contains('$' + key.ToUpper(CultureInfo.InvariantCulture) + '$')) {
							m_Fields.Remove(ff.Name);
						}
					}
				}
				foreach(BindingCondition filter in m_dataElement.GetChildren()) {
					if(filter.Qualified == m_dataElement.GetIsAnd()) {
						foreach(SqlNode namedSyntax in ((SqlNode)filter.DistinctOn).FindDescendants(typeof(SqlIdentifier))) {
							SqlIdentifier named = (SqlIdentifier)namedSyntax;
							if(NameComparer.A(named.Name, key)) {
								m_Fields.Remove(named.Name);
							}
						}
					}
				}
			}
			Fields_SetIndexer(key, value);
		}

		public bool HasValue(string key) {
			return this.m_Fields.Remove(key);
		}

		/// <summary>
		/// These search helpers wait for a full load and work on the visible list only, so indexes
		/// and ranges are positions in m_visibles.
		/// </summary>
		public bool AnyMatch(Predicate<INode> predicate) {
			Load(true);
			return this.m_visibles.Exists(predicate);
		}

		public bool AllMatch(Predicate<INode> predicate) {
			Load(true);
			return this.m_visibles.TrueForAll(predicate);
		}

		public int IndexOfFirst(Predicate<INode> match) {
			Load(true);
			return this.m_visibles.FindIndex(match);
		}

		public int IndexOfFirstFrom(int startIndex, Predicate<INode> match) {
			Load(true);
			return this.m_visibles.FindIndex(startIndex, match);
		}

		public int IndexOfFirstInRange(int startIndex, int count, Predicate<INode> match) {
			Load(true);
			return this.m_visibles.FindIndex(startIndex, count, match);
		}

		public INode LastMatch(Predicate<INode> match) {
			Load(true);
			return this.m_visibles.FindLast(match);
		}

		public int LastIndexOfMatch(Predicate<INode> match) {
			Load(true);
			return this.m_visibles.FindLastIndex(match);
		}

		public int LastIndexOfFrom(int startIndex, Predicate<INode> match) {
			Load(true);
			return this.m_visibles.FindLastIndex(startIndex, match);
		}

		public int LastIndexOfInRange(int startIndex, int count, Predicate<INode> match) {
			Load(true);
			return this.m_visibles.FindLastIndex(startIndex, count, match);
		}

		/// <summary>
		/// Shallow copy: the same root, parent and section, and a new dictionary holding the same
		/// field values. Children, report and flags are not copied, so the clone's first access
		/// builds its own report and loads again; its parent's lists do not contain it.
		/// </summary>
		public object Clone() {
			DataNode node = new DataNode();

			node.SetRoot(this.Root());
			node.SetParent(this.Parent());
			foreach(KeyValuePair<string, object> field in m_Fields) {
				node.m_Fields.Add(field.Key, field.Value);
			}
			node.m_dataElement = m_dataElement;

			return node;
		}

		/// <summary>
		/// LoadAsync catches its own errors, so this runs after every load. Clearing m_asyncResult
		/// marks the load as finished for Load, HasChildren and EnumerateDescendants, and the pulse
		/// wakes their waiters.
		/// </summary>
		void LoadCallBack(IAsyncResult result) {
			Monitor.Enter(m_lock);
			try {
				m_asyncResult = null;
				Monitor.PulseAll(m_lock);
			}
			finally {
				Monitor.Exit(m_lock);
			}
		}

		/// <summary>
		/// Predicate used when there is no condition to test.
		/// </summary>
		static bool AcceptAll(INode context) {
			return true;
		}
		#endregion
	}

}
