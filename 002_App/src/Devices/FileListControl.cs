/*
 * Shows the Document records stored under one Guid in a virtual-mode grid, and lets the user add
 * files (dialog or drag-drop), add links, save a document's bytes to disk, and remove selected
 * rows. SetStoreId has to be called before the control loads, because OnLoad filters the
 * repository by that Guid and binds it to the grid through a BindingSource. Every add or remove
 * goes through that BindingSource and is then written at once with SourceData.SaveChanges. The
 * icon and name cells are computed on demand from SourceData by row index, and the current
 * selection decides which buttons and menu items are enabled.
 */
using System.Windows.Forms;
using System.Drawing;
using ComponentFactory.Krypton.Toolkit;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using App.Bootstrap;
using App.Filtering;
using App.Import;
using b;
using App.Storage.Xml;
using System;
using Sql;

namespace App.Devices
{
    public class FileListControl : UserControl
    {
        /// <summary>
        /// Repository that backs the grid; it stays null until OnLoad runs outside the designer.
        /// </summary>
        private DocumentRepository SourceData;
        /// <summary>
        /// Set by SetStoreId; it is both the filter for LoadWhere and the owner given to each new
        /// Document, so it must be set before the control loads.
        /// </summary>
        private Guid Guid;
        private BindingSource BindingSource;
        private System.ComponentModel.IContainer components;
        private KryptonDataGridView dgvAttachments;
        private BufferedTableLayoutPanel tblCotnainer;
        private DoubleBufferedFlowPanel FrameCotnainer;
        private KryptonButton btnRemove;
        private KryptonButton btnAdd;
        private KryptonButton btnView;
        private OpenFileDialog OpenDialog;
        private KryptonButton btnAdd2;
        private DataGridViewLinkColumn dgcViewAttachment;
        private SaveFileDialog SaveDialog;
        private DataGridViewImageColumn dgcIcon;
        private DataGridViewLinkColumn dgcFileName;
        private DataGridViewLinkColumn dgcFileSize;
        private DataGridViewLinkColumn dgcLink;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem viewAttachmentToolStripMenuItem;
        private ToolStripMenuItem removeAttachmentToolStripMenuItem;
        private KryptonGroup kryptonGroup1;

        public FileListControl()
        {
            InitializeComponent();
            // Only the designer-defined columns appear, rather than one column per Document
            // property.
            dgvAttachments.AutoGenerateColumns = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Site is null when no designer hosts the control, so data loads at runtime but never
            // in the designer.
            if (Site == null || !Site.DesignMode)
            {
                using (new WaitCursorScope())
                {
                    SourceData = new DocumentRepository(AppBootstrap.CurrentSession());
                    SourceData.LoadWhere(StringTable.GetString247(), Guid, isDocfilter);
                    BindingSource = new BindingSource();
                    BindingSource.DataSource = SourceData;
                    dgvAttachments.DataSource = BindingSource;
                    // Runs the selection handler once so the buttons match the initial selection.
                    dgvAttachments_SelectionChanged(dgvAttachments, EventArgs.Empty);
                }
            }
        }

        public void SetStoreId(Guid value)
        {
            Guid = value;
        }

        private void dgvAttachments_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Virtual mode may ask for cells outside the data, so the row index is checked against
            // SourceData before indexing.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && e.RowIndex < SourceData.Count)
            {
                Document AttachmentItem = SourceData[e.RowIndex];
                DataGridViewColumn Column = dgvAttachments.Columns[e.ColumnIndex];

                if (Helpers.MatchGlobPattern(Column.DataPropertyName, StringTable.GetString190()))
                {
                    try
                    {
                        // Links use one fixed image key and files use their extension; the image
                        // is scaled to 16x16, and any failure leaves the cell empty because the
                        // exception is swallowed.
                        e.Value = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(AttachmentItem.IsLink ? StringTable.GetString248() : AttachmentItem.Extension).ToBitmap2(16, 16);
                    }
                    catch
                    {
                    }
                }
                else if (Helpers.MatchGlobPattern(Column.DataPropertyName, StringTable.GetString249()))
                {
                    // For example, Name "report" and Extension ".pdf" display as "report.pdf".
                    e.Value = AttachmentItem.Name + AttachmentItem.Extension;
                }
            }
        }

