/*
 * Edits the attribute values of one asset in a virtual-mode grid and saves them through the import
 * session. LoadData builds _editableFields from two sources: the fields of the device class's
 * report definition, and the child nodes that are not expanded. Each grid row is the field at the
 * same index, so both the grid handlers and the save loop index that list directly. LoadEditorUI
 * fills _currentRelatedFXAsset, cell pushes write back into it, and Save validates it, trims
 * helper tables and submits it before reloading. LoadData must run before the grid raises cell
 * events or the buttons are used.
 */
using System;
using System.Data;
using Renlaza.FXWF;
using A;
using App.Bootstrap;
using App.Catalog;
using App.Grid;
using App.Import;
using App.Storage.Xml;
using b;
using DataAccess;
using Expressions;
using Reporting;
using Sql;
using ColumnDefinition = App.Catalog.ColumnDefinition;

namespace App.Devices
{
	/// <summary>
	/// Editor panel for the attributes of the selected asset.
	/// </summary> 
	[RegisteredName("Tree.AssetEditor")]

    public class AssetEditor : DesignerFormBase
 
	{
		/// <summary>
		/// Ordered field list without duplicates; row N of dgFXAssetList shows element N, and the
		/// row count is set from this list's Count.
		/// </summary>
		private System.Collections.Generic.List<ColumnDefinition> _editableFields;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Working copy of the asset's values, replaced by each LoadEditorUI call; edits and the
		/// save-time cells are written into it before it is submitted.
		/// </summary>
		private ResultDataSet _currentRelatedFXAsset;
		/// <summary>
		/// Set by each cell push and cleared by LoadEditorUI, Undo and ConfirmSave; only
		/// ConfirmSave reads it, to decide whether to prompt.
		/// </summary>
		private bool _isTableDirty;
		/// <summary>
		/// Value column, whose drop-down list is built for each cell when it opens; its
		/// DataPropertyName is the one CellValueNeeded matches to serve asset values.
		/// </summary>
		private LookupColumn gdcCategorie;
		#region Component
		private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel1;
		private ComponentFactory.Krypton.Toolkit.KryptonHeader dpHeader;
		private ComponentFactory.Krypton.Toolkit.KryptonButton btnSave;
		private ComponentFactory.Krypton.Toolkit.KryptonButton btnUndo;
		private App.Filtering.BufferedTableLayoutPanel tbMaster;
		private App.Filtering.DoubleBufferedFlowPanel flMasterRightButton;
		private ComponentFactory.Krypton.Toolkit.KryptonGroup kgAttributes;
		private ComponentFactory.Krypton.Toolkit.KryptonButton btnClose;
		private App.Filtering.RowDragGrid dgFXAssetList;
		private System.Windows.Forms.DataGridViewTextBoxColumn fieldName;
		private System.Windows.Forms.DataGridViewImageColumn genericColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn dgCategorie;
		#endregion

