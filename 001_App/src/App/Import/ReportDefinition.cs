/*
 * Loads, edits and stores a report definition: its display columns (Fields), named binding
 * parameters (Elements), filter sections, an optional layout document and designer settings. A
 * definition is read either from a table row through LoadFromRow or from a config element through
 * FromXml. Both paths send the content XML through ReadContentXml, which rebuilds the parameters,
 * sections and columns and then lays the user's saved column layout over them. LoadFromDatabase
 * can also swap a section that names another report for that report's main section, and then
 * EnsureSelectColumns adds to the main query any columns that the fields or $name$ placeholders
 * need. SaveToDatabase writes the content, layout and serialized settings back to the row, and
 * recreates an SQL view on the way when the settings name one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using App.Bootstrap;
using Sql;
using DataAccess;
using b;
using Expressions;
using App.Storage.Xml;

namespace App.Import
{
    public class ReportDefinition
    {
        /// <summary>
        /// Set only by the static factories and FromXml. It selects the database row and is the key
        /// under which the user column layout is looked up.
        /// </summary>
        private string name;

        /// <summary>
        /// Creates the three collections; the parameters are keyed by GetKey.
        /// </summary>
        public ReportDefinition()
        {
            this.Fields = new SortableColumnList();
            this.Sections = new List<FilterCriteria>();
            this.Elements = new CloneableKeyedCollection<string, BindingParameter>(GetKey);
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Content XML text from the last LoadFromRow. The next load compares against it to report
        /// whether the stored content changed.
        /// </summary>
        private string layoutText;

        private SortableColumnList fields;

        public SortableColumnList Fields
        {
            get { return this.fields; }
            private set { this.fields = value; }
        }

        private IList<FilterCriteria> sections;

        public IList<FilterCriteria> Sections
        {
            get { return this.sections; }
            private set { this.sections = value; }
        }

        /// <summary>
        /// Scans the sections in list order and returns the first one whose GetIsAnd() is false.
        /// With no such section, including an empty list, it throws, so EnsureSelectColumns and
        /// SaveToDatabase need content with at least one.
        /// </summary>
        public FilterCriteria GetMainSection()
        {
            foreach (FilterCriteria section in this.Sections)
            {
                if (!section.GetIsAnd())
                {
                    return section;
                }
            }
            throw new Exception(StringTable.Bk());
        }

        /// <summary>
        /// Optional separate layout document. It is null when the row column is DBNull or the
        /// config has no layout element, and in that case AppendContentXml adds nothing for it and
        /// SaveToDatabase stores null.
        /// </summary>
        private System.Xml.XmlDocument layoutXml;

        public System.Xml.XmlDocument LayoutXml
        {
            get { return this.layoutXml; }
            private set { this.layoutXml = value; }
        }

        private QueryDesigner settings;

        public QueryDesigner Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        /// <summary>
        /// Binding parameters keyed by their Name through GetKey. ToXml writes each one as an
        /// element named after that key.
        /// </summary>
        private CloneableKeyedCollection<string, BindingParameter> elements;

        public CloneableKeyedCollection<string, BindingParameter> Elements
        {
            get { return this.elements; }
            private set { this.elements = value; }
        }

        /// <summary>
        /// Loads by name through LoadFromDatabase, so a missing row throws and a section that
        /// references another report is replaced by that report's main section.
        /// </summary>
        public static ReportDefinition Create(string name, DbSession connection)
        {
            ReportDefinition report = new ReportDefinition();
            report.name = name;
            report.LoadFromDatabase(connection);
            return report;
        }

        /// <summary>
        /// Uses LoadFromRow only, so unlike Create there is no referenced-section substitution and
        /// no EnsureSelectColumns.
        /// </summary>
        public static ReportDefinition CreateFromRow(DataRow reportRow)
        {
            ReportDefinition report = new ReportDefinition();
            report.name = (string)reportRow[StringTable.y()];
            report.LoadFromRow(reportRow);            

            return report;
        }

        /// <summary>
        /// Collects every column name the main section's query must return and appends those not
        /// selected yet. Names come from the text between pairs of '$' in string constant parameter
        /// values and from every field key. A selected column counts by its alias, otherwise by its
        /// column name, and other select expressions match nothing. Example: a parameter value "$A$
        /// and $B$", field keys B and C and a query selecting A yield new ColumnRef entries for B
        /// and C.
        /// </summary>
        private void EnsureSelectColumns()
        {
            // Used as a set: the value is always true, and repeated names collapse into one key
            // under the comparer from ComparerFactory.
            Dictionary<string, bool> names = new Dictionary<string, bool>(ComparerFactory.A());
            foreach (BindingParameter parameter in this.GetMainSection().GetParameters())
            {
                ConstantValue value = parameter.Value as ConstantValue;
                if (value != null)
                {
                    string text = value.Value as string;
                    if (!string.IsNullOrEmpty(text))
                    {
                        StringBuilder current = null;
                        bool inName = false;
                        // Each '$' toggles between outside and inside a name. Text after an
                        // unmatched final '$' is dropped, and "$$" records an empty name.
                        foreach (char character in text)
                        {
                            if (character == '$')
                            {
                                if (!inName)
                                {
                                    inName = true;
                                    current = new StringBuilder();
                                }
                                else
                                {
                                    names[current.ToString()] = true;

                                    inName = false;
                                }
                            }
                            else if (inName)
                            {
                                current.Append(character);
                            }
                        }
                    }
                }
            }
            foreach (SortColumn column in this.Fields)
            {
                names[column.Key()] = true;
            }
            // Removal runs only after all names are gathered, so a name that is already selected
            // is never appended again, whatever its source.
            foreach (SelectColumn item in this.GetMainSection().GetValueType().SelectColumnList)
            {
                string columnName = null;
                if (item.Alias != null)
                {
                    columnName = item.Alias;
                }
                else if (item.Node is ColumnRef)
                {
                    columnName = (item.Node as ColumnRef).ColumnName;
                }
                if (columnName != null)
                {
                    names.Remove(columnName);
                }
            }
            foreach (KeyValuePair<string, bool> pair in names)
            {
                this.GetMainSection().GetValueType().SelectColumnList.Add(new SelectColumn(new ColumnRef(pair.Key)));
            }
        }

        /// <summary>
        /// Runs a select with a null condition and turns each returned row into one definition
        /// through LoadFromRow only, as CreateFromRow does.
        /// </summary>
        public static IList<ReportDefinition> LoadAll(DbSession connection)
        {
            IList<ReportDefinition> reports = new List<ReportDefinition>();
            SelectStatement query = QueryFactory.CreateSelect(StringTable.Y(), (SqlCondition)null);
            DataTable table = connection.QueryTable(query);
            foreach (DataRow row in table.Rows)
            {
                ReportDefinition report = new ReportDefinition();
                report.name = (string)row[StringTable.y()];
                report.LoadFromRow(row);
                reports.Add(report);
            }
            return reports;
        }

        /// <summary>
        /// Acts on each stored report whose settings name a view, copying that name into
        /// SqlViewText so the existing view is dropped first. With dropOnly the view is only
        /// dropped, and only when the table map lists its name among the excluded names. Otherwise
        /// the full SaveToDatabase drops the view under the same condition, recreates it and
        /// rewrites the row.
        /// </summary>
        public static void RefreshViews(DbSession connection, bool dropOnly)
        {
            foreach (ReportDefinition report in ReportDefinition.LoadAll(connection))
            {
                string viewName = report.Settings.SqlView;
                if (!string.IsNullOrEmpty(viewName))
                {
                    report.Settings.SqlViewText = viewName;
                    if (dropOnly)
                    {
                        if (connection.TableMap.GetExcludedNames().Contains(viewName))
                        {
                            connection.ExecuteNonQuery(new ViewReference(viewName));
                        }
                    }
                    else
                    {
                        report.SaveToDatabase(connection);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the definition stored under defaultFilterGroup and then renames it, so a later
        /// SaveToDatabase writes the row for name instead of the source row. The saved user column
        /// layout was already applied under the source name during loading.
        /// </summary>
        public static ReportDefinition CreateNamed(string defaultFilterGroup, string name, DbSession connection)
        {
            ReportDefinition report = ReportDefinition.Create(defaultFilterGroup, connection);
            report.name = name;
            return report;
        }
        
        /// <summary>
        /// Builds a definition from a config element without touching the database. An optional
        /// layout child is copied into its own document, the content child goes through
        /// ReadContentXml, and the settings are either deserialized or default to a new
        /// QueryDesigner. The content child is required, because ReadContentXml calls SelectNodes
        /// on it.
        /// </summary>
        public static ReportDefinition FromXml(System.Xml.XmlElement config, string name)
        {
            ReportDefinition report = new ReportDefinition();
            report.name = name;

            System.Xml.XmlElement layoutElement = (System.Xml.XmlElement)config.SelectSingleNode(StringTable.W());
            if (layoutElement != null)
            {
                report.LayoutXml = new System.Xml.XmlDocument();
                // A deep ImportNode is needed because the node belongs to the config's document
                // and cannot be appended to another document directly.
                report.LayoutXml.AppendChild(report.LayoutXml.ImportNode(layoutElement, true));
            }

            System.Xml.XmlElement contentElement = (System.Xml.XmlElement)config.SelectSingleNode(StringTable.BL());
            report.ReadContentXml(contentElement);

            System.Xml.XmlElement settingsElement = (System.Xml.XmlElement)config.SelectSingleNode(StringTable.Bl());
            if (settingsElement != null)
            {
                System.Xml.Serialization.XmlSerializer serializer = DataStore.GetSerializer(typeof(QueryDesigner));
                report.Settings = (QueryDesigner)serializer.Deserialize(new System.IO.StringReader(settingsElement.OuterXml));
            }
            else
            {
                report.Settings = new QueryDesigner();
            }
            return report;
        }

        /// <summary>
        /// Produces the content XML that ReadContentXml reads back. It writes the columns without
        /// sort index or direction (writeOrder false), then one element per parameter carrying its
        /// value text and an optional kind attribute, then each section's own XML. Parameter names
        /// must be valid XML element names, or CreateElement throws.
        /// </summary>
        public System.Xml.XmlDocument ToXml()
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = (System.Xml.XmlElement)document.AppendChild(document.CreateElement(StringTable.BL()));
            WriteColumns(root, false);
            foreach (BindingParameter parameter in this.Elements)
            {
                System.Xml.XmlElement element = (System.Xml.XmlElement)root.AppendChild(root.OwnerDocument.CreateElement(parameter.Name));

                element.SetAttribute(StringTable.Bj(), parameter.ValueText);
                if (!string.IsNullOrEmpty(parameter.ValueKind))
                {
                    element.SetAttribute(StringTable.Bg(), parameter.ValueKind);
                }
            }
            foreach (FilterCriteria section in this.Sections)
            {
                section.WriteXml(root);
            }
            return document;
        }

        /// <summary>
        /// Works in two modes. With keepExisting false the content is authoritative: the fields are
        /// cleared and every column node creates a field. With keepExisting true a saved user
        /// layout is laid over them: only existing fields are updated, unknown keys are ignored and
        /// expressions stay unchanged. In both modes the sort-order list is rebuilt from scratch.
        /// </summary>
        private void ReadColumns(System.Xml.XmlElement element, bool keepExisting)
        {
            if (!keepExisting)
            {
                this.Fields.Clear();
            }
            this.Fields.Columns().Clear();
            foreach (System.Xml.XmlNode node in element.SelectNodes(StringTable.BM()))
            {
                string key = node.Attributes[StringTable.Bm()].Value;
                SortColumn column = null;
                if (this.Fields.Contains(key))
                {
                    column = this.Fields[key];
                }
                else if (!keepExisting)
                {
                    column = new SortColumn(key);
                    this.Fields.Add(column);
                }
                if (column != null)
                {
                    // Every matched column is first reset to position 100, so a node without a
                    // position attribute does not keep an older value. The printer uses this value
                    // as the column width.
                    column.SetPosition(100);
                    foreach (System.Xml.XmlAttribute attribute in node.Attributes)
                    {
                        // Attribute names are lower-cased before comparing, so their case in the
                        // XML does not matter. Any attribute not handled below throws a
                        // DataNodeException that names it.
                        string attributeName = attribute.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                        if (attributeName == StringTable.Bm())
                        {
                            continue;
                        }
                        if (attributeName == StringTable.s())
                        {
                            if (keepExisting)
                            {
                                continue;
                            }
                            column.SetExpression(attribute.Value);
                            continue;
                        }
                        if (attributeName == StringTable.BN())
                        {
                            column.SetPosition(Convert.ToInt32(attribute.Value));
                            continue;
                        }
                        if (attributeName == StringTable.Bn())
                        {
                            column.SetHidden(Helpers.ToBoolean(attribute.Value));
                            continue;
                        }
                        if (attributeName == StringTable.BO())
                        {
                            column.SetTooltip(attribute.Value);
                            continue;
                        }
                        if (attributeName == StringTable.Bo())
                        {
                            // The column is descending when the lower-cased value starts with
                            // StringTable.Bp(); any other value means ascending.
                            column.SetDescending(attribute.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith(StringTable.Bp()));
                            continue;
                        }
                        if (attributeName == StringTable.BP())
                        {
                            // The attribute is 1-based. Example: a value of 3 on an empty list
                            // gives index 2, the loop adds three null slots, and the column fills
                            // the third one, leaving two nulls.
                            int index = Convert.ToInt32(attribute.Value) - 1;
                            while (index >= this.Fields.Columns().Count)
                            {
                                this.Fields.Columns().Add(null);
                            }
                            this.Fields.Columns()[index] = column;
                            continue;
                        }
                        throw new DataNodeException(StringTable.BQ(), new object[] { attribute.Name });
                    }
                }
            }
            // Drops the slots that no order attribute filled, so gaps close up and the assigned
            // columns keep their relative order.
            while (this.Fields.Columns().Contains(null))
            {
                this.Fields.Columns().Remove(null);
            }
        }

        /// <summary>
        /// Replaces any existing column nodes under element with one node per field, writing key,
        /// expression and position, plus tooltip and hidden flag only when they are set. With
        /// writeOrder true, a field that is in the sort list also gets its 1-based index and
        /// direction, the form that ReadColumns reads back.
        /// </summary>
        private void WriteColumns(System.Xml.XmlElement element, bool writeOrder)
        {
            foreach (System.Xml.XmlNode node in element.SelectNodes(StringTable.BM()))
            {
                node.ParentNode.RemoveChild(node);
            }
            foreach (SortColumn column in this.Fields)
            {
                System.Xml.XmlElement columnElement = element.OwnerDocument.CreateElement(StringTable.Bq());
                columnElement.SetAttribute(StringTable.Bm(), column.Key());
                columnElement.SetAttribute(StringTable.s(), column.Expression());
                columnElement.SetAttribute(StringTable.BN(), column.Position().ToString());
                if (!string.IsNullOrEmpty(column.Tooltip()))
                {
                    columnElement.SetAttribute(StringTable.BO(), column.Tooltip());
                }
                if (column.IsHidden())
                {
                    columnElement.SetAttribute(StringTable.Bn(), StringTable.BR());
                }
                if (writeOrder)
                {
                    int index = this.Fields.Columns().IndexOf(column);
                    if (index >= 0)
                    {
                        columnElement.SetAttribute(StringTable.BP(), (index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        columnElement.SetAttribute(StringTable.Bo(), column.IsDescending() ? StringTable.BS() : StringTable.Br());
                    }
                }
                element.AppendChild(columnElement);
            }
        }

        /// <summary>
        /// Appends a copy of the layout document (when present) and then a copy of the content XML.
        /// Importing is needed because both come from other documents.
        /// </summary>
        public void AppendContentXml(System.Xml.XmlElement element)
        {
            if (this.LayoutXml != null)
            {
                element.AppendChild(element.OwnerDocument.ImportNode(this.LayoutXml.DocumentElement, true));
            }
            element.AppendChild(element.OwnerDocument.ImportNode(ToXml().DocumentElement, true));
        }

        /// <summary>
        /// Throws when no row has this name. It returns LoadFromRow's result, which says whether
        /// the content text differs from this instance's previous load.
        /// </summary>
        public bool LoadFromDatabase(DbSession connection)
        {
            SelectStatement query = QueryFactory.CreateSelect(StringTable.Y(), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.y()), new ConstantValue(this.name)));
            DataTable table = connection.QueryTable(query);
            if (table.Rows.Count == 0)
            {
                throw new Exception(string.Format(StringTable.Bs(), this.name));
            }
            bool changed = this.LoadFromRow(table.Rows[0]);
            // Only the first section with text is handled: its text names another report, whose
            // main section replaces this one and keeps the text. Create loads that report the same
            // way, so its own references are resolved too. The break is required because the list
            // was just modified, and continuing a foreach over a changed List<T> throws.
            foreach (FilterCriteria section in this.Sections)
            {
                if (!string.IsNullOrEmpty(section.GetText()))
                {
                    ReportDefinition template = ReportDefinition.Create(section.GetText(), connection);
                    this.Sections.Remove(section);
                    this.Sections.Add(template.GetMainSection());
                    this.GetMainSection().SetText(section.GetText());
                    this.EnsureSelectColumns();
                    break;
                }
            }
            return changed;
        }
        
        /// <summary>
        /// Loads the layout and settings columns, where DBNull gives a null layout and default
        /// settings, and then rebuilds the content. The content column is required, because DBNull
        /// there fails the string cast. Labels are saved first and restored by key afterwards
        /// because ReadContentXml clears the fields; labels for keys that no longer exist are lost.
        /// </summary>
        private bool LoadFromRow(DataRow row)
        {
            if (!Convert.IsDBNull(row[StringTable.v()]))
            {
                this.LayoutXml = new System.Xml.XmlDocument { XmlResolver = null };
                this.LayoutXml.LoadXml((string)row[StringTable.v()]);
            }
            else
            {
                this.LayoutXml = null;
            }
            if (!Convert.IsDBNull(row[StringTable.BT()]))
            {
                System.Xml.Serialization.XmlSerializer serializer = DataStore.GetSerializer(typeof(QueryDesigner));
                this.Settings = (QueryDesigner)serializer.Deserialize(new System.IO.StringReader((string)row[StringTable.BT()]));
            }
            else
            {
                this.Settings = new QueryDesigner();
            }
            Dictionary<string, string> labels = new Dictionary<string, string>();
            foreach (SortColumn column in this.Fields)
            {
                if (!string.IsNullOrEmpty(column.Label()))
                {
                    labels.Add(column.Key(), column.Label());
                }
            }
            string layout = (string)row[StringTable.Bt()];
            System.Xml.XmlDocument document = new System.Xml.XmlDocument { XmlResolver = null };
            document.LoadXml(layout);
            ReadContentXml(document.DocumentElement);
            foreach (KeyValuePair<string, string> pair in labels)
            {
                if (this.Fields.Contains(pair.Key))
                {
                    this.Fields[pair.Key].SetLabel(pair.Value);
                }
            }
            // On an instance's first load layoutText is null, so the result reports a change.
            bool changed = this.layoutText != layout;
            this.layoutText = layout;
            return changed;
        }

        /// <summary>
        /// Passes the same key triple that ReadContentXml uses to look up the user layout for this
        /// report.
        /// </summary>
        public void OpenDesigner()
        {
            Singleton<DataStore>.GetInstance().ResetLayout(StringTable.BU(), StringTable.Bu(), this.name);
        }

        private void ReadContentXml(System.Xml.XmlElement element)
        {
            this.Elements.Clear();
            foreach (System.Xml.XmlElement parameterElement in element.SelectNodes(StringTable.BV()))
            {
                this.Elements.Add(new BindingParameter(parameterElement.Name, parameterElement.GetAttribute(StringTable.Bj()), parameterElement.GetAttribute(StringTable.Bg())));
            }
            this.Sections.Clear();
            foreach (System.Xml.XmlElement sectionElement in element.SelectNodes(StringTable.BG()))
            {
                this.Sections.Add(new FilterCriteria(this, sectionElement));
            }
            ReadColumns(element, false);
            // The saved user layout is applied after the content columns, so it can only adjust
            // fields the content defines.
            System.Xml.XmlElement savedLayout = Singleton<DataStore>.GetInstance().GetLayout(StringTable.BU(), StringTable.Bu(), this.name);
            if (savedLayout != null)
            {
                ReadColumns(savedLayout, true);
            }
        }

        /// <summary>
        /// Stores the current positions, visibility, tooltips and sort order as a user layout. It
        /// calls WriteColumns with writeOrder set so that ReadColumns can restore the sort list.
        /// </summary>
        public void SaveLayout()
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.AppendChild(document.CreateElement(StringTable.Bv()));
            WriteColumns(document.DocumentElement, true);
            Singleton<DataStore>.GetInstance().SetLayout(string.Format(StringTable.BU(), this.name), StringTable.Bu(), this.name, document.DocumentElement);            
        }

        /// <summary>
        /// Updates the row with this name, or adds a new row when none exists. The view work runs
        /// inside a ScopedHandle on the session, and any exception there is only logged, so the row
        /// and settings are still written when the view could not be created.
        /// </summary>
        public void SaveToDatabase(DbSession connection)
        {
            SelectStatement query = QueryFactory.CreateSelect(StringTable.Y(), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.y()), new ConstantValue(this.name)));
            DataTable table = connection.QueryTable(query);
            DataRow row;
            if (table.Rows.Count == 0)
            {
                row = table.NewRow();
                table.Rows.Add(row);
            }
            else
            {
                row = table.Rows[0];
            }
            row[StringTable.y()] = this.name;
            row[StringTable.Bt()] = ToXml().OuterXml;
            if (this.LayoutXml != null)
            {
                row[StringTable.v()] = this.LayoutXml.OuterXml;
            }
            else
            {
                row[StringTable.v()] = null;
            }
            
            try
            {
                using (ScopedHandle scope = new ScopedHandle(connection))
                {
                    // For this provider kind SqlView is cleared, so no view is created, and the
                    // cleared value is what gets serialized below.
                    if (scope.GetInner().ProviderKind == ProviderKind.RenlazaProvider)
                    {
                        this.Settings.SqlView = null;
                    }
                    // SqlViewText holds the name of a view to drop (RefreshViews sets it). The
                    // drop runs only when the table map lists that name among its excluded names.
                    if (!string.IsNullOrEmpty(this.Settings.SqlViewText))
                    {
                        if (scope.GetInner().TableMap.GetExcludedNames().Contains(this.Settings.SqlViewText))
                        {
                            scope.GetInner().ExecuteNonQuery(new ViewReference(this.Settings.SqlViewText));
                        }
                    }
                    if (!string.IsNullOrEmpty(this.Settings.SqlView))
                    {
                        // The main section's query is resolved through the template root,
                        // rewritten for the session, resolved again, and then wrapped in a CREATE
                        // VIEW named by SqlView.
                        SelectStatement viewQuery = (SelectStatement)((DataNode)Singleton<TemplateProcessor>.GetInstance().GetRoot()).ResolveTemplate(this.GetMainSection().GetValueType(), this.GetMainSection());
                        DateTime start = DateTime.Now;
                        viewQuery = (SelectStatement)scope.GetInner().RewriteStatement(viewQuery);
                        // Date constants whose value lies between two seconds before the rewrite
                        // started and two seconds after the check are taken as the current time
                        // and replaced by a Now node. The view then evaluates the date when it is
                        // queried. Example: start 10:00:00.5 and a constant of 10:00:01 is
                        // replaced, while yesterday's date is kept.
                        foreach (SqlNode node in viewQuery.FindDescendants(typeof(ConstantValue), false, true))
                        {
                            ConstantValue value = (ConstantValue)node;
                            if (value.DataType == ColumnDataType.DateType && value.Value != null)
                            {
                                DateTime now = DateTime.Now;
                                DateTime date = (DateTime)value.Value;
                                if (date >= start - new TimeSpan(0, 0, 2) && now + new TimeSpan(0, 0, 2) >= date)
                                {
                                    value.ParentNode.ReplaceChild(value, new DateFunctionNode(ExpressionKind.Now));
                                }
                            }
                        }
                        viewQuery = (SelectStatement)((DataNode)Singleton<TemplateProcessor>.GetInstance().GetRoot()).ResolveTemplate(viewQuery, this.GetMainSection());
                        CreateViewStatement view = new CreateViewStatement(this.Settings.SqlView, viewQuery);
                        // For these two dialects any ORDER BY in the view's query is cleared
                        // before the view is created.
                        if (scope.GetInner().Dialect == DatabaseProvider.MsSqlCeProvider || scope.GetInner().Dialect == DatabaseProvider.MsSqlCompactProvider)
                        {
                            if (view.SelectStatement.OrderBy != null)
                            {
                                view.SelectStatement.OrderBy.Clear();
                            }
                        }
                        scope.GetInner().ExecuteNonQuery(view);
                    }

                    // Release is reached only when every step above succeeded; on an exception the
                    // using block disposes the scope without it.
                    scope.Release();
                }
            }
            catch (Exception ex)
            {
                Singleton<LoggerBase>.GetInstance().LogException(ex, AppBootstrap.FormatText(StringTable.BW()));
            }

            // Serializes the settings, removes the XML declaration and every attribute on the
            // root, and stores the text only when the StringTable.Bw() path matches at least one
            // node; otherwise the column is set to null.
            System.Xml.Serialization.XmlSerializer serializer = DataStore.GetSerializer(typeof(QueryDesigner));
            System.IO.StringWriter writer = new System.IO.StringWriter();
            serializer.Serialize(writer, this.Settings, null);
            System.Xml.XmlDocument settingsXml = new System.Xml.XmlDocument();
            settingsXml.LoadXml(writer.GetStringBuilder().ToString());
            foreach (System.Xml.XmlNode node in settingsXml.ChildNodes)
            {
                if (node.NodeType == System.Xml.XmlNodeType.XmlDeclaration)
                {
                    settingsXml.RemoveChild(node);
                    break;
                }
            }
            settingsXml.DocumentElement.Attributes.RemoveAll();
            row[StringTable.BT()] = settingsXml.SelectNodes(StringTable.Bw()).Count > 0 ? settingsXml.OuterXml : null;
            DbSession.SaveTable(table);
        }

        /// <summary>
        /// Key selector for Elements, so parameters are looked up and replaced by Name.
        /// </summary>
        private static string GetKey(BindingParameter parameter)
        {
            return parameter.Name;
        }

    }
}