        private void dgvAttachments_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, and they are shown as a copy.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void dgvAttachments_DragDrop(object sender, DragEventArgs e)
        {
            // Each path is added and saved on its own, so dropping three files calls SaveChanges
            // three times.
            string[] Files = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string AttachmenFile in Files)
            {
                AddAttachment(AttachmenFile, false);
            }
        }

        private void dgvAttachments_SelectionChanged(object sender, EventArgs e)
        {
            // Viewing needs exactly one selected row that is not a link, while removing allows any
            // number above zero; the && short-circuit keeps SelectedRows[0] from being read when
            // nothing is selected.
            btnView.Enabled = (dgvAttachments.SelectedRows.Count == 1) && !((Document)dgvAttachments.SelectedRows[0].DataBoundItem).IsLink;
            btnRemove.Enabled = (dgvAttachments.SelectedRows.Count > 0);
            viewAttachmentToolStripMenuItem.Enabled = btnView.Enabled;
            removeAttachmentToolStripMenuItem.Enabled = btnRemove.Enabled;
        }

        private void dgvAttachments_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < SourceData.Count)
            {
                // Index 0 (the icon column) is skipped, and only a click in the name column opens
                // the document.
                if (e.ColumnIndex > 0 && Helpers.MatchGlobPattern(dgvAttachments.Columns[e.ColumnIndex].DataPropertyName, StringTable.GetString249()))
                {
                    Document AttachmentItem = SourceData[e.RowIndex];
                    AttachmentItem.Open();
                }
            }
        }

        private void dgvAttachments_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < SourceData.Count)
            {
                if (e.Button == MouseButtons.Right)
                {
                    // A right-click selects only the clicked row, so the context menu acts on that
                    // row.
                    dgvAttachments.ClearSelection();
                    dgvAttachments[e.ColumnIndex, e.RowIndex].OwningRow.Selected = true;
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (OpenDialog.ShowDialog(this)==DialogResult.OK)
            {
                AddAttachment(OpenDialog.FileName, false);
            }
        }

        private void btnAdd2_Click(object sender, EventArgs e)
        {
            DocumentsLinkDialog Data = new DocumentsLinkDialog();
            if (Data.ShowDialog(this) == DialogResult.OK)
            {
                AddAttachment(Data.SelectedPath, true);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            Remove();
        }

        private void dgvAttachments_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // The Delete key takes the same path as the Remove button, including the
                // confirmation.
                Remove();
            }
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            if (dgvAttachments.SelectedRows.Count > 0)
            {
                Document AttachmentItem = (Document)dgvAttachments.SelectedRows[0].DataBoundItem;

                using (new WaitCursorScope())
                {
                    // The bytes are loaded before the save dialog opens, because the write below
                    // needs Data.
                    AttachmentItem.LoadData(AppBootstrap.CurrentSession());
                }

                SaveDialog.FileName = AttachmentItem.Name + AttachmentItem.Extension;
                if (SaveDialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        using (Stream OutputStream = SaveDialog.OpenFile())
                        {
                            // The whole byte array is written.
                            OutputStream.Write(AttachmentItem.Data, 0, AttachmentItem.Data.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Write failures are shown to the user rather than thrown.
                        Singleton<ErrorReporter>.GetInstance().ShowError(ex, StringTable.GetString250());
                    }
                }
            }
        }

        private void viewAttachmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item reuses the button handler.
            btnView_Click(sender, e);
        }

        private void removeAttachmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btnRemove_Click(sender, e);
        }

        private static bool isDocfilter(string reportString)
        {
            // Returns true only for strings that do not match the pattern.
            return !Helpers.MatchGlobPattern(reportString, StringTable.GetString270());
        }

        private void AddAttachment(string name, bool isLink)
        {
            // The new document is tied to the current store Guid.
            Document AttachmentItem = Document.Create(name, isLink, Guid);
            BindingSource.Add(AttachmentItem);
            // The grid's cells are virtual, so the bindings are reset to make it show the new row.
            BindingSource.ResetBindings(false);
            // Persists the addition right away.
            SourceData.SaveChanges();
            GC.Collect();
        }

        /// <summary>
        /// Builds the layout and wires the grid events; the grid runs in virtual mode, so icon and
        /// name cells are filled by CellValueNeeded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dgvAttachments = new ComponentFactory.Krypton.Toolkit.KryptonDataGridView();
            this.dgcIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.dgcFileName = new System.Windows.Forms.DataGridViewLinkColumn();
            this.dgcLink = new System.Windows.Forms.DataGridViewLinkColumn();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewAttachmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeAttachmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tblCotnainer = new BufferedTableLayoutPanel();
            this.kryptonGroup1 = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
            this.FrameCotnainer = new DoubleBufferedFlowPanel();
            this.btnAdd2 = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnAdd = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnView = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnRemove = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.OpenDialog = new System.Windows.Forms.OpenFileDialog();
            this.SaveDialog = new System.Windows.Forms.SaveFileDialog();
            this.dgcViewAttachment = new System.Windows.Forms.DataGridViewLinkColumn();
            this.dgcFileSize = new System.Windows.Forms.DataGridViewLinkColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAttachments)).BeginInit();
            this.contextMenu.SuspendLayout();
            this.tblCotnainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonGroup1)).BeginInit();
            this.kryptonGroup1.Panel.SuspendLayout();
            this.kryptonGroup1.SuspendLayout();
            this.FrameCotnainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvAttachments
            // 
            this.dgvAttachments.AllowDrop = true;
            this.dgvAttachments.AllowUserToAddRows = false;
            this.dgvAttachments.AllowUserToDeleteRows = false;
            this.dgvAttachments.AllowUserToResizeColumns = false;
            this.dgvAttachments.AllowUserToResizeRows = false;
            this.dgvAttachments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgcIcon,
            this.dgcFileName,
            this.dgcLink});
            this.dgvAttachments.ContextMenuStrip = this.contextMenu;
            this.dgvAttachments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvAttachments.HideOuterBorders = true;
            this.dgvAttachments.Location = new System.Drawing.Point(0, 0);
            this.dgvAttachments.Name = StringTable.GetString252();
            this.dgvAttachments.RowHeadersVisible = false;
            this.dgvAttachments.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAttachments.Size = new System.Drawing.Size(486, 251);
            this.dgvAttachments.TabIndex = 2;
            this.dgvAttachments.VirtualMode = true;
            this.dgvAttachments.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAttachments_CellContentClick);
            this.dgvAttachments.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAttachments_CellMouseDown);
            this.dgvAttachments.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvAttachments_CellValueNeeded);
            this.dgvAttachments.SelectionChanged += new System.EventHandler(this.dgvAttachments_SelectionChanged);
            this.dgvAttachments.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgvAttachments_DragDrop);
            this.dgvAttachments.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgvAttachments_DragEnter);
            this.dgvAttachments.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvAttachments_KeyDown);
            // 
            // dgcIcon
            // 
            this.dgcIcon.DataPropertyName = StringTable.GetString190();
            this.dgcIcon.HeaderText = StringTable.GetString16();
            this.dgcIcon.Name = StringTable.GetString253();
            this.dgcIcon.ReadOnly = true;
            this.dgcIcon.Width = 23;
            // 
            // dgcFileName
            // 
            this.dgcFileName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.dgcFileName.DataPropertyName = StringTable.GetString249();
            this.dgcFileName.HeaderText = StringTable.GetString194();
            this.dgcFileName.MinimumWidth = 100;
            this.dgcFileName.Name = StringTable.GetString254();
            this.dgcFileName.ReadOnly = true;
            this.dgcFileName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgcFileName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dgcLink
            // 
            this.dgcLink.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgcLink.HeaderText = StringTable.GetString16();
            this.dgcLink.Name = StringTable.GetString255();
            this.dgcLink.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgcLink.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // contextMenu
            // 
            this.contextMenu.Font = new System.Drawing.Font(StringTable.GetString256(), 9F);
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewAttachmentToolStripMenuItem,
            this.removeAttachmentToolStripMenuItem});
            this.contextMenu.Name = StringTable.GetString257();
            this.contextMenu.Size = new System.Drawing.Size(153, 70);
            // 
            // viewAttachmentToolStripMenuItem
            // 
            this.viewAttachmentToolStripMenuItem.Name = StringTable.GetString258();
            this.viewAttachmentToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.viewAttachmentToolStripMenuItem.Text = StringTable.GetString250();
            this.viewAttachmentToolStripMenuItem.Click += new System.EventHandler(this.viewAttachmentToolStripMenuItem_Click);
            // 
            // removeAttachmentToolStripMenuItem
            // 
            this.removeAttachmentToolStripMenuItem.Name = StringTable.GetString259();
            this.removeAttachmentToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.removeAttachmentToolStripMenuItem.Text = StringTable.GetString260();
            this.removeAttachmentToolStripMenuItem.Click += new System.EventHandler(this.removeAttachmentToolStripMenuItem_Click);
            // 
            // tblCotnainer
            // 
            this.tblCotnainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblCotnainer.BackColor = System.Drawing.Color.Transparent;
            this.tblCotnainer.ColumnCount = 1;
            this.tblCotnainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblCotnainer.Controls.Add(this.kryptonGroup1, 0, 0);
            this.tblCotnainer.Controls.Add(this.FrameCotnainer, 0, 1);
            this.tblCotnainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblCotnainer.Location = new System.Drawing.Point(0, 0);
            this.tblCotnainer.Margin = new System.Windows.Forms.Padding(0);
            this.tblCotnainer.Name = StringTable.GetString182();
            this.tblCotnainer.Padding = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.tblCotnainer.RowCount = 3;
            this.tblCotnainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblCotnainer.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblCotnainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblCotnainer.Size = new System.Drawing.Size(504, 344);
            this.tblCotnainer.TabIndex = 6;
            // 
            // kryptonGroup1
            // 
            this.kryptonGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonGroup1.GroupBorderStyle = (ComponentFactory.Krypton.Toolkit.PaletteBorderStyle)34;
            this.kryptonGroup1.Location = new System.Drawing.Point(8, 8);
            this.kryptonGroup1.Name = StringTable.GetString188();
            // 
            // kryptonGroup1.Panel
            // 
            this.kryptonGroup1.Panel.Controls.Add(this.dgvAttachments);
            this.kryptonGroup1.Size = new System.Drawing.Size(488, 253);
            this.kryptonGroup1.TabIndex = 4;
            // 
            // FrameCotnainer
            // 
            this.FrameCotnainer.AutoSize = true;
            this.FrameCotnainer.Controls.Add(this.btnAdd2);
            this.FrameCotnainer.Controls.Add(this.btnAdd);
            this.FrameCotnainer.Controls.Add(this.btnView);
            this.FrameCotnainer.Controls.Add(this.btnRemove);
            this.FrameCotnainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.FrameCotnainer.Location = new System.Drawing.Point(8, 274);
            this.FrameCotnainer.Margin = new System.Windows.Forms.Padding(3, 10, 0, 15);
            this.FrameCotnainer.Name = StringTable.GetString62();
            this.FrameCotnainer.Size = new System.Drawing.Size(344, 30);
            this.FrameCotnainer.TabIndex = 3;
            this.FrameCotnainer.WrapContents = false;
            // 
            // btnAdd
            // 
            this.btnAdd.AutoSize = true;
            this.btnAdd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAdd.Location = new System.Drawing.Point(89, 3);
            this.btnAdd.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnAdd.Name = StringTable.GetString263();
            this.btnAdd.Size = new System.Drawing.Size(80, 24);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Values.Text = StringTable.GetString264();
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnAdd2
            // 
            this.btnAdd2.AutoSize = true;
            this.btnAdd2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAdd2.Location = new System.Drawing.Point(3, 3);
            this.btnAdd2.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnAdd2.Name = StringTable.GetString261();
            this.btnAdd2.Size = new System.Drawing.Size(80, 24);
            this.btnAdd2.TabIndex = 2;
            this.btnAdd2.Values.Text = StringTable.GetString262();
            this.btnAdd2.Click += new System.EventHandler(this.btnAdd2_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AutoSize = true;
            this.btnRemove.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnRemove.Location = new System.Drawing.Point(261, 3);
            this.btnRemove.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnRemove.Name = StringTable.GetString266();
            this.btnRemove.Size = new System.Drawing.Size(80, 24);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Values.Text = StringTable.GetString260();
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnView
            // 
            this.btnView.AutoSize = true;
            this.btnView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnView.Location = new System.Drawing.Point(175, 3);
            this.btnView.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnView.Name = StringTable.GetString265();
            this.btnView.Size = new System.Drawing.Size(80, 24);
            this.btnView.TabIndex = 1;
            this.btnView.Values.Text = StringTable.GetString250();
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // dgcViewAttachment
            // 
            this.dgcViewAttachment.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.dgcViewAttachment.DataPropertyName = StringTable.GetString193();
            this.dgcViewAttachment.HeaderText = StringTable.GetString194();
            this.dgcViewAttachment.MinimumWidth = 100;
            this.dgcViewAttachment.Name = StringTable.GetString267();
            this.dgcViewAttachment.ReadOnly = true;
            this.dgcViewAttachment.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgcViewAttachment.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dgcFileSize
            // 
            this.dgcFileSize.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgcFileSize.HeaderText = StringTable.GetString16();
            this.dgcFileSize.Name = StringTable.GetString268();
            this.dgcFileSize.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgcFileSize.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // FileListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tblCotnainer);
            this.Name = StringTable.GetString269();
            this.Size = new System.Drawing.Size(504, 344);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAttachments)).EndInit();
            this.contextMenu.ResumeLayout(false);
            this.tblCotnainer.ResumeLayout(false);
            this.tblCotnainer.PerformLayout();
            this.kryptonGroup1.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonGroup1)).EndInit();
            this.kryptonGroup1.ResumeLayout(false);
            this.FrameCotnainer.ResumeLayout(false);
            this.FrameCotnainer.PerformLayout();
            this.ResumeLayout(false);

        }

        private void Remove()
        {
            if (dgvAttachments.SelectedRows.Count > 0)
            {
                // The prompt includes the selected count and defaults to the second button, so
                // pressing Enter does not delete.
                if (MessageBox.Show(this, AppBootstrap.FormatText(StringTable.GetString251(), new object[] { dgvAttachments.SelectedRows.Count }), AppBootstrap.FormatText(StringTable.GetString200(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    using (new WaitCursorScope())
                    {
                        foreach (DataGridViewRow SelectedRow in dgvAttachments.SelectedRows)
                        {
                            Document  AttachmentItem = (Document)SelectedRow.DataBoundItem;
                            // Removing through the BindingSource also takes the item out of
                            // SourceData.
                            BindingSource.Remove(AttachmentItem);
                        }
                        // The removals are written to the database here.
                        SourceData.SaveChanges();
                    }     
                }
            }
        }

        /// <summary>
        /// Disposing the components container releases the context menu created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



    }
}