		/// <summary>
		/// Initializes a new instance of the editor and registers its controls.
		/// </summary>
		public AssetEditor()
            : base()
		{
			// InitializeComponent runs first, so the controls already exist when this instance is
			// passed to LocalizeComponent.
			InitializeComponent();
            ((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
		}

		/// <summary>
		/// Loads the editable fields of the selected element's type and fills the grid.
		/// </summary>
		public override void LoadData()
		{
            new ListGenRuleService();

			// Rebuilt on every call, so loading another element does not keep fields from the
			// previous one.
			_editableFields = new System.Collections.Generic.List<ColumnDefinition>();

            // Looked up once; its column set filters the candidate names and resolves each
            // surviving name to a definition.
            ObjectType schemaPropertiesCache = Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0());

            FilterCriteria editElementManager = this.C.Report().GetMainSection();

            AppBootstrap.CurrentSession().RewriteStatement((Statement)(SelectStatement)((DataNode)(object)this.C).ResolveTemplate((SqlNode)editElementManager.GetValueType(), editElementManager));

            System.Guid elementTypeGuid = (System.Guid)this.C.GetValue(StringTable.GetString1());

            DeviceClassRepository typesCacheObject = new DeviceClassRepository(AppBootstrap.CurrentSession());
            ClassOrderRecord elementType = typesCacheObject.GetItem(elementTypeGuid);

            // Now we need to find the properties from the super types

            ReportDefinition elementTypeElements = ReportDefinition.Create(elementType.ListGenRuleId, AppBootstrap.CurrentSession());

            // Draw our list from the different types.

            System.Collections.Generic.List<string> fxPropertyNameList = new System.Collections.Generic.List<string>();

            // Keys are upper-cased with the invariant culture so duplicates differing only in case
            // collapse; the first occurrence fixes the order.
            foreach (SortColumn f in elementTypeElements.Fields)
            {

                string upperName = f.Key().ToUpperInvariant();

                if (!fxPropertyNameList.Contains(upperName))
                    fxPropertyNameList.Add(upperName);
            }

            // Child nodes that are not expanded add their name value; names already taken from the
            // report fields are skipped, so report fields come first.
            foreach (INode n in (System.Collections.Generic.IEnumerable<INode>)this.C)
            {

                if (!n.IsExpanded())
                {
                    // The value is cast to string and upper-cased, so a null value here throws
                    // NullReferenceException.
                    string upperName = ((string)n.GetValue(StringTable.GetString2())).ToUpperInvariant();

                    if (!fxPropertyNameList.Contains(upperName))
                        fxPropertyNameList.Add(upperName);
                }
            }

            foreach (string lpPropertyName in fxPropertyNameList)
            {
                // A copy is taken because the foreach variable cannot be reassigned, and the
                // rewrites below change the name.
                string lvPropertyName = lpPropertyName;

                // Membership is tested with the original name, while the Find further down uses
                // the rewritten one.
                if (schemaPropertiesCache.GetColumns().ContainsKey(lvPropertyName))
                {
                    if (lvPropertyName.StartsWith(StringTable.GetString3()))
                    {
                        // string.Replace swaps every occurrence of the pattern, not only the
                        // leading one matched by StartsWith.
                        lvPropertyName = lvPropertyName.Replace(StringTable.GetString3(), StringTable.GetString4());
                    }
                    if (lvPropertyName.StartsWith(StringTable.GetString5()))
                    {
                        lvPropertyName = lvPropertyName.Replace(StringTable.GetString5(), StringTable.GetString6());
                    }

                    // Rewritten names that start with StringTable.GetString7() are left out.
                    if (!lvPropertyName.StartsWith(StringTable.GetString7()))
                    {
                        ColumnDefinition edArDescriptor = schemaPropertiesCache.GetColumns().Find(lvPropertyName);

                        // Only definitions with a property group become editable; the Contains
                        // check keeps one copy when two names resolve to the same definition.
                        if (edArDescriptor.PropertyGroup != null)
                        {
                            if (!_editableFields.Contains(edArDescriptor))
                                _editableFields.Add(edArDescriptor);
                        }
                    }
                }
            }

            // These settings replace the designer values, including NullAsEmpty, which
            // InitializeComponent sets to false.
            gdcCategorie.ValueType = typeof(SqlNode);

            gdcCategorie.NullAsEmpty = true;

            gdcCategorie.CellDropDownOpening += new System.EventHandler(ElementPropertyCategoryColumn);

            // In virtual mode the row count drives CellValueNeeded calls, so it is set only after
            // the field list is complete.
            dgFXAssetList.RowCount = _editableFields.Count;

            LoadEditorUI();

            this.dpHeader.Text = AppBootstrap.FormatText(StringTable.GetString9(), new object[] { elementType.SingularName });
            // The class image is scaled to 24 by 24 for the header.
            this.dpHeader.Values.Image = (System.Drawing.Image)Singleton<ImageStore>.GetInstance().GetImage(elementType.SingularImage).ToBitmap2(24, 24);

        }


        #region Private Methods

        /// <summary>
        /// Loads the asset data of the selected element and resets the editing state.
        /// </summary>
        private void LoadEditorUI()
        {
            // A fresh dataset discards any unsaved writes, which is how Undo and a successful save
            // reset the edits.
            _currentRelatedFXAsset = new ResultDataSet();

            System.Guid item = (System.Guid)this.C.GetValue(StringTable.GetString10());
            // The element's Guid and the editable definitions are handed to FillTables together.
            _currentRelatedFXAsset.FillTables(item, (System.Collections.Generic.IList<ColumnDefinition>)_editableFields);

            // Both buttons stay disabled until a cell push enables them.
            this.btnSave.Enabled = false;
            this.btnUndo.Enabled = false;

            _isTableDirty= false;

            dgFXAssetList.ClearSelection();
        }

        /// <summary>
        /// Asks to save pending changes and closes the editor.
        /// </summary>
        public override void ConfirmSave()
        {
            this.C.HasValue(StringTable.GetString11());

            //Ask to save before close
            if (_isTableDirty)
            {
                // Yes runs the same path as the Save button; if that path stops on a validation
                // warning, closing still continues.
                if (System.Windows.Forms.MessageBox.Show(AppBootstrap.FormatText(StringTable.GetString12(), new object[0]), AppBootstrap.FormatText(StringTable.GetString13(), new object[0]), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    this.SaveButton_OnClick(this, System.EventArgs.Empty);
                }
            }

            // Cleared whatever the answer or save outcome, so base.ConfirmSave runs without a
            // second prompt.
            this._isTableDirty = false;

            base.ConfirmSave();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Builds the drop-down items each time a cell's list opens. Boolean fields get two fixed
        /// options, false then true, with translated labels. Other fields list the values
        /// GetColumnValues returns for the field name.
        /// </summary>
        private void ElementPropertyCategoryColumn(object sender, System.EventArgs e)
        {
            var lcCategorieCell = (LookupCell)sender;

            // The row index maps straight into _editableFields, matching the order used to set
            // RowCount.
            var sdEditableFields = _editableFields[lcCategorieCell.OwningRow.Index];

            System.Collections.Generic.IList<EnumOption> llLookupList = new System.Collections.Generic.List<EnumOption>();

            if (sdEditableFields.DataType == ColumnDataType.BooleanType)
            {
                llLookupList.Add(new EnumOption(new ConstantValue(false), Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString14(), new object[0])));
                llLookupList.Add(new EnumOption(new ConstantValue(true), Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString15(), new object[0])));
            }
            else
            {
                System.Collections.Generic.IEnumerable<ConstantValue> lcFXCategorieCollection = QueryDesignerForm.GetColumnValues(sdEditableFields.Name);

                foreach (ConstantValue lcFXChildData in lcFXCategorieCollection)
                {
                    string displayText;

                    // Text values are shown as they are; other types are shown as their SQL
                    // literal text produced with default options.
                    if (QueryFactory.IsTextType(((SqlNode)lcFXChildData).DataType))
                    {
                        displayText = (string)lcFXChildData.Value;
                    }
                    else
                    {
                        displayText = ((SqlNode)lcFXChildData).ToSql(SqlOptions.CreateDefault());
                    }


                    // A null display text is replaced by StringTable.GetString16(), so the option
                    // still has a label string.
                    llLookupList.Add(new EnumOption(lcFXChildData, displayText ?? StringTable.GetString16()));
                }
            }

            // The source is set on the cell rather than the column, so each row carries its own
            // list.
            lcCategorieCell.DataSource = llLookupList;
            lcCategorieCell.DisplayMember = EnumOption.DisplayStringPropertyName;
            lcCategorieCell.ValueMember = EnumOption.ValuePropertyName;
        }

        /// <summary>
        /// Supplies cell values in virtual mode, choosing the result by the column's
        /// DataPropertyName.
        /// </summary>
        private void DGV_FXAsset_CellValueNeeded(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            // Skips the header row (index -1) and any row beyond the field list.
            if ((e.RowIndex < 0)
                    || (e.RowIndex >= _editableFields.Count))
            {
                return;
            }

            var dbgvColumn = dgFXAssetList.Columns[e.ColumnIndex];
            var elKryptonEditableField = _editableFields[e.RowIndex];

            if (dbgvColumn.DataPropertyName == StringTable.GetString17())
            {
                e.Value = AppBootstrap.FormatText(elKryptonEditableField.DisplayName, new object[0]);
                return;
            }

            if (dbgvColumn.DataPropertyName == StringTable.GetString18())
            {
                // Field images are scaled to 16 by 16 for the narrow image column.
                e.Value = Singleton<ImageStore>.GetInstance().GetImage(elKryptonEditableField.DisplayImage).ToBitmap2(16, 16); 
                return;
            }

            if (dbgvColumn.DataPropertyName == StringTable.GetString8())
            {
                // Before the first LoadEditorUI there is no dataset, so the cell is left empty.
                if (_currentRelatedFXAsset == null)
                {
                    return;
                }

                object lvPropertyValue = _currentRelatedFXAsset.ReadCell(elKryptonEditableField.Table, elKryptonEditableField.Column, false, false);

                // IP address fields are exposed as string-typed values, so the cell edits them as
                // text; other fields keep the definition's data type.
                if (elKryptonEditableField.DataType == ColumnDataType.IpAddressType)
                {
                    e.Value = new ConstantValue((object)(lvPropertyValue != null ? lvPropertyValue.ToString() : null), ColumnDataType.StringType);
                }
                else
                {
                    e.Value = new ConstantValue(lvPropertyValue, elKryptonEditableField.DataType);
                }
            }
        }

        /// <summary>
        /// Turns the edited value into a culture-independent string and writes it into the dataset
        /// row for the field.
        /// </summary>
        private void DGV_FXAsset_CellValuePushed(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            if ((e.RowIndex < 0)
                    || (e.RowIndex >= _editableFields.Count))
            {
                return;
            }

            var sdEditableFields = _editableFields[e.RowIndex];

            // The cast assumes the cell editor returns a ConstantValue.
            var sdValue = (ConstantValue)e.Value;

            // Stays null for a null value or for any type that is not numeric, text or date, and
            // that null is what gets written.
            string propertyValue = null;

            if (sdValue.Value != null)
            {
                if (QueryFactory.IsNumericType(((SqlNode)sdValue).DataType))
                {
                    // Going through decimal with the invariant culture writes 1.5 as "1.5" even
                    // when the UI culture uses a comma.
                    propertyValue = Convert.ToDecimal(sdValue.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (QueryFactory.IsTextType(((SqlNode)sdValue).DataType))
                {
                    propertyValue = (string)sdValue.Value;
                }
                else if (((SqlNode)sdValue).DataType == ColumnDataType.DateType)
                {
                    // Uses the same StringTable.GetString19() format that Save uses for its date
                    // cell.
                    propertyValue = ((System.DateTime)sdValue.Value).ToString(StringTable.GetString19(), System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            _currentRelatedFXAsset.WriteCell(sdEditableFields.Table, sdEditableFields.Column, 1, propertyValue);

            // Marks the edits as pending and enables Save and Undo, which LoadEditorUI disables
            // again.
            _isTableDirty = true;

            btnSave.Enabled = true;
            btnUndo.Enabled = true;
        }

        /// <summary>
        /// Saves in a fixed order: save-time cells, a code check, a uniqueness query, the composite
        /// entry key, the entry list, IP normalisation, helper-table removal and submission. Each
        /// warning returns before Submit, but cells already written stay in the dataset.
        /// </summary>
        private void SaveButton_OnClick(object sender, System.EventArgs e)
        {
            ExportContext context = new ExportContext();
            // The same Guid value LoadEditorUI used to fill the dataset becomes the request id for
            // the callbacks.
            context.RequestId = (System.Guid)this.C.GetValue(StringTable.GetString10());

            // Collect attributes
            _currentRelatedFXAsset.WriteCell
                (StringTable.GetString20(), StringTable.GetString21(), 1, CredentialMethods.UserEditable);
            // These cells in table StringTable.GetString20() are written before any validation, so
            // they stay in the dataset even when a check below stops the save.
            _currentRelatedFXAsset.WriteCell
                (StringTable.GetString20(), StringTable.GetString22(), 1, StringTable.GetString23());
            _currentRelatedFXAsset.WriteCell(
                StringTable.GetString20(),
                StringTable.GetString24(),
                1,
                StringTable.GetString25());

            // The date part of the current local time, formatted with StringTable.GetString19().
            _currentRelatedFXAsset.WriteCell(StringTable.GetString20(), StringTable.GetString26(), 1,
                System.DateTime.Now.Date.ToString(StringTable.GetString19()));

            // Records the version of the assembly that contains this type.
            _currentRelatedFXAsset.WriteCell
                (StringTable.GetString20(), StringTable.GetString27(), 1, GetType().Assembly.GetName().Version.ToString());
            _currentRelatedFXAsset.WriteCell(StringTable.GetString20(), StringTable.GetString28(), 1, StringTable.GetString29());

            _currentRelatedFXAsset.WriteCell(
                StringTable.GetString30(), StringTable.GetString31(), 1, this.C.GetValue(StringTable.GetString1()).ToString());
            _currentRelatedFXAsset.WriteCell(
                StringTable.GetString32(), StringTable.GetString33(), 1, context.RequestId.ToString());

            // A null read is replaced before Trim, so a whitespace-only code fails the length
            // check.
            string code = (_currentRelatedFXAsset.ReadCell(StringTable.GetString32(), StringTable.GetString2(), false, false) ?? StringTable.GetString16()).Trim();

            if (code.Length == 0)
            {
                Singleton<ErrorReporter>.GetInstance().ShowMessage(StringTable.GetString34(), StringTable.GetString13(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            // Make sure the code is not used by another product
            DbSession storage = AppBootstrap.CurrentSession();

            // Queries the StringTable.GetString0() source for rows whose StringTable.GetString37()
            // column equals the code.
            DataTable usedCodes = storage.QueryTable((SqlNode)new SelectStatement(
                new SelectColumnCollection(new string[] { StringTable.GetString35(), StringTable.GetString36() }),
                new DerivedTable(StringTable.GetString0()),
                (SqlCondition)new BinaryExpression(FilterOperator.Equal, (SqlDataSource)new ColumnRef(StringTable.GetString37()), (SqlNode)new ConstantValue(code))));

            foreach (DataRow row in usedCodes.Rows)
            {
                // A row whose StringTable.GetString36() value does not match the UserEditable glob
                // pattern blocks the save; matching rows are allowed.
                if (!Helpers.MatchGlobPattern((string)row[StringTable.GetString36()], CredentialMethods.UserEditable))
                {
                    Singleton<ErrorReporter>.GetInstance().ShowMessage(AppBootstrap.FormatText(StringTable.GetString38(), new object[] { code }), StringTable.GetString13(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }

            // Writes the trimmed code back, so the stored value has no surrounding whitespace.
            _currentRelatedFXAsset.WriteCell(StringTable.GetString32(), StringTable.GetString2(), 1, code);

            // The next three values are trimmed when present; a null value stays null.
            string primaryValue = _currentRelatedFXAsset.ReadCell(StringTable.GetString39(), StringTable.GetString2(), false, false);
            if (primaryValue != null)
            {
                primaryValue = primaryValue.Trim();
            }

            string prefixValue = _currentRelatedFXAsset.ReadCell(StringTable.GetString39(), StringTable.GetString40(), false, false);
            if (prefixValue != null)
            {
                prefixValue = prefixValue.Trim();
            }

            string extraValue = _currentRelatedFXAsset.ReadCell(StringTable.GetString39(), StringTable.GetString41(), false, false);
            if (extraValue != null)
            {
                extraValue = extraValue.Trim();
            }

            if (!string.IsNullOrEmpty(primaryValue))
            {
                // For example, prefix P and primary X give P + StringTable.GetString42() + X;
                // without a prefix the key is StringTable.GetString16() + X.
                string entryKey = (!string.IsNullOrEmpty(prefixValue) ? prefixValue + StringTable.GetString42() : StringTable.GetString16()) + primaryValue;

                // The table name is built from the key, so each distinct key gets its own table
                // holding the three values.
                _currentRelatedFXAsset.WriteCell(StringTable.GetString43() + entryKey, StringTable.GetString2(), 1, primaryValue);
                _currentRelatedFXAsset.WriteCell(StringTable.GetString43() + entryKey, StringTable.GetString40(), 1, prefixValue);
                _currentRelatedFXAsset.WriteCell(StringTable.GetString43() + entryKey, StringTable.GetString41(), 1, extraValue);
                _currentRelatedFXAsset.WriteCell(StringTable.GetString32(), StringTable.GetString44(), 1, entryKey);
            }
            else if (!string.IsNullOrEmpty(extraValue) || !string.IsNullOrEmpty(prefixValue))
            {
                // A prefix or extra value without a primary value is rejected.
                Singleton<ErrorReporter>.GetInstance().ShowMessage(StringTable.GetString45(), StringTable.GetString13(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            // The source table is removed once its values are copied, so it is not submitted.
            if (_currentRelatedFXAsset.Tables.Contains(StringTable.GetString39()))
            {
                _currentRelatedFXAsset.Tables.Remove(StringTable.GetString39());
            }

            context.Entries = new System.Collections.Generic.List<Pair<ColumnDefinition, ConstantValue>>();

            // Two independent checks run per field, so one field may be both collected as an entry
            // and normalised as an IP address.
            foreach (ColumnDefinition field in _editableFields)
            {
                if (field.Table == StringTable.GetString46())
                {
                    // Only fields stored in table StringTable.GetString46() become entries, read
                    // with the fourth flag set to true.
                    string fieldValue = _currentRelatedFXAsset.ReadCell(field.Table, field.Column, false, true);
                    ConstantValue literal = new ConstantValue((object)fieldValue, field.DataType);
                    context.Entries.Add(new Pair<ColumnDefinition, ConstantValue>(field, literal));
                }

                // Empty text becomes null and parsable text is rewritten in IpAddressList's own
                // string form. Text that does not parse shows a warning and returns before
                // submission.
                if (field.DataType == ColumnDataType.IpAddressType)
                {
                    string formattedText = _currentRelatedFXAsset.ReadCell(field.Table, field.Column, false, false);
                    IpAddressList parsed = null;

                    if (string.IsNullOrEmpty(formattedText))
                    {
                        formattedText = null;
                    }
                    else if (IpAddressList.TryParse(formattedText, out parsed))
                    {
                        formattedText = parsed.ToString();
                    }
                    else
                    {
                        Singleton<ErrorReporter>.GetInstance().ShowMessage(AppBootstrap.FormatText(StringTable.GetString47(), new object[] { formattedText }), StringTable.GetString13(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }

                    _currentRelatedFXAsset.WriteCell(field.Table, field.Column, 1, formattedText);
                }
            }

            // Removed after its values are captured, so they reach storage only through
            // context.Entries.
            if (_currentRelatedFXAsset.Tables.Contains(StringTable.GetString46()))
            {
                _currentRelatedFXAsset.Tables.Remove(StringTable.GetString46());
            }

            // The dataset is wrapped in a result item with no scan job.
            ScanResultItem response = new ScanResultItem((ScanJob)null);
            response.DataSet = _currentRelatedFXAsset;

            // Both ExportContext methods are handed over as callbacks taking the storage session.
            ScanCompletion result = Singleton<ImportSession>.GetInstance().Submit(response, new System.Action<DbSession>(context.Complete), new System.Action<DbSession>(context.WriteEntries));

            // A reported error is rethrown, so the reload and refresh below are skipped and the
            // edits stay in the dataset.
            if (result.GetError() != null)
            {
                throw result.GetError();
            }

            // Reloading rereads the saved values and resets the dirty flag and buttons.
            LoadEditorUI();

            this.C.Collapse();

            System.Collections.Generic.List<INode> refreshedItems = new System.Collections.Generic.List<INode>();
            refreshedItems.Add(this.C);

            // The single refreshed item is passed to EntitySynchronizer together with key
            // StringTable.GetString48() and the result of D().
            EntitySynchronizer.Synchronize<System.Guid>(refreshedItems, StringTable.GetString48(), D());

            dgFXAssetList.Refresh();
        }

        private void UndoButton_OnClick(object sender, System.EventArgs e)
        {
            // Rereads the stored values, dropping every pushed edit.
            LoadEditorUI();

            _isTableDirty = false;

            // Repainting makes the grid request every cell again through CellValueNeeded.
            dgFXAssetList.Refresh();
        }

        /// <summary>
        /// Closes without asking to save, and leaves _isTableDirty as it is.
        /// </summary>
        private void CloseButton_OnClick(object sender, System.EventArgs e)
        {
            this.C.HasValue(StringTable.GetString11());

            D().Select(this.C);
        }
        #endregion

        /// <summary>
        /// <p>Disposes of this system's unmanaged objects.</p>
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose call, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Initializes the child components of this object.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbMaster = new App.Filtering.BufferedTableLayoutPanel();
            this.dpHeader = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
            this.kryptonLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kgAttributes = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
            this.dgFXAssetList = new App.Filtering.RowDragGrid();
            this.genericColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.fieldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gdcCategorie = new LookupColumn();
            this.dgCategorie = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.flMasterRightButton = new App.Filtering.DoubleBufferedFlowPanel();
            this.btnSave = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnUndo = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnClose = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.tbMaster.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kgAttributes)).BeginInit();
            this.kgAttributes.Panel.SuspendLayout();
            this.kgAttributes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgFXAssetList)).BeginInit();
            this.flMasterRightButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbMaster
            // 
            this.tbMaster.AutoSize = true;
            this.tbMaster.BackColor = System.Drawing.SystemColors.Window;
            this.tbMaster.ColumnCount = 3;
            this.tbMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tbMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tbMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tbMaster.Controls.Add(this.dpHeader, 0, 0);
            this.tbMaster.Controls.Add(this.kryptonLabel1, 1, 2);
            this.tbMaster.Controls.Add(this.kgAttributes, 1, 3);
            this.tbMaster.Controls.Add(this.flMasterRightButton, 1, 4);
            this.tbMaster.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbMaster.Location = new System.Drawing.Point(0, 0);
            this.tbMaster.Name = StringTable.GetString49();
            this.tbMaster.RowCount = 6;
            this.tbMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tbMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tbMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tbMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tbMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tbMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tbMaster.Size = new System.Drawing.Size(574, 539);
            this.tbMaster.TabIndex = 4;
            // 
            // dpHeader
            // 
            this.tbMaster.SetColumnSpan(this.dpHeader, 3);
            this.dpHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dpHeader.Location = new System.Drawing.Point(0, 0);
            this.dpHeader.Margin = new System.Windows.Forms.Padding(0);
            this.dpHeader.Name = StringTable.GetString50();
            this.dpHeader.Size = new System.Drawing.Size(574, 31);
            this.dpHeader.TabIndex = 32;
            this.dpHeader.Values.Description = StringTable.GetString16();
            this.dpHeader.Values.Heading = StringTable.GetString51();
            this.dpHeader.Values.Image = null;
            // 
            // gdcCategorie
            // 
            this.gdcCategorie.DataPropertyName = StringTable.GetString8();
            this.gdcCategorie.DataSource = null;
            this.gdcCategorie.DisplayMember = null;
            this.gdcCategorie.ShowCheckBox = false;
            this.gdcCategorie.HeaderText = StringTable.GetString59();
            this.gdcCategorie.Name = StringTable.GetString60();
            this.gdcCategorie.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.gdcCategorie.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.gdcCategorie.ValueMember = null;
            this.gdcCategorie.NullAsEmpty = false;
            this.gdcCategorie.Width = 200;
            // 
            // kryptonLabel1
            // 
            this.kryptonLabel1.Location = new System.Drawing.Point(10, 43);
            this.kryptonLabel1.Margin = new System.Windows.Forms.Padding(0, 12, 0, 12);
            this.kryptonLabel1.Name = StringTable.GetString52();
            this.kryptonLabel1.Size = new System.Drawing.Size(81, 20);
            this.kryptonLabel1.TabIndex = 33;
            this.kryptonLabel1.Values.Text = StringTable.GetString53();
            // 
            // kgAttributes
            // 
            this.kgAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kgAttributes.GroupBorderStyle = (ComponentFactory.Krypton.Toolkit.PaletteBorderStyle)34;
            this.kgAttributes.Location = new System.Drawing.Point(10, 75);
            this.kgAttributes.Margin = new System.Windows.Forms.Padding(0);
            this.kgAttributes.Name = StringTable.GetString54();
            // 
            // kgAttributes.Panel
            // 
            this.kgAttributes.Panel.Controls.Add(this.dgFXAssetList);
            this.kgAttributes.Size = new System.Drawing.Size(554, 389);
            this.kgAttributes.TabIndex = 2;
            // 
            // dgFXAssetList
            // 
            this.dgFXAssetList.AllowUserToAddRows = false;
            this.dgFXAssetList.AllowUserToDeleteRows = false;
            this.dgFXAssetList.AllowUserToResizeRows = false;
            this.dgFXAssetList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.genericColumn,
            this.fieldName,
            this.gdcCategorie,
            this.dgCategorie});
            this.dgFXAssetList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFXAssetList.HideOuterBorders = true;
            this.dgFXAssetList.Location = new System.Drawing.Point(0, 0);
            this.dgFXAssetList.Margin = new System.Windows.Forms.Padding(6, 23, 6, 15);
            this.dgFXAssetList.Name = StringTable.GetString55();
            this.dgFXAssetList.RowHeadersVisible = false;
            this.dgFXAssetList.SetDragEnabled(false);
            this.dgFXAssetList.SetRowContextMenu((System.Windows.Forms.ContextMenuStrip)null);
            this.dgFXAssetList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgFXAssetList.Size = new System.Drawing.Size(552, 387);
            this.dgFXAssetList.TabIndex = 2;
            this.dgFXAssetList.VirtualMode = true;
            this.dgFXAssetList.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGV_FXAsset_CellValueNeeded);
            this.dgFXAssetList.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGV_FXAsset_CellValuePushed);
            // 
            // genericColumn
            // 
            this.genericColumn.DataPropertyName = StringTable.GetString18();
            this.genericColumn.HeaderText = StringTable.GetString16();
            this.genericColumn.MinimumWidth = 20;
            this.genericColumn.Name = StringTable.GetString56();
            this.genericColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.genericColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.genericColumn.Width = 23;
            // 
            // fieldName
            // 
            this.fieldName.DataPropertyName = StringTable.GetString17();
            this.fieldName.HeaderText = StringTable.GetString57();
            this.fieldName.Name = StringTable.GetString58();
            this.fieldName.ReadOnly = true;
            this.fieldName.Width = 200;
            // 
            // dgCategorie
            // 
            this.dgCategorie.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgCategorie.HeaderText = StringTable.GetString16();
            this.dgCategorie.Name = StringTable.GetString61();
            this.dgCategorie.ReadOnly = true;
            // 
            // flMasterRightButton
            // 
            this.flMasterRightButton.AutoSize = true;
            this.flMasterRightButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flMasterRightButton.Controls.Add(this.btnSave);
            this.flMasterRightButton.Controls.Add(this.btnUndo);
            this.flMasterRightButton.Controls.Add(this.btnClose);
            this.flMasterRightButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.flMasterRightButton.Location = new System.Drawing.Point(306, 474);
            this.flMasterRightButton.Margin = new System.Windows.Forms.Padding(10, 10, 0, 15);
            this.flMasterRightButton.Name = StringTable.GetString62();
            this.flMasterRightButton.Size = new System.Drawing.Size(258, 30);
            this.flMasterRightButton.TabIndex = 34;
            this.flMasterRightButton.WrapContents = false;
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSave.Location = new System.Drawing.Point(3, 3);
            this.btnSave.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnSave.Name = StringTable.GetString63();
            this.btnSave.Size = new System.Drawing.Size(80, 24);
            this.btnSave.TabIndex = 0;
            this.btnSave.Values.Text = StringTable.GetString64();
            this.btnSave.Click += new System.EventHandler(this.SaveButton_OnClick);
            // 
            // btnUndo
            // 
            this.btnUndo.AutoSize = true;
            this.btnUndo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnUndo.Location = new System.Drawing.Point(89, 3);
            this.btnUndo.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnUndo.Name = StringTable.GetString65();
            this.btnUndo.Size = new System.Drawing.Size(80, 24);
            this.btnUndo.TabIndex = 1;
            this.btnUndo.Values.Text = StringTable.GetString66();
            this.btnUndo.Click += new System.EventHandler(this.UndoButton_OnClick);
            // 
            // btnClose
            // 
            this.btnClose.AutoSize = true;
            this.btnClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnClose.Location = new System.Drawing.Point(175, 3);
            this.btnClose.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnClose.Name = StringTable.GetString67();
            this.btnClose.Size = new System.Drawing.Size(80, 24);
            this.btnClose.TabIndex = 2;
            this.btnClose.Values.Text = StringTable.GetString68();
            this.btnClose.Click += new System.EventHandler(this.CloseButton_OnClick);
            // 
            // AssetEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbMaster);
            this.Name = StringTable.GetString69();
            this.Size = new System.Drawing.Size(574, 539);
            this.tbMaster.ResumeLayout(false);
            this.tbMaster.PerformLayout();
            this.kgAttributes.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kgAttributes)).EndInit();
            this.kgAttributes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgFXAssetList)).EndInit();
            this.flMasterRightButton.ResumeLayout(false);
            this.flMasterRightButton.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Holds the data the save service needs to write the asset entries.
        /// </summary>
        private sealed class ExportContext
        {
            /// <summary>
            /// Set from the element's Guid before Submit; both callbacks use it.
            /// </summary>
            public System.Guid RequestId;
            /// <summary>
            /// Filled during save only from fields in table StringTable.GetString46().
            /// </summary>
            public System.Collections.Generic.List<Pair<ColumnDefinition, ConstantValue>> Entries;

            public void Complete(DbSession storage)
            {
                // Clears the object stored under RequestId through the import session, passing
                // true as the flag.
                Singleton<ImportSession>.GetInstance().ClearObject(storage, RequestId, true);
            }

            public void WriteEntries(DbSession storage)
            {
                // One writer is used for every entry in the list.
                ListGenRuleService writer = new ListGenRuleService();

                foreach (Pair<ColumnDefinition, ConstantValue> entry in Entries)
                {
                    // Each value is written under the field's display name with NoneType rather
                    // than the field's own data type; the value is the string, or null, read from
                    // the dataset.
                    writer.SetEntryValue(storage, RequestId, entry.First.DisplayName, ColumnDataType.NoneType, (object)entry.Second.Value);
                }
            }
        }

    }
}
