/*
 * Builds a panel that shows summary values read from C: a formatted header with a 24x24 icon, an
 * expiry value, a count and a remaining count. It also fills two grids, each from the first child
 * of C whose type-like property matches a fixed string. LoadData fills the labels, then binds both
 * grids through A, then refreshes their columns. The first grid colours past dates red during cell
 * formatting, and ApplyLayout keeps the right split panel a fixed width.
 */
using App.Bootstrap;
using App.Filtering;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using A;
using b;
using ComponentFactory.Krypton.Toolkit;
using App.Storage.Xml;
using Renlaza.FXWF;
using Sql;
namespace App.Devices
{
	[RegisteredName("LicenseManagement.LMProduct")]
	public class LicenseProductPanel : DesignerFormBase
	{
		private IContainer components;
		private App.Filtering.BufferedTableLayoutPanel tableLayoutPanelMain;
		private KryptonHeader kryptonHeader;
		private KryptonGroup kryptonGroupLicenseKeys;
		private BoundEntryGrid licenseKeysDataGridView;
		private KryptonSplitContainer splitContainer;
		private KryptonLabel labelLicenseKeys;
		private KryptonLabel labelLicenseResources;
		private KryptonGroup kryptonGroupLicenseResources;
		private BoundEntryGrid licenseResourcesDataGridView;
		private DataGridViewImageColumn imageColumnLicenseKeys;
		private DataGridViewImageColumn imageColumnLicenseResources;
		private KryptonGroup kryptonGroupSummary;
		private TableLayoutPanel tableLayoutPanelSummary;
		private KryptonLabel labelExpires;
		private KryptonLabel labelExpiresValue;
		private KryptonLabel labelCount;
		private KryptonLabel labelCountValue;
		private KryptonLabel labelCountLeft;
		private KryptonLabel labelCountLeftValue;

