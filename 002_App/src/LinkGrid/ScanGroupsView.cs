namespace App.LinkGrid
{
    /// <summary>
    /// Widok list skanowania (wszystkich wykonanych i w toku)
    /// </summary>
    [Renlaza.FXWF.RegisteredName("Scan.ScanGroups")]
    public class ScanGroupsView : A.DesignerFormBase
    {
        /// <summary>
        /// Dodatek do liczby licencji w odnośniku
        /// </summary>
        private int licenseOffset;

        /// <summary>
        /// Komponent
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// SplitContainer
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonSplitContainer splitMain;

        /// <summary>
        /// SplitContainer
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonSplitContainer splitLower;

        /// <summary>
        /// Tabela z szczegółami skanu
        /// </summary>
        private global::A.BoundEntryGrid dataDetails;

        /// <summary>
        /// BindingSource
        /// </summary>
        private System.Windows.Forms.BindingSource scansBinding;

        /// <summary>
        /// Układ z szczegółami skanu
        /// </summary>
        private App.Filtering.BufferedTableLayoutPanel tableLayoutDetails;

        /// <summary>
        /// Tabela z wszystkimi skanami
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridView dataGeneral;

        /// <summary>
        /// Tabela z stanem skanowania
        /// </summary>
        private App.Filtering.BufferedTableLayoutPanel tableLayoutInfo;

        /// <summary>
        /// Zajętość licenci
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel txtDetailScans;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kptLabel1;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel txtDetailTotalHosts;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kptLabel2;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel txtDetailTotalHostsScanned;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kptLabel3;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel txtDetailTotalConnectionFailed;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kptLabel5;

        /// <summary>
        /// Informacja o statusie skanu
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel txtDetailUpdated;

        /// <summary>
        /// Zmienna do skanu która nie została jeszcze uruchomiono, a jest w harmonogramie
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonLabel txtDetailScansPlaned;

        /// <summary>
        /// Spalte für den Symbol
        /// </summary>
        private System.Windows.Forms.DataGridViewImageColumn detailsIconColumn;

        /// <summary>
        /// Spalte für den Namen
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn detailsNameColumn;

        /// <summary>
        /// Spalte für den Wert
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn detailsValueColumn;

        /// <summary>
        /// Führende Überschrift
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonHeader krypTitle;

        /// <summary>
        /// Spalte für den Fehlersymbol
        /// </summary>
        private System.Windows.Forms.DataGridViewImageColumn imageColumn;

        /// <summary>
        /// Spalte für den Namen
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn targetNameColumn;

        /// <summary>
        /// Spalte für den Fehler
        /// </summary>
        private System.Windows.Forms.DataGridViewLinkColumn errorLinkColumn;

        /// <summary>
        /// Spalte für den Link
        /// </summary>
        private global::App.Grid.EnumTextColumn linkColumn;

        /// <summary>
        /// Füllspalte
        /// </summary>
        private ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn fillColumn;

        /// <summary>
        /// Link zur Lizenz
        /// </summary>
        private System.Windows.Forms.LinkLabel lblOpenLicense;

        /// <summary>
        /// Flaga czy od ostatniego odświerzenie coś się zmieniło
        /// </summary>
        private int changeCounter = 1;

        /// <summary>
        /// Initialisiert die neue instanz von der <see cref="ScanGroupsView"/> klasse
        /// </summary>
        public ScanGroupsView()
        {
            this.InitializeComponent();

            ((global::Renlaza.FXWF.GuiAbstractionWF)global::Sql.Singleton<global::b.ErrorReporter>.GetInstance()).LocalizeComponent(this);

            // Header height resizing is disabled after the designer setup, so it overrides
            // whatever InitializeComponent set.
            dataGeneral.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            krypTitle.Values.Image = global::Sql.Singleton<global::Reporting.ImageStore>.GetInstance().GetImage("SCANNER").ToBitmap2(24, 24);
        }

        /// <summary>
        /// Löst, nach den Initialisierungsprozess, das aufrufen von verschiedenen Ressourcen aus
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();

            // Binding to the session's own list means rows follow the session without copying.
            scansBinding.DataSource = global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance().GetItems();

            base.ArrangeSplitContainer(splitMain);

            // Fixing Panel2 keeps the right panel at 200 pixels when the view is resized. The
            // distance is set after the split's width is known.
            splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitMain.SplitterDistance = System.Math.Max(0, splitMain.Width - 200);
        }

        /// <summary>
        /// Ereignis für die Sitzung. Markiert das eine Aktualisierung von der Tabelle benötigt wird
        /// </summary>
        private void OnSessionChanged()
        {
            this.changeCounter++;
        }

        /// <summary>
        /// Überschreibt die Methode, um sich für Änderungen der Sitzung anzumelden.
        /// </summary>
        public override void OnEnter()
        {
            // The session handler is attached on enter and removed on leave. Enter and leave must
            // stay paired, or OnSessionChanged is attached twice and counts every change twice.
            global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance().AddChangedHandler(OnSessionChanged);
            global::g.AppAssemblyMarker.b();

            base.A(dataDetails, base.C);
            base.OnEnter();
        }

        /// <summary>
        /// Überschreibt die Methode, um das Ereignis der Sitzung zu entfernen
        /// </summary>
        public override void OnLeave()
        {
            global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance().RemoveChangedHandler(OnSessionChanged);

            base.OnLeave();
        }

        /// <summary>
        /// Überschreibt die Methode, wenn der übergeordnete UI-Container nicht mehr angezeigt wird.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        /// <summary>
        /// Handelt die Änderung von Zuständen
        /// </summary>
        protected override void UpdateSummary()
        {
            // Without a session nothing is refreshed, and the base summary update is also skipped.
            var session = global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance();
            var scopes = global::Sql.Singleton<global::Reporting.ImportSession>.GetInstance();

            if (session == null)
            {
                return;
            }

            // changeCounter starts at 1, so the first call always fills the labels. After that, a
            // refresh only happens when OnSessionChanged has counted at least one change since the
            // last refresh. It is reset before the work, so a change raised during the loop
            // triggers another refresh next time.
            if (this.changeCounter > 0)
            {
                this.changeCounter = 0;
                System.Collections.Generic.IList<global::App.Bootstrap.INode> items = this.SelectedItems();

                // With an empty selection, the totals cover every item in base.C rather than
                // showing zeros.
                if (items.Count == 0)
                {
                    items = base.C;
                }

                var names = StringTable.GetString16();
                var total = 0;
                var scanned = 0;
                var planned = 0;

                foreach (var item in items)
                {
                    var group = global::Sql.Singleton<global::Reporting.ScanGroupRegistry>.GetInstance().GetItem((System.Guid)item.GetValue(StringTable.GetString33()));
                    var status = session.FindTracker(group);
                    if (status != null)
                    {
                        // A status for which B() returns true still adds to the scanned and
                        // planned sums, but not to the total.
                        if (!((global::Reporting.ScanRunner)status).IsCancelled())
                        {
                            total += ((global::Reporting.ScanRunner)status).Stage();
                        }

                        scanned += status.IsCancelled();
                        planned += status.IsDone();
                        if (!string.IsNullOrEmpty(((global::Reporting.ScanRunner)status).CurrentScriptName()))
                        {
                            // A comma is added only when the text so far does not already end in
                            // one, so no separator is doubled. For the parts "a" and "b", the
                            // result is "a,b".
                            if (names.Length > 0 && names[names.Length - 1] != ',')
                            {
                                names += ',';
                            }

                            names += ((global::Reporting.ScanRunner)status).CurrentScriptName();
                        }
                    }
                }

                this.txtDetailTotalHosts.Text = names;
                this.txtDetailTotalHostsScanned.Text = total.ToString();
                this.txtDetailTotalConnectionFailed.Text = scanned.ToString();
                this.txtDetailScans.Text = scopes.GetRegistration().GetInsertCount().ToString();
                if (planned > 0)
                {
                    // Two texts are used here. When scopes.GetRegistration().GetInsertCount() equals 20, the planned text is
                    // formatted with 20 + planned. Otherwise it is built from planned and
                    // scopes.GetRegistration().GetInsertCount() + planned. For example, scopes.GetRegistration().GetInsertCount() = 15 and planned = 3 passes 3
                    // and 18.
                    if (scopes.GetRegistration().GetInsertCount() == 20)
                    {
                        this.txtDetailScansPlaned.Text = string.Format(StringTable.Kl(), 20 + planned);
                    }
                    else
                    {
                        this.txtDetailScansPlaned.Text = global::App.Bootstrap.AppBootstrap.FormatText(StringTable.KM(), planned, scopes.GetRegistration().GetInsertCount() + planned);
                    }
                }
                else
                {
                    this.txtDetailScansPlaned.Text = StringTable.GetString280();
                }

                this.Invalidate(true);
            }

            base.UpdateSummary();
        }

        /// <summary>
        /// Handelt das <see cref="System.Windows.Forms.DataGridView.SelectionChanged"/>-Ereignis von der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnGeneralSelectionChanged(object sender, System.EventArgs args)
        {
            // Selection is cleared whenever it changes, so the scan table never shows a selected
            // row.
            this.dataGeneral.ClearSelection();
        }

        /// <summary>
        /// Handelt das <see cref="System.Windows.Forms.DataGridView.CellFormatting"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnGeneralCellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs args)
        {
            global::Reporting.ScanResultItem row;
            try 
            {
                // Rows can be formatted while the bound list is changing. If the row item cannot
                // be read or cast, formatting of that cell is skipped.
                row = (global::Reporting.ScanResultItem)this.dataGeneral.Rows[args.RowIndex].DataBoundItem;
            }
            catch (System.Exception)
            {
                return;
            }

            var column = this.dataGeneral.Columns[args.ColumnIndex];
            if (column.DataPropertyName == StringTable.GetString193())
            {
                var cell = this.dataGeneral.Rows[args.RowIndex].Cells[args.ColumnIndex];
                cell.ToolTipText = row.TargetName;
            }

            if (column.DataPropertyName == StringTable.Km())
            {
                var linkColumn = this.dataGeneral.Columns[args.ColumnIndex] as System.Windows.Forms.DataGridViewLinkColumn;
                var linkCell = (System.Windows.Forms.DataGridViewLinkCell)this.dataGeneral.Rows[args.RowIndex].Cells[args.ColumnIndex];

                // The cell looks like a live link for Failed results that have a real error code
                // (not None, Cancelled or Skipped) or an exception. It also does so whenever there
                // is SSH error text or the insert state is Error, whatever the result state.
                if (row.ScanResultState == global::Reporting.ProcessingStage.Completed && (row.ErrorNumber != global::Reporting.ScanResult.Ok && row.ErrorNumber != global::Reporting.ScanResult.Aborted && row.ErrorNumber != global::Reporting.ScanResult.CallerAborted
                    || row.Exception != null) 
                    || !string.IsNullOrEmpty(row.SshErrorInfo) || row.InsertState == global::Reporting.InsertState.Failed)
                {
                    linkCell.LinkBehavior = linkColumn.LinkBehavior;
                    linkCell.ActiveLinkColor = linkColumn.ActiveLinkColor;
                    linkCell.LinkColor = linkColumn.LinkColor;
                    linkCell.ToolTipText = row.ScanEventInfo.Kbdocurl;
                }
                else if (row.ScanResultState == global::Reporting.ProcessingStage.Validating)
                {
                    linkCell.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                    linkCell.ActiveLinkColor = System.Drawing.SystemColors.WindowText;
                    linkCell.LinkColor = System.Drawing.SystemColors.GrayText;
                }
                else
                {
                    linkCell.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                    linkCell.ActiveLinkColor = System.Drawing.SystemColors.WindowText;
                    linkCell.LinkColor = System.Drawing.SystemColors.WindowText;
                }
            }
        }

        /// <summary>
        /// Handelt die <see cref="System.Windows.Forms.DataGridView.CellContentClick"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnGeneralCellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs args)
        {
            // Only clicks in link columns open the result. Other cell clicks do nothing here.
            var column = this.dataGeneral.Columns[args.ColumnIndex] as System.Windows.Forms.DataGridViewLinkColumn;
            if (column != null)
            {
                this.OnGeneralCellDoubleClick(sender, args);
            }
        }

        /// <summary>
        /// Handelt die <see cref="System.Windows.Forms.DataGridView.CellDoubleClick"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnGeneralCellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs args)
        {
            // The bounds check rejects header clicks (row index -1).
            if (args.RowIndex >= 0 && args.RowIndex < this.dataGeneral.Rows.Count)
            {
                var row = (global::Reporting.ScanResultItem)this.dataGeneral.Rows[args.RowIndex].DataBoundItem;
                // Results are opened only once a scan has left the None and Pending states.
                if (row.ScanResultState != global::Reporting.ProcessingStage.Validating && row.ScanResultState != global::Reporting.ProcessingStage.Initial)
                {
                    var view = (App.DeviceTree.IItemSource)global::Sql.Singleton<global::b.ErrorReporter>.GetInstance().CreateWindow(StringTable.KN());
                    view.Source = row.ScanEventInfo;
                    view.Reload();
                }
            }
        }

        /// <summary>
        /// Handelt die <see cref="System.Windows.Forms.Control.Leave"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnSplitLowerLeave(object sender, System.EventArgs args)
        {
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// Handelt die <see cref="System.Windows.Forms.DataGridView.ColumnHeaderMouseClick"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnGeneralColumnHeaderMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs args)
        {
            var column = this.dataGeneral.Columns[args.ColumnIndex];
            if (column.SortMode == System.Windows.Forms.DataGridViewColumnSortMode.Programmatic)
            {
                // Clicking toggles the direction, and the first click on an unsorted column sorts
                // ascending. Every other column's glyph is cleared, so only one column shows a
                // sort arrow.
                var order = column.HeaderCell.SortGlyphDirection;
                if (order == System.Windows.Forms.SortOrder.None)
                {
                    order = System.Windows.Forms.SortOrder.Ascending;
                }
                else if (order == System.Windows.Forms.SortOrder.Ascending)
                {
                    order = System.Windows.Forms.SortOrder.Descending;
                }
                else if (order == System.Windows.Forms.SortOrder.Descending)
                {
                    order = System.Windows.Forms.SortOrder.Ascending;
                }

                foreach (System.Windows.Forms.DataGridViewColumn other in this.dataGeneral.Columns)
                {
                    if (other != column)
                    {
                        other.HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.None;
                    }
                }

                // Sorting is done by the session list itself, keyed by the column's
                // DataPropertyName. The glyph is only set afterwards.
                global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance().GetItems().Sort(column.DataPropertyName, order == System.Windows.Forms.SortOrder.Descending);
                column.HeaderCell.SortGlyphDirection = order;
            }
        }

        /// <summary>
        /// Handelt die <see cref="System.Windows.Forms.Control.MouseDown"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnGeneralMouseDown(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            var hit = this.dataGeneral.HitTest(args.X, args.Y);
            if (args.Button == System.Windows.Forms.MouseButtons.Right && hit.RowIndex >= 0 && hit.RowIndex < this.dataGeneral.Rows.Count)
            {
                var response = (global::Reporting.ScanResultItem)this.dataGeneral.Rows[hit.RowIndex].DataBoundItem;

                var menu = new System.Windows.Forms.ContextMenuStrip();
                var requestGroup = ((global::Reporting.ScanRunner)response.ScanRequest.GetProperties()[typeof(global::Reporting.ScanRunner)]).ScanRequest();
                // The group is looked up only when the repository reports that the key exists.
                // Otherwise group stays null, and the rescan entry stays disabled.
                var group = global::Sql.Singleton<global::Reporting.ScanGroupRegistry>.GetInstance().ContainsKey(requestGroup.Id) ? global::Sql.Singleton<global::Reporting.ScanGroupRegistry>.GetInstance().GetItem(requestGroup.Id) : null;
                var disabled = true;
                var status = null as global::Reporting.ScanTracker;
                if (group != null)
                {
                    status = global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance().FindTracker(group);
                    // Rescanning is blocked when the group has a status whose A() is false. It is
                    // also blocked when the item details are marked Disabled. With no status at
                    // all, rescanning is allowed.
                    disabled = status != null && !status.ScanRequest();
                    if (!disabled)
                    {
                        var details = (global::Reporting.ScanRequest2)response.ScanRequest.GetProperties()[typeof(global::Reporting.ScanRequest2)];
                        if (details != null && details.State == global::Reporting.ActivationState.Disabled)
                        {
                            disabled = true;
                        }
                    }
                }

                var rescanItem = new System.Windows.Forms.ToolStripMenuItem(global::App.Bootstrap.AppBootstrap.FormatText(StringTable.Kn(), response.Name), 
                    global::Sql.Singleton<global::Reporting.ImageStore>.GetInstance().GetImage(StringTable.KO()).ToBitmap2(16, 16), 
                    delegate(object itemSender, System.EventArgs itemArgs)
                    {
                        var request = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.IList<string>>();
                        request.Add(((global::Reporting.ScanRequest2)response.ScanRequest.GetProperties()[typeof(global::Reporting.ScanRequest2)]).Id, new System.Collections.Generic.List<string> { response.ScanRequest.GetTarget() });
                        global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance().TrackWithHeaders(group.Id, request);
                    });

                // The item is still added when disabled. Since it cannot be clicked then, the
                // handler only runs with a non-null group.
                rescanItem.Enabled = !disabled;
                menu.Items.Add(rescanItem);

                // Unlike rescan, this entry is always enabled and acts on the whole session list,
                // not just the clicked row.
                var removeItem = new System.Windows.Forms.ToolStripMenuItem(global::App.Bootstrap.AppBootstrap.FormatText(StringTable.Ko(), response.Name),
                    global::Sql.Singleton<global::Reporting.ImageStore>.GetInstance().GetImage(StringTable.KP()).ToBitmap2(16, 16),
                    RemovePendingScans);

                menu.Items.Add(removeItem);

                menu.Show(this.dataGeneral, args.X, args.Y);
            }
        }

        /// <summary>
        /// Handelt die <see cref="System.Windows.Forms.DataGridView.CellPainting"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnGeneralCellPainting(object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs args)
        {
            // ColumnIndex > 0 skips the image column at index 0. The row bounds also exclude the
            // header row (-1) before DataBoundItem is read.
            if (args.RowIndex >= 0 && args.RowIndex < this.dataGeneral.Rows.Count && args.ColumnIndex > 0
                && this.dataGeneral.Columns[args.ColumnIndex].DataPropertyName == StringTable.Km())
            {
                var row = (global::Reporting.ScanResultItem)this.dataGeneral.Rows[args.RowIndex].DataBoundItem;
                if (row.ScanResultState == global::Reporting.ProcessingStage.Completed && row.ScanEventInfo.Kbdocurl != null)
                {
                    using (System.Drawing.Brush brs = new System.Drawing.SolidBrush(this.dataGeneral.DefaultCellStyle.BackColor))
                    {
                        // The cover rectangle starts 26 pixels left of the cell's right edge (16
                        // for the icon plus two 5-pixel gaps) and runs to one pixel inside the
                        // right and bottom edges. For a cell with Right = 300, Top = 40 and Bottom
                        // = 62, it fills x 274..299 and y 40..61 with the grid's default back
                        // colour, hiding the link text under the icon.
                        args.Graphics.FillRectangle(brs, args.CellBounds.Right - 16 - 5 - 5, args.CellBounds.Top, args.CellBounds.Right - 1 - (args.CellBounds.Right - 16 - 5 - 5), args.CellBounds.Bottom - 1 - args.CellBounds.Top);
                    }

                    // The 16x16 icon sits 5 pixels in from the right edge and is centred
                    // vertically. For a 22-pixel-high cell the offset is (22 - 16) / 2 = 3.
                    // Setting Handled stops the grid from painting the cell again over the icon.
                    global::Sql.Singleton<global::Reporting.ImageStore>.GetInstance().GetImage(StringTable.GetString248()).Draw(args.Graphics, args.CellBounds.Right - 16 - 5, args.CellBounds.Top + (args.CellBounds.Height - 16) / 2, 16, 16);
                    args.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handelt die <see cref="System.Windows.Forms.LinkLabel.LinkClicked"/>-Ereignis der Tabelle
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private void OnOpenLicenseClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs args)
        {
            var seats = 0;
            var owner = StringTable.GetString16();
            foreach (var license in global::Sql.Singleton<global::b.LicenseList>.GetInstance())
            {
                // Only licences whose c() matches the pattern and whose d() starts with the prefix
                // count. Their seat counts are summed, and the owner is taken from the last
                // licence that matched.
                if (global::App.Storage.Xml.Helpers.MatchGlobPattern(license.GetProductCode(), StringTable.gh()) && license.GetKind().StartsWith(StringTable.gI()))
                {
                    owner = license.GetCustomerName();
                    // The characters after the first five of d() are read as the seat number.
                    seats += int.Parse(license.GetKind().Substring(5));
                }
            }

            // If no matching licence is found, the seat count falls back to 20. licenseOffset is
            // always added on top, so seats 0 with offset 5 puts 25 in the link, while the raw
            // seat count (0) is passed separately.
            System.Diagnostics.Process.Start(string.Format(StringTable.Kp(), System.Web.HttpUtility.UrlEncode(owner), (seats > 0 ? seats : 20) + this.licenseOffset, seats));
        }

        /// <summary>
        /// Räumt alle benutzten Ressourcen auf
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Eliminiert alle Skans, die noch nicht ausgeführten wurden
        /// </summary>
        /// <param name="sender">Das event von dem was das ausgelöst hat (Funktionsakzeptanz)</param>
        /// <param name="args">Informationen über das ereignis (Funktionsakzptanz)</param>
        private static void RemovePendingScans(object sender, System.EventArgs args)
        {
            var scans = global::Sql.Singleton<global::Reporting.ScanManager>.GetInstance().GetItems();
            // The index only advances when the scan is kept. After RemoveAt the next item shifts
            // into the same index, so it must be checked without moving on. For the states
            // [Queued, Done, Done, Running], the loop removes index 1 twice and ends with [Queued,
            // Running].
            for (var index = 0; index < scans.Count;)
            {
                var scan = scans[index];
                // Only scans that are Running, Inserted or Queued survive. Every other insert
                // state is dropped.
                if (scan.InsertState != global::Reporting.InsertState.Inserting && scan.InsertState != global::Reporting.InsertState.Inserted && scan.InsertState != global::Reporting.InsertState.WaitingForInsert)
                {
                    scans.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }
        }

        /// <summary>
        /// Initialisiert die Eigenschaften aller Objekte
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.splitMain = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();
            this.splitLower = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();

            this.tableLayoutDetails = new App.Filtering.BufferedTableLayoutPanel();
            this.krypTitle = new ComponentFactory.Krypton.Toolkit.KryptonHeader();
            this.dataDetails = new global::A.BoundEntryGrid();
            this.detailsIconColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.detailsNameColumn = new ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.detailsValueColumn = new ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.tableLayoutInfo = new App.Filtering.BufferedTableLayoutPanel();
            this.txtDetailScans = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kptLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtDetailTotalHosts = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kptLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtDetailTotalHostsScanned = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kptLabel3 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtDetailTotalConnectionFailed = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kptLabel5 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtDetailUpdated = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtDetailScansPlaned = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lblOpenLicense = new System.Windows.Forms.LinkLabel();
            this.dataGeneral = new ComponentFactory.Krypton.Toolkit.KryptonDataGridView();
            this.imageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.targetNameColumn = new ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.errorLinkColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.linkColumn = new global::App.Grid.EnumTextColumn();
            this.fillColumn = new ComponentFactory.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.scansBinding = new System.Windows.Forms.BindingSource(this.components);

            ((System.ComponentModel.ISupportInitialize)this.splitMain).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.splitMain.Panel1).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitMain.Panel2).BeginInit();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitLower).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.splitLower.Panel1).BeginInit();
            this.splitLower.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitLower.Panel2).BeginInit();
            this.splitLower.Panel2.SuspendLayout();
            this.splitLower.SuspendLayout();
            this.tableLayoutDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataDetails).BeginInit();
            this.tableLayoutInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataGeneral).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.scansBinding).BeginInit();
            this.SuspendLayout();

            // 
            // splitMain
            // 
            this.splitMain.Cursor = System.Windows.Forms.Cursors.Default;
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Location = new System.Drawing.Point(0, 0);
            this.splitMain.Name = StringTable.eq();

            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitMain.Panel1.Controls.Add(this.splitLower);

            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitMain.Panel2.PanelBackStyle = (ComponentFactory.Krypton.Toolkit.PaletteBackStyle)22;
            this.splitMain.SeparatorStyle = ComponentFactory.Krypton.Toolkit.SeparatorStyle.HighProfile;
            this.splitMain.Size = new System.Drawing.Size(790, 462);
            this.splitMain.SplitterDistance = 620;
            this.splitMain.TabIndex = 0;

            // 
            // splitLower
            // 
            this.splitLower.Cursor = System.Windows.Forms.Cursors.Default;
            this.splitLower.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitLower.Location = new System.Drawing.Point(0, 0);
            this.splitLower.Name = StringTable.KQ();
            this.splitLower.Orientation = System.Windows.Forms.Orientation.Horizontal;

            // 
            // splitLower.Panel1
            // 
            this.splitLower.Panel1.Controls.Add(this.tableLayoutDetails);

            // 
            // splitLower.Panel2
            // 
            this.splitLower.Panel2.Controls.Add(this.dataGeneral);
            this.splitLower.Panel2.StateCommon.Color1 = System.Drawing.SystemColors.Window;
            this.splitLower.SeparatorStyle = ComponentFactory.Krypton.Toolkit.SeparatorStyle.HighProfile;
            this.splitLower.Size = new System.Drawing.Size(620, 462);
            this.splitLower.SplitterDistance = 251;
            this.splitLower.TabIndex = 0;
            this.splitLower.Leave += new System.EventHandler(this.OnSplitLowerLeave);

            // 
            // tableLayoutDetails
            // 
            this.tableLayoutDetails.ColumnCount = 1;
            this.tableLayoutDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutDetails.Controls.Add(this.krypTitle, 0, 0);
            this.tableLayoutDetails.Controls.Add(this.dataDetails, 0, 1);
            this.tableLayoutDetails.Controls.Add(this.tableLayoutInfo, 0, 2);
            this.tableLayoutDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutDetails.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutDetails.Name = StringTable.EN();
            this.tableLayoutDetails.RowCount = 3;
            this.tableLayoutDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutDetails.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutDetails.Size = new System.Drawing.Size(620, 251);
            this.tableLayoutDetails.TabIndex = 3;

            // 
            // krypTitle
            // 
            this.krypTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.krypTitle.Location = new System.Drawing.Point(0, 0);
            this.krypTitle.Margin = new System.Windows.Forms.Padding(0);
            this.krypTitle.Name = StringTable.Kq();
            this.krypTitle.Size = new System.Drawing.Size(620, 31);
            this.krypTitle.TabIndex = 3;
            this.krypTitle.Values.Description = StringTable.GetString16();
            this.krypTitle.Values.Heading = StringTable.KR();
            this.krypTitle.Values.Image = null;

            // 
            // dataDetails
            // 
            this.dataDetails.AllowUserToAddRows = false;
            this.dataDetails.AllowUserToDeleteRows = false;
            this.dataDetails.AllowUserToResizeRows = false;
            this.dataDetails.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.detailsIconColumn,
            this.detailsNameColumn,
            this.detailsValueColumn});
            this.dataDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataDetails.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataDetails.SetParentItem(null);
            this.dataDetails.Location = new System.Drawing.Point(10, 54);
            this.dataDetails.Margin = new System.Windows.Forms.Padding(10, 23, 10, 15);
            this.dataDetails.Name = StringTable.Kr();
            this.dataDetails.RowHeadersVisible = false;
            this.dataDetails.SetEditable(false);
            this.dataDetails.SetContextMenuBuilder(null);
            this.dataDetails.SetContextMenu(null);
            this.dataDetails.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataDetails.Size = new System.Drawing.Size(600, 94);
            this.dataDetails.TabIndex = 1;
            this.dataDetails.VirtualMode = true;

            // 
            // detailsIconColumn
            // 
            this.detailsIconColumn.DataPropertyName = StringTable.GetString18();
            this.detailsIconColumn.HeaderText = StringTable.GetString16();
            this.detailsIconColumn.MinimumWidth = 20;
            this.detailsIconColumn.Name = StringTable.GetString56();
            this.detailsIconColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.detailsIconColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.detailsIconColumn.Width = 23;

            // 
            // detailsNameColumn
            // 
            this.detailsNameColumn.DataPropertyName = StringTable.GetString2();
            this.detailsNameColumn.HeaderText = StringTable.GetString194();
            this.detailsNameColumn.Name = StringTable.KS();
            this.detailsNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.detailsNameColumn.Width = 80;

            // 
            // detailsValueColumn
            // 
            this.detailsValueColumn.DataPropertyName = StringTable.ig();
            this.detailsValueColumn.HeaderText = StringTable.Ks();
            this.detailsValueColumn.Name = StringTable.KT();
            this.detailsValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.detailsValueColumn.Width = 108;

            // 
            // tableLayoutInfo
            // 
            this.tableLayoutInfo.ColumnCount = 4;
            this.tableLayoutInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tableLayoutInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 214F));
            this.tableLayoutInfo.Controls.Add(this.txtDetailScans, 3, 0);
            this.tableLayoutInfo.Controls.Add(this.kptLabel1, 0, 0);
            this.tableLayoutInfo.Controls.Add(this.txtDetailTotalHosts, 1, 0);
            this.tableLayoutInfo.Controls.Add(this.kptLabel2, 0, 1);
            this.tableLayoutInfo.Controls.Add(this.txtDetailTotalHostsScanned, 1, 1);
            this.tableLayoutInfo.Controls.Add(this.kptLabel3, 0, 2);
            this.tableLayoutInfo.Controls.Add(this.txtDetailTotalConnectionFailed, 1, 2);
            this.tableLayoutInfo.Controls.Add(this.kptLabel5, 2, 0);
            this.tableLayoutInfo.Controls.Add(this.txtDetailUpdated, 2, 1);
            this.tableLayoutInfo.Controls.Add(this.txtDetailScansPlaned, 3, 1);
            this.tableLayoutInfo.Controls.Add(this.lblOpenLicense, 2, 2);
            this.tableLayoutInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutInfo.Location = new System.Drawing.Point(10, 163);
            this.tableLayoutInfo.Margin = new System.Windows.Forms.Padding(10, 0, 10, 10);
            this.tableLayoutInfo.Name = StringTable.GetString49();
            this.tableLayoutInfo.RowCount = 3;
            this.tableLayoutInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInfo.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutInfo.Size = new System.Drawing.Size(600, 78);
            this.tableLayoutInfo.TabIndex = 2;

            // 
            // txtDetailScans
            // 
            this.txtDetailScans.Location = new System.Drawing.Point(386, 3);
            this.txtDetailScans.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtDetailScans.Name = StringTable.Kt();
            this.txtDetailScans.Size = new System.Drawing.Size(15, 20);
            this.txtDetailScans.TabIndex = 1;
            this.txtDetailScans.Values.Text = StringTable.GetString280();

            // 
            // kptLabel1
            // 
            this.kptLabel1.Location = new System.Drawing.Point(0, 3);
            this.kptLabel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.kptLabel1.Name = StringTable.GetString163();
            this.kptLabel1.Size = new System.Drawing.Size(103, 20);
            this.kptLabel1.TabIndex = 1;
            this.kptLabel1.Values.Text = StringTable.KU();

            // 
            // txtDetailTotalHosts
            // 
            this.txtDetailTotalHosts.Location = new System.Drawing.Point(152, 3);
            this.txtDetailTotalHosts.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtDetailTotalHosts.Name = StringTable.Ku();
            this.txtDetailTotalHosts.Size = new System.Drawing.Size(15, 20);
            this.txtDetailTotalHosts.TabIndex = 1;
            this.txtDetailTotalHosts.Values.Text = StringTable.GetString280();

            // 
            // kptLabel2
            // 
            this.kptLabel2.Location = new System.Drawing.Point(0, 29);
            this.kptLabel2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.kptLabel2.Name = StringTable.GetString165();
            this.kptLabel2.Size = new System.Drawing.Size(104, 20);
            this.kptLabel2.TabIndex = 1;
            this.kptLabel2.Values.Text = StringTable.KV();

            // 
            // txtDetailTotalHostsScanned
            // 
            this.txtDetailTotalHostsScanned.Location = new System.Drawing.Point(152, 29);
            this.txtDetailTotalHostsScanned.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtDetailTotalHostsScanned.Name = StringTable.Kv();
            this.txtDetailTotalHostsScanned.Size = new System.Drawing.Size(15, 20);
            this.txtDetailTotalHostsScanned.TabIndex = 1;
            this.txtDetailTotalHostsScanned.Values.Text = StringTable.GetString280();

            // 
            // kptLabel3
            // 
            this.kptLabel3.Location = new System.Drawing.Point(0, 55);
            this.kptLabel3.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.kptLabel3.Name = StringTable.GetString114();
            this.kptLabel3.Size = new System.Drawing.Size(152, 20);
            this.kptLabel3.TabIndex = 1;
            this.kptLabel3.Values.Text = StringTable.KW();

            // 
            // txtDetailTotalConnectionFailed
            // 
            this.txtDetailTotalConnectionFailed.Location = new System.Drawing.Point(152, 55);
            this.txtDetailTotalConnectionFailed.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtDetailTotalConnectionFailed.Name = StringTable.Kw();
            this.txtDetailTotalConnectionFailed.Size = new System.Drawing.Size(15, 20);
            this.txtDetailTotalConnectionFailed.TabIndex = 1;
            this.txtDetailTotalConnectionFailed.Values.Text = StringTable.GetString280();

            // 
            // kptLabel5
            // 
            this.kptLabel5.Location = new System.Drawing.Point(266, 3);
            this.kptLabel5.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.kptLabel5.Name = StringTable.KX();
            this.kptLabel5.Size = new System.Drawing.Size(100, 20);
            this.kptLabel5.TabIndex = 1;
            this.kptLabel5.Values.Text = StringTable.Kx();

            // 
            // txtDetailUpdated
            // 
            this.txtDetailUpdated.Location = new System.Drawing.Point(266, 29);
            this.txtDetailUpdated.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtDetailUpdated.Name = StringTable.KY();
            this.txtDetailUpdated.Size = new System.Drawing.Size(120, 20);
            this.txtDetailUpdated.TabIndex = 1;
            this.txtDetailUpdated.Values.Text = StringTable.Ky();

            // 
            // txtDetailScansPlaned
            // 
            this.txtDetailScansPlaned.Location = new System.Drawing.Point(386, 29);
            this.txtDetailScansPlaned.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtDetailScansPlaned.Name = StringTable.KZ();
            this.txtDetailScansPlaned.Size = new System.Drawing.Size(15, 20);
            this.txtDetailScansPlaned.TabIndex = 10;
            this.txtDetailScansPlaned.Values.Text = StringTable.GetString280();

            // 
            // lblOpenLicense
            // 
            this.lblOpenLicense.AutoSize = true;
            this.tableLayoutInfo.SetColumnSpan(this.lblOpenLicense, 2);
            this.lblOpenLicense.Location = new System.Drawing.Point(269, 57);
            this.lblOpenLicense.Margin = new System.Windows.Forms.Padding(3, 5, 0, 3);
            this.lblOpenLicense.Name = StringTable.Kz();
            this.lblOpenLicense.Size = new System.Drawing.Size(109, 13);
            this.lblOpenLicense.TabIndex = 11;
            this.lblOpenLicense.TabStop = true;
            this.lblOpenLicense.Text = StringTable.kA();
            this.lblOpenLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnOpenLicenseClicked);

            // 
            // dataGeneral
            // 
            this.dataGeneral.AllowUserToAddRows = false;
            this.dataGeneral.AllowUserToDeleteRows = false;
            this.dataGeneral.AllowUserToResizeRows = false;
            this.dataGeneral.AutoGenerateColumns = false;
            this.dataGeneral.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.imageColumn,
            this.targetNameColumn,
            this.errorLinkColumn,
            this.linkColumn,
            this.fillColumn});
            this.dataGeneral.DataSource = this.scansBinding;
            this.dataGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGeneral.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGeneral.Location = new System.Drawing.Point(0, 0);
            this.dataGeneral.Margin = new System.Windows.Forms.Padding(0);
            this.dataGeneral.Name = StringTable.ka();
            this.dataGeneral.RowHeadersVisible = false;
            this.dataGeneral.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGeneral.Size = new System.Drawing.Size(620, 206);
            this.dataGeneral.TabIndex = 0;
            this.dataGeneral.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGeneralCellContentClick);
            this.dataGeneral.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGeneralCellDoubleClick);
            this.dataGeneral.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnGeneralCellFormatting);
            this.dataGeneral.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnGeneralCellPainting);
            this.dataGeneral.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnGeneralColumnHeaderMouseClick);
            this.dataGeneral.SelectionChanged += new System.EventHandler(this.OnGeneralSelectionChanged);
            this.dataGeneral.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnGeneralMouseDown);

            // 
            // imageColumn
            // 
            this.imageColumn.DataPropertyName = StringTable.GetString190();
            this.imageColumn.HeaderText = StringTable.GetString16();
            this.imageColumn.MinimumWidth = 20;
            this.imageColumn.Name = StringTable.kB();
            this.imageColumn.ReadOnly = true;
            this.imageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.imageColumn.Width = 23;

            // 
            // targetNameColumn
            // 
            this.targetNameColumn.DataPropertyName = StringTable.GetString193();
            this.targetNameColumn.HeaderText = StringTable.GetString194();
            this.targetNameColumn.Name = StringTable.kb();
            this.targetNameColumn.ReadOnly = true;
            this.targetNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.targetNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.targetNameColumn.Width = 100;

            // 
            // errorLinkColumn
            // 
            this.errorLinkColumn.DataPropertyName = StringTable.Km();
            this.errorLinkColumn.HeaderText = StringTable.kC();
            this.errorLinkColumn.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.errorLinkColumn.Name = StringTable.kc();
            this.errorLinkColumn.ReadOnly = true;
            this.errorLinkColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.errorLinkColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.errorLinkColumn.TrackVisitedState = false;
            this.errorLinkColumn.Width = 250;

            // 
            // linkColumn
            // 
            this.linkColumn.DataPropertyName = StringTable.kD();
            this.linkColumn.HeaderText = StringTable.kd();
            this.linkColumn.Name = StringTable.kE();
            this.linkColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.linkColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;

            // 
            // fillColumn
            // 
            this.fillColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.fillColumn.HeaderText = StringTable.GetString16();
            this.fillColumn.Name = StringTable.GetString61();
            this.fillColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.fillColumn.Width = 146;

            // 
            // scansBinding
            // 
            this.scansBinding.DataSource = typeof(global::Reporting.ScanResultItem);

            // 
            // ScanGroupsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitMain);
            this.Name = StringTable.ke();
            this.Size = new System.Drawing.Size(790, 462);
            ((System.ComponentModel.ISupportInitialize)this.splitMain.Panel1).EndInit();
            this.splitMain.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitMain.Panel2).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.splitMain).EndInit();
            this.splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitLower.Panel1).EndInit();
            this.splitLower.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitLower.Panel2).EndInit();
            this.splitLower.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitLower).EndInit();
            this.splitLower.ResumeLayout(false);
            this.tableLayoutDetails.ResumeLayout(false);
            this.tableLayoutDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataDetails).EndInit();
            this.tableLayoutInfo.ResumeLayout(false);
            this.tableLayoutInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataGeneral).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.scansBinding).EndInit();
            this.ResumeLayout(false);
        }
    }
}