		public LicenseProductPanel()
		{
			// Controls must exist before LocalizeComponent walks them, so initialisation comes
			// first.
			InitializeComponent();
			((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
		}
		public override void LoadData()
		{
			base.LoadData();
			kryptonHeader.Text = AppBootstrap.FormatText(StringTable.GetString476(), new object[] { C.GetValue(StringTable.GetString477()) });
			string qgInvObjectTypeImageName = TemplateProcessor.GetIconName(C);
			kryptonHeader.Values.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(qgInvObjectTypeImageName).ToBitmap2(24, 24);
			labelExpiresValue.Text = Convert.ToString(C.GetValue(StringTable.GetString478()));
			labelCountValue.Text = Convert.ToString(C.GetValue(StringTable.GetString307()));
			// The remaining count is converted to an integer so its sign can choose the colour: -3
			// shows red, while 0 or 5 shows green.
			int num = Convert.ToInt32(C.GetValue(StringTable.GetString479()));
			labelCountLeftValue.Text = Convert.ToString(num);
			labelCountLeftValue.StateNormal.ShortText.Color1 = ((num < 0) ? System.Drawing.Color.Red : System.Drawing.Color.Green);
			// Only the first matching child is used; any later matches are ignored.
			INode licenseKeysItem = C.FindAll(null, new Predicate<INode>[]
			{
				delegate(INode i)
				{
					return (string)i.GetValue(StringTable.GetString220()) == StringTable.GetString503();
				}
			})[0];
			A(licenseKeysDataGridView, licenseKeysItem);
			INode licenseResourcesItem = C.FindAll(null, new Predicate<INode>[]
			{
				delegate(INode i)
				{
					return (string)i.GetValue(StringTable.GetString220()) == StringTable.GetString504();
				}
			})[0];
			A(licenseResourcesDataGridView, licenseResourcesItem);
			// Runs after both grids are bound, so the column update sees both sources.
			UpdateGridColumns();
		}
		public override void ApplyLayout()
		{
			base.ApplyLayout();
			ArrangeSplitContainer(splitContainer);
			// Keeps the right panel 200 pixels wide whatever the panel width; a width under 200
			// puts the splitter at the left edge.
			splitContainer.SplitterDistance = Math.Max(0, splitContainer.Width - 200);
		}
		/// <summary>
		/// Colours a date cell red when its date is before today: yesterday turns red, today keeps
		/// the default colour. A null value is left unstyled.
		/// </summary>
		private void licenseKeysDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			DataGridViewColumn dataGridViewColumn = licenseKeysDataGridView.Columns[e.ColumnIndex];
			// A RowIndex of -1 is the header row, and indexes past the item count have no node to
			// read, so both are skipped. Only columns whose property name matches the glob pattern
			// are read as dates.
			if (e.RowIndex >= 0 && e.RowIndex < licenseKeysDataGridView.GetItems().Count && Helpers.MatchGlobPattern(dataGridViewColumn.DataPropertyName, StringTable.GetString310()))
			{
				INode item = licenseKeysDataGridView.GetItems()[e.RowIndex];
				DateTime? dateTime = (DateTime?)item.GetValue(dataGridViewColumn.DataPropertyName);
				if (dateTime.HasValue && dateTime < DateTime.Today)
				{
					e.CellStyle.ForeColor = System.Drawing.Color.Red;
				}
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Layout stays suspended while every control is configured and is resumed at the end. The
		/// CellFormatting handler is attached only to the license keys grid.
		/// </summary>
		private void InitializeComponent()
		{
			tableLayoutPanelMain = new App.Filtering.BufferedTableLayoutPanel();
			kryptonGroupSummary = new KryptonGroup();
			tableLayoutPanelSummary = new TableLayoutPanel();
			labelExpires = new KryptonLabel();
			labelExpiresValue = new KryptonLabel();
			labelCount = new KryptonLabel();
			labelCountValue = new KryptonLabel();
			labelCountLeft = new KryptonLabel();
			labelCountLeftValue = new KryptonLabel();
			kryptonHeader = new KryptonHeader();
			labelLicenseKeys = new KryptonLabel();
			kryptonGroupLicenseKeys = new KryptonGroup();
			licenseKeysDataGridView = new BoundEntryGrid();
			imageColumnLicenseKeys = new DataGridViewImageColumn();
			labelLicenseResources = new KryptonLabel();
			kryptonGroupLicenseResources = new KryptonGroup();
			licenseResourcesDataGridView = new BoundEntryGrid();
			imageColumnLicenseResources = new DataGridViewImageColumn();
			splitContainer = new KryptonSplitContainer();
			tableLayoutPanelMain.SuspendLayout();
			((ISupportInitialize)kryptonGroupSummary).BeginInit();
			((ISupportInitialize)kryptonGroupSummary.Panel).BeginInit();
			kryptonGroupSummary.Panel.SuspendLayout();
			kryptonGroupSummary.SuspendLayout();
			tableLayoutPanelSummary.SuspendLayout();
			((ISupportInitialize)kryptonGroupLicenseKeys).BeginInit();
			((ISupportInitialize)kryptonGroupLicenseKeys.Panel).BeginInit();
			kryptonGroupLicenseKeys.Panel.SuspendLayout();
			kryptonGroupLicenseKeys.SuspendLayout();
			((ISupportInitialize)licenseKeysDataGridView).BeginInit();
			((ISupportInitialize)kryptonGroupLicenseResources).BeginInit();
			((ISupportInitialize)kryptonGroupLicenseResources.Panel).BeginInit();
			kryptonGroupLicenseResources.Panel.SuspendLayout();
			kryptonGroupLicenseResources.SuspendLayout();
			((ISupportInitialize)licenseResourcesDataGridView).BeginInit();
			((ISupportInitialize)splitContainer).BeginInit();
			((ISupportInitialize)splitContainer.Panel1).BeginInit();
			splitContainer.Panel1.SuspendLayout();
			((ISupportInitialize)splitContainer.Panel2).BeginInit();
			splitContainer.SuspendLayout();
			SuspendLayout();
			tableLayoutPanelMain.AutoSize = true;
			tableLayoutPanelMain.BackColor = SystemColors.Window;
			tableLayoutPanelMain.ColumnCount = 3;
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
			tableLayoutPanelMain.Controls.Add(kryptonGroupSummary, 1, 1);
			tableLayoutPanelMain.Controls.Add(kryptonHeader, 0, 0);
			tableLayoutPanelMain.Controls.Add(labelLicenseKeys, 1, 2);
			tableLayoutPanelMain.Controls.Add(kryptonGroupLicenseKeys, 1, 3);
			tableLayoutPanelMain.Controls.Add(labelLicenseResources, 1, 5);
			tableLayoutPanelMain.Controls.Add(kryptonGroupLicenseResources, 1, 6);
			tableLayoutPanelMain.Dock = DockStyle.Fill;
			tableLayoutPanelMain.Location = new Point(0, 0);
			tableLayoutPanelMain.Name = StringTable.GetString49();
			tableLayoutPanelMain.RowCount = 8;
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 66.66666f));
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			tableLayoutPanelMain.Size = new Size(472, 582);
			tableLayoutPanelMain.TabIndex = 3;
			kryptonGroupSummary.AutoSize = true;
			kryptonGroupSummary.Dock = DockStyle.Fill;
			kryptonGroupSummary.GroupBorderStyle = (PaletteBorderStyle)34;
			kryptonGroupSummary.Location = new Point(10, 37);
			kryptonGroupSummary.Margin = new Padding(0, 6, 0, 0);
			kryptonGroupSummary.Name = StringTable.GetString188();
			kryptonGroupSummary.Panel.Controls.Add(tableLayoutPanelSummary);
			kryptonGroupSummary.Size = new Size(452, 30);
			kryptonGroupSummary.TabIndex = 37;
			tableLayoutPanelSummary.AutoSize = true;
			tableLayoutPanelSummary.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelSummary.ColumnCount = 8;
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12f));
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12f));
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSummary.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSummary.Controls.Add(labelExpires, 0, 0);
			tableLayoutPanelSummary.Controls.Add(labelExpiresValue, 1, 0);
			tableLayoutPanelSummary.Controls.Add(labelCount, 3, 0);
			tableLayoutPanelSummary.Controls.Add(labelCountValue, 4, 0);
			tableLayoutPanelSummary.Controls.Add(labelCountLeft, 6, 0);
			tableLayoutPanelSummary.Controls.Add(labelCountLeftValue, 7, 0);
			tableLayoutPanelSummary.Dock = DockStyle.Fill;
			tableLayoutPanelSummary.Location = new Point(0, 0);
			tableLayoutPanelSummary.Margin = new Padding(0);
			tableLayoutPanelSummary.Name = StringTable.GetString480();
			tableLayoutPanelSummary.RowCount = 1;
			tableLayoutPanelSummary.RowStyles.Add(new RowStyle());
			tableLayoutPanelSummary.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
			tableLayoutPanelSummary.Size = new Size(450, 28);
			tableLayoutPanelSummary.TabIndex = 37;
			labelExpires.Anchor = AnchorStyles.Left;
			labelExpires.Location = new Point(0, 6);
			labelExpires.Margin = new Padding(0, 6, 0, 6);
			labelExpires.Name = StringTable.GetString481();
			labelExpires.Size = new Size(103, 16);
			labelExpires.StateCommon.ShortText.Font = new Font(StringTable.GetString482(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelExpires.TabIndex = 0;
			labelExpires.Values.Text = StringTable.GetString483();
			labelExpiresValue.Anchor = AnchorStyles.Left;
			labelExpiresValue.Location = new Point(106, 6);
			labelExpiresValue.Margin = new Padding(3, 6, 3, 6);
			labelExpiresValue.Name = StringTable.GetString484();
			labelExpiresValue.Size = new Size(17, 16);
			labelExpiresValue.StateCommon.ShortText.Font = new Font(StringTable.GetString482(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelExpiresValue.TabIndex = 3;
			labelExpiresValue.Values.Text = StringTable.GetString25();
			labelCount.Anchor = AnchorStyles.Left;
			labelCount.Location = new Point(138, 6);
			labelCount.Margin = new Padding(0, 6, 0, 6);
			labelCount.Name = StringTable.GetString485();
			labelCount.Size = new Size(104, 16);
			labelCount.StateCommon.ShortText.Font = new Font(StringTable.GetString482(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelCount.TabIndex = 2;
			labelCount.Values.Text = StringTable.GetString486();
			labelCountValue.Anchor = AnchorStyles.Left;
			labelCountValue.Location = new Point(245, 6);
			labelCountValue.Margin = new Padding(3, 6, 3, 6);
			labelCountValue.Name = StringTable.GetString487();
			labelCountValue.Size = new Size(17, 16);
			labelCountValue.StateCommon.ShortText.Font = new Font(StringTable.GetString482(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelCountValue.TabIndex = 5;
			labelCountValue.Values.Text = StringTable.GetString25();
			labelCountLeft.Anchor = AnchorStyles.Left;
			labelCountLeft.Location = new Point(277, 6);
			labelCountLeft.Margin = new Padding(0, 6, 0, 6);
			labelCountLeft.Name = StringTable.GetString488();
			labelCountLeft.Size = new Size(58, 16);
			labelCountLeft.StateCommon.ShortText.Font = new Font(StringTable.GetString482(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelCountLeft.TabIndex = 1;
			labelCountLeft.Values.Text = StringTable.GetString489();
			labelCountLeftValue.Anchor = AnchorStyles.Left;
			labelCountLeftValue.Location = new Point(338, 6);
			labelCountLeftValue.Margin = new Padding(3, 6, 3, 6);
			labelCountLeftValue.Name = StringTable.GetString490();
			labelCountLeftValue.Size = new Size(17, 16);
			labelCountLeftValue.StateCommon.ShortText.Font = new Font(StringTable.GetString482(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelCountLeftValue.TabIndex = 4;
			labelCountLeftValue.Values.Text = StringTable.GetString25();
			tableLayoutPanelMain.SetColumnSpan(kryptonHeader, 3);
			kryptonHeader.Dock = DockStyle.Fill;
			kryptonHeader.Location = new Point(0, 0);
			kryptonHeader.Margin = new Padding(0);
			kryptonHeader.Name = StringTable.GetString491();
			kryptonHeader.Size = new Size(472, 31);
			kryptonHeader.TabIndex = 32;
			kryptonHeader.Values.Description = StringTable.GetString16();
			kryptonHeader.Values.Heading = StringTable.GetString492();
			kryptonHeader.Values.Image = null;
			labelLicenseKeys.Location = new Point(10, 70);
			labelLicenseKeys.Margin = new Padding(0, 3, 0, 3);
			labelLicenseKeys.Name = StringTable.GetString493();
			labelLicenseKeys.Size = new Size(99, 20);
			labelLicenseKeys.TabIndex = 33;
			labelLicenseKeys.Values.Text = StringTable.GetString494();
			kryptonGroupLicenseKeys.Dock = DockStyle.Fill;
			kryptonGroupLicenseKeys.GroupBorderStyle = (PaletteBorderStyle)34;
			kryptonGroupLicenseKeys.Location = new Point(10, 93);
			kryptonGroupLicenseKeys.Margin = new Padding(0);
			kryptonGroupLicenseKeys.Name = StringTable.GetString54();
			kryptonGroupLicenseKeys.Panel.Controls.Add(licenseKeysDataGridView);
			kryptonGroupLicenseKeys.Size = new Size(452, 280);
			kryptonGroupLicenseKeys.TabIndex = 2;
			licenseKeysDataGridView.AllowUserToAddRows = false;
			licenseKeysDataGridView.AllowUserToDeleteRows = false;
			licenseKeysDataGridView.AllowUserToResizeRows = false;
			licenseKeysDataGridView.Columns.AddRange(new DataGridViewColumn[] { imageColumnLicenseKeys });
			licenseKeysDataGridView.Dock = DockStyle.Fill;
			licenseKeysDataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
			licenseKeysDataGridView.HideOuterBorders = true;
			licenseKeysDataGridView.SetParentItem(null);
			licenseKeysDataGridView.Location = new Point(0, 0);
			licenseKeysDataGridView.Margin = new Padding(6, 23, 6, 15);
			licenseKeysDataGridView.Name = StringTable.GetString495();
			licenseKeysDataGridView.RowHeadersVisible = false;
			licenseKeysDataGridView.SetEditable(false);
			licenseKeysDataGridView.SetContextMenuBuilder(null);
			licenseKeysDataGridView.SetContextMenu(null);
			licenseKeysDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			licenseKeysDataGridView.Size = new Size(450, 278);
			licenseKeysDataGridView.TabIndex = 2;
			licenseKeysDataGridView.VirtualMode = true;
			licenseKeysDataGridView.CellFormatting += licenseKeysDataGridView_CellFormatting;
			imageColumnLicenseKeys.DataPropertyName = StringTable.GetString18();
			imageColumnLicenseKeys.HeaderText = StringTable.GetString16();
			imageColumnLicenseKeys.MinimumWidth = 20;
			imageColumnLicenseKeys.Name = StringTable.GetString56();
			imageColumnLicenseKeys.Resizable = DataGridViewTriState.False;
			imageColumnLicenseKeys.SortMode = DataGridViewColumnSortMode.Automatic;
			imageColumnLicenseKeys.Width = 23;
			labelLicenseResources.Location = new Point(10, 399);
			labelLicenseResources.Margin = new Padding(0, 6, 0, 3);
			labelLicenseResources.Name = StringTable.GetString496();
			labelLicenseResources.Size = new Size(106, 20);
			labelLicenseResources.TabIndex = 34;
			labelLicenseResources.Values.Text = StringTable.GetString497();
			kryptonGroupLicenseResources.Dock = DockStyle.Fill;
			kryptonGroupLicenseResources.GroupBorderStyle = (PaletteBorderStyle)34;
			kryptonGroupLicenseResources.Location = new Point(10, 422);
			kryptonGroupLicenseResources.Margin = new Padding(0);
			kryptonGroupLicenseResources.Name = StringTable.GetString498();
			kryptonGroupLicenseResources.Panel.Controls.Add(licenseResourcesDataGridView);
			kryptonGroupLicenseResources.Size = new Size(452, 140);
			kryptonGroupLicenseResources.TabIndex = 35;
			licenseResourcesDataGridView.AllowUserToAddRows = false;
			licenseResourcesDataGridView.AllowUserToDeleteRows = false;
			licenseResourcesDataGridView.AllowUserToResizeRows = false;
			licenseResourcesDataGridView.Columns.AddRange(new DataGridViewColumn[] { imageColumnLicenseResources });
			licenseResourcesDataGridView.Dock = DockStyle.Fill;
			licenseResourcesDataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
			licenseResourcesDataGridView.HideOuterBorders = true;
			licenseResourcesDataGridView.SetParentItem(null);
			licenseResourcesDataGridView.Location = new Point(0, 0);
			licenseResourcesDataGridView.Margin = new Padding(6, 23, 6, 15);
			licenseResourcesDataGridView.Name = StringTable.GetString499();
			licenseResourcesDataGridView.RowHeadersVisible = false;
			licenseResourcesDataGridView.SetEditable(false);
			licenseResourcesDataGridView.SetContextMenuBuilder(null);
			licenseResourcesDataGridView.SetContextMenu(null);
			licenseResourcesDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			licenseResourcesDataGridView.Size = new Size(450, 138);
			licenseResourcesDataGridView.TabIndex = 2;
			licenseResourcesDataGridView.VirtualMode = true;
			imageColumnLicenseResources.DataPropertyName = StringTable.GetString18();
			imageColumnLicenseResources.HeaderText = StringTable.GetString16();
			imageColumnLicenseResources.MinimumWidth = 20;
			imageColumnLicenseResources.Name = StringTable.GetString500();
			imageColumnLicenseResources.Resizable = DataGridViewTriState.False;
			imageColumnLicenseResources.SortMode = DataGridViewColumnSortMode.Automatic;
			imageColumnLicenseResources.Width = 23;
			splitContainer.Cursor = Cursors.Default;
			splitContainer.Dock = DockStyle.Fill;
			splitContainer.Location = new Point(0, 0);
			splitContainer.Name = StringTable.GetString501();
			splitContainer.Panel1.Controls.Add(tableLayoutPanelMain);
			splitContainer.Panel2.PanelBackStyle = (PaletteBackStyle)22;
			splitContainer.SeparatorStyle = SeparatorStyle.HighProfile;
			splitContainer.Size = new Size(716, 582);
			splitContainer.SplitterDistance = 472;
			splitContainer.TabIndex = 3;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(splitContainer);
			Name = StringTable.GetString502();
			Size = new Size(716, 582);
			tableLayoutPanelMain.ResumeLayout(false);
			tableLayoutPanelMain.PerformLayout();
			((ISupportInitialize)kryptonGroupSummary.Panel).EndInit();
			kryptonGroupSummary.Panel.ResumeLayout(false);
			kryptonGroupSummary.Panel.PerformLayout();
			((ISupportInitialize)kryptonGroupSummary).EndInit();
			kryptonGroupSummary.ResumeLayout(false);
			tableLayoutPanelSummary.ResumeLayout(false);
			tableLayoutPanelSummary.PerformLayout();
			((ISupportInitialize)kryptonGroupLicenseKeys.Panel).EndInit();
			kryptonGroupLicenseKeys.Panel.ResumeLayout(false);
			((ISupportInitialize)kryptonGroupLicenseKeys).EndInit();
			kryptonGroupLicenseKeys.ResumeLayout(false);
			((ISupportInitialize)licenseKeysDataGridView).EndInit();
			((ISupportInitialize)kryptonGroupLicenseResources.Panel).EndInit();
			kryptonGroupLicenseResources.Panel.ResumeLayout(false);
			((ISupportInitialize)kryptonGroupLicenseResources).EndInit();
			kryptonGroupLicenseResources.ResumeLayout(false);
			((ISupportInitialize)licenseResourcesDataGridView).EndInit();
			((ISupportInitialize)splitContainer.Panel1).EndInit();
			splitContainer.Panel1.ResumeLayout(false);
			splitContainer.Panel1.PerformLayout();
			((ISupportInitialize)splitContainer.Panel2).EndInit();
			((ISupportInitialize)splitContainer).EndInit();
			splitContainer.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
