/*
 * A modal form that edits one dated entry: a subject, an entry date, an optional due date and
 * notes. The caller sets these through the setters or the IDated properties and then shows the
 * form. On Load the stored values fill the controls. OK copies the controls back into the fields
 * and closes with DialogResult.OK, while Cancel closes and leaves the fields as they were. The
 * caller should read the values only after an OK result.
 */
using App.Catalog;
using App.DeviceTree;
using b;
using Sql;
using System;
using System.Windows.Forms;
using System.Data;
using Renlaza.FXWF;

namespace App.Devices
{
	[RegisteredName("JournalDialog")]
	public class JournalDialog : System.Windows.Forms.Form, IDated
	{
		#region Member Variables

		private ListGenRuleService deviceClassWriter;

		private System.ComponentModel.IContainer components;

		private App.Filtering.BufferedTableLayoutPanel topLayout;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel edit;
		private App.Filtering.BufferedTableLayoutPanel innerLayout;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel categoryLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel editInstructionLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel dateLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel lineSepPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel buttonSpecTableLayoutPanel;
		private App.Filtering.BufferedTableLayoutPanel buttonsLayout;
		private ComponentFactory.Krypton.Toolkit.KryptonButton okButton;
		private ComponentFactory.Krypton.Toolkit.KryptonButton cancelButton;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel notesLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel flagLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonTextBox notes;
		private ComponentFactory.Krypton.Toolkit.KryptonDateTimePicker flagDate;
		private ComponentFactory.Krypton.Toolkit.KryptonDateTimePicker dateEntered;
		private string subject;
		private System.DateTime entryDate;
		private System.DateTime? dueDate;
		private String entryNotes;
		#endregion Member Variables

		public JournalDialog()
		{
			InitializeComponent();

			((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);

			deviceClassWriter = new ListGenRuleService();
		}

		#region Properties

		public String GetSubject()
		{
			return subject;
		}

		public void SetSubject(string c)
		{
			subject = c;
		}

		public DateTime GetEntryDate()
		{
			return entryDate;
		}

		public void SetEntryDate(DateTime c)
		{
			entryDate = c;
		}

		public DateTime? GetDueDate()
		{
			return dueDate;
		}

		public void SetDueDate(DateTime? c)
		{
			dueDate = c;
		}

		public String GetNotes()
		{
			return entryNotes;
		}

		public void SetNotes(String c)
		{
			entryNotes = c;
		}

		/// <summary>
		/// These explicit IDated members forward to the Get/Set methods, so callers using either
		/// route read and write the same fields.
		/// </summary>
		string IDated.Title { get { return GetSubject(); } set { SetSubject(value); } }

		DateTime IDated.Created { get { return GetEntryDate(); } set { SetEntryDate(value); } }

		DateTime? IDated.Expires { get { return GetDueDate(); } set { SetDueDate(value); } }

		string IDated.Note { get { return GetNotes(); } set { SetNotes(value); } }

		#endregion Properties
		#region Eventing

		private void JournalDialog_Load(object c, EventArgs d)
		{
			// Only the date part is shown, so any time of day in the stored value is dropped from
			// the picker.
			dateEntered.Value = GetEntryDate().Date;

			if (GetDueDate().HasValue == true)
			{
				flagDate.Checked = true;
				flagDate.Value = GetDueDate().Value.Date;
			}
			else
			{
				// With no due date, the picker is preset to now plus one day and left unchecked,
				// so ticking its box starts from tomorrow.
				flagDate.Value = DateTime.Now.AddDays( 1.0 );
				flagDate.Checked = false;
			}

			notes.Text = GetNotes();

			categoryLabel.Text = GetSubject();

			notes.Select();
		}

		private void okButton_Click(object c, EventArgs d)
		{
			SetEntryDate(dateEntered.Value);

			// The picker's check box alone decides whether a due date exists: unchecked gives null
			// whatever date is displayed.
			if (flagDate.Checked == true)
			{
				SetDueDate(new DateTime?(flagDate.Value.Date));
			}
			else
			{
				SetDueDate(null);
			}

			SetNotes( notes.Text );

			// Setting DialogResult on a modally shown form closes it.
			DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object c, EventArgs d)
		{
			// Esc also reaches this handler, because the form's CancelButton is this button.
			DialogResult = DialogResult.Cancel;
		}

		#endregion Eventing

		protected override void Dispose(bool c)
		{
			if (c == true && components != null)
			{
				components.Dispose();
			}

			base.Dispose(c);
		}

		/// <summary>
		/// The outer layout stacks the edit area, a 2-pixel separator row and the button strip. The
		/// inner layout puts labels in column 0 and inputs in column 1, and the notes row takes the
		/// remaining height.
		/// </summary>
		private void InitializeComponent()
		{
			this.topLayout = new App.Filtering.BufferedTableLayoutPanel();
			this.edit = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.innerLayout = new App.Filtering.BufferedTableLayoutPanel();
			this.editInstructionLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.categoryLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.dateLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.dateEntered = new ComponentFactory.Krypton.Toolkit.KryptonDateTimePicker();
			this.flagLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.flagDate = new ComponentFactory.Krypton.Toolkit.KryptonDateTimePicker();
			this.notesLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.notes = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			this.lineSepPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.buttonSpecTableLayoutPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.buttonsLayout = new App.Filtering.BufferedTableLayoutPanel();
			this.okButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.cancelButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.topLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edit)).BeginInit();
			this.edit.SuspendLayout();
			this.innerLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lineSepPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonSpecTableLayoutPanel)).BeginInit();
			this.buttonSpecTableLayoutPanel.SuspendLayout();
			this.buttonsLayout.SuspendLayout();
			this.SuspendLayout();
			//
			// topLayout
			//
			this.topLayout.AutoSize = true;
			this.topLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.topLayout.BackColor = System.Drawing.Color.Transparent;
			this.topLayout.ColumnCount = 1;
			this.topLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.topLayout.Controls.Add(this.edit, 0, 0);
			this.topLayout.Controls.Add(this.lineSepPanel, 0, 1);
			this.topLayout.Controls.Add(this.buttonSpecTableLayoutPanel, 0, 2);
			this.topLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.topLayout.Location = new System.Drawing.Point(0, 0);
			this.topLayout.Name = "topLayout";
			this.topLayout.RowCount = 3;
			this.topLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.topLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
			this.topLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.topLayout.Size = new System.Drawing.Size(465, 352);
			this.topLayout.TabIndex = 5;
			//
			// edit
			//
			this.edit.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.edit.Controls.Add(this.innerLayout);
			this.edit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.edit.Location = new System.Drawing.Point(0, 0);
			this.edit.Margin = new System.Windows.Forms.Padding(0);
			this.edit.Name = "edit";
			this.edit.Padding = new System.Windows.Forms.Padding(10);
			this.edit.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.edit.PanelBackStyle = (ComponentFactory.Krypton.Toolkit.PaletteBackStyle)22;
			this.edit.Size = new System.Drawing.Size(465, 300);
			this.edit.TabIndex = 1;
			//
			// innerLayout
			//
			this.innerLayout.AutoSize = true;
			this.innerLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.innerLayout.BackColor = System.Drawing.Color.Transparent;
			this.innerLayout.ColumnCount = 2;
			this.innerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.innerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.innerLayout.Controls.Add(this.editInstructionLabel, 0, 0);
			this.innerLayout.Controls.Add(this.categoryLabel, 0, 1);
			this.innerLayout.Controls.Add(this.dateLabel, 0, 2);
			this.innerLayout.Controls.Add(this.dateEntered, 1, 2);
			this.innerLayout.Controls.Add(this.flagLabel, 0, 3);
			this.innerLayout.Controls.Add(this.flagDate, 1, 3);
			this.innerLayout.Controls.Add(this.notesLabel, 0, 4);
			this.innerLayout.Controls.Add(this.notes, 1, 4);
			this.innerLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.innerLayout.Location = new System.Drawing.Point(10, 10);
			this.innerLayout.Margin = new System.Windows.Forms.Padding(0);
			this.innerLayout.Name = "innerLayout";
			this.innerLayout.RowCount = 5;
			this.innerLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.innerLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.innerLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.innerLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.innerLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.innerLayout.Size = new System.Drawing.Size(445, 280);
			this.innerLayout.TabIndex = 2;
			//
			// editInstructionLabel
			//
			this.innerLayout.SetColumnSpan(this.editInstructionLabel, 2);
			this.editInstructionLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
			this.editInstructionLabel.Location = new System.Drawing.Point(3, 3);
			this.editInstructionLabel.Name = "editInstructionLabel";
			this.editInstructionLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.editInstructionLabel.Size = new System.Drawing.Size(133, 20);
			this.editInstructionLabel.TabIndex = 1;
			this.editInstructionLabel.Text = "Edit the details of the Journal Entry.";
			this.editInstructionLabel.Values.ExtraText = "";
			this.editInstructionLabel.Values.Image = null;
			this.editInstructionLabel.Values.Text = "Edit the details of the Journal Entry.";
			//
			// categoryLabel
			//
			this.categoryLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.innerLayout.SetColumnSpan(this.categoryLabel, 2);
			this.categoryLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.ItalicPanel;
			this.categoryLabel.Location = new System.Drawing.Point(199, 29);
			this.categoryLabel.Name = "categoryLabel";
			this.categoryLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.categoryLabel.Size = new System.Drawing.Size(47, 26);
			this.categoryLabel.TabIndex = 2;
			this.categoryLabel.Text = "Notes";
			this.categoryLabel.Values.ExtraText = "";
			this.categoryLabel.Values.Image = null;
			this.categoryLabel.Values.Text = "Notes";
			//
			// dateLabel
			//
			this.dateLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
			this.dateLabel.Location = new System.Drawing.Point(3, 66);
			this.dateLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.dateLabel.Size = new System.Drawing.Size(83, 20);
			this.dateLabel.TabIndex = 3;
			this.dateLabel.Text = "Date Entered:";
			this.dateLabel.Values.ExtraText = "";
			this.dateLabel.Values.Image = null;
			this.dateLabel.Values.Text = "Date Entered:";
			//
			// dateEntered
			//
			this.dateEntered.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.dateEntered.CalendarDayOfWeekStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.CalendarDay;
			this.dateEntered.CalendarDayStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.CalendarDay;
			this.dateEntered.CalendarHeaderStyle = ComponentFactory.Krypton.Toolkit.HeaderStyle.Calendar;
			this.dateEntered.CalendarTodayDate = new System.DateTime(2009, 3, 31, 0, 0, 0, 0);
			this.dateEntered.CalendarTodayText = "Today";
			this.dateEntered.DropButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.InputControl;
			this.dateEntered.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
			this.dateEntered.Location = new System.Drawing.Point(92, 66);
			this.dateEntered.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
			this.dateEntered.Name = "dateEntered";
			this.dateEntered.Size = new System.Drawing.Size(199, 21);
			this.dateEntered.TabIndex = 4;
			this.dateEntered.UpDownButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.InputControl;
			//
			// flagLabel
			//
			this.flagLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
			this.flagLabel.Location = new System.Drawing.Point(3, 103);
			this.flagLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
			this.flagLabel.Name = "flagLabel";
			this.flagLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.flagLabel.Size = new System.Drawing.Size(82, 20);
			this.flagLabel.TabIndex = 5;
			this.flagLabel.Text = "Flag for Date:";
			this.flagLabel.Values.ExtraText = "";
			this.flagLabel.Values.Image = null;
			this.flagLabel.Values.Text = "Flag for Date:";
			//
			// flagDate
			//
			this.flagDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.flagDate.CalendarDayOfWeekStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.CalendarDay;
			this.flagDate.CalendarDayStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.CalendarDay;
			this.flagDate.CalendarHeaderStyle = ComponentFactory.Krypton.Toolkit.HeaderStyle.Calendar;
			this.flagDate.CalendarTodayDate = new System.DateTime(2009, 3, 31, 0, 0, 0, 0);
			this.flagDate.CalendarTodayText = "Today";
			this.flagDate.DropButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.InputControl;
			this.flagDate.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
			this.flagDate.Location = new System.Drawing.Point(92, 103);
			this.flagDate.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
			this.flagDate.Name = "flagDate";
			this.flagDate.ShowCheckBox = true;
			this.flagDate.Size = new System.Drawing.Size(199, 21);
			this.flagDate.TabIndex = 6;
			this.flagDate.UpDownButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.InputControl;
			//
			// notesLabel
			//
			this.notesLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalControl;
			this.notesLabel.Location = new System.Drawing.Point(3, 140);
			this.notesLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
			this.notesLabel.Name = "notesLabel";
			this.notesLabel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.notesLabel.Size = new System.Drawing.Size(48, 20);
			this.notesLabel.TabIndex = 7;
			this.notesLabel.Text = "Notes:";
			this.notesLabel.Values.ExtraText = "";
			this.notesLabel.Values.Image = null;
			this.notesLabel.Values.Text = "Notes:";
			//
			// notes
			//
			this.notes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.notes.InputControlStyle = ComponentFactory.Krypton.Toolkit.InputControlStyle.Standalone;
			this.notes.Location = new System.Drawing.Point(92, 135);
			this.notes.Multiline = true;
			this.notes.Name = "notes";
			this.notes.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.notes.Size = new System.Drawing.Size(350, 142);
			this.notes.TabIndex = 8;
			//
			// lineSepPanel
			//
			this.lineSepPanel.AutoSize = true;
			this.lineSepPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.lineSepPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lineSepPanel.Location = new System.Drawing.Point(0, 300);
			this.lineSepPanel.Margin = new System.Windows.Forms.Padding(0);
			this.lineSepPanel.Name = "lineSepPanel";
			this.lineSepPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.lineSepPanel.PanelBackStyle = (ComponentFactory.Krypton.Toolkit.PaletteBackStyle)61;
			this.lineSepPanel.Size = new System.Drawing.Size(465, 2);
			this.lineSepPanel.TabIndex = 2;
			//
			// buttonSpecTableLayoutPanel
			//
			this.buttonSpecTableLayoutPanel.AutoSize = true;
			this.buttonSpecTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonSpecTableLayoutPanel.Controls.Add(this.buttonsLayout);
			this.buttonSpecTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.buttonSpecTableLayoutPanel.Location = new System.Drawing.Point(0, 302);
			this.buttonSpecTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.buttonSpecTableLayoutPanel.Name = "buttonSpecTableLayoutPanel";
			this.buttonSpecTableLayoutPanel.Padding = new System.Windows.Forms.Padding(10);
			this.buttonSpecTableLayoutPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.buttonSpecTableLayoutPanel.PanelBackStyle = (ComponentFactory.Krypton.Toolkit.PaletteBackStyle)57;
			this.buttonSpecTableLayoutPanel.Size = new System.Drawing.Size(465, 50);
			this.buttonSpecTableLayoutPanel.TabIndex = 3;
			//
			// buttonsLayout
			//
			this.buttonsLayout.AutoSize = true;
			this.buttonsLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonsLayout.ColumnCount = 3;
			this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.buttonsLayout.Controls.Add(this.okButton, 1, 0);
			this.buttonsLayout.Controls.Add(this.cancelButton, 2, 0);
			this.buttonsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonsLayout.Location = new System.Drawing.Point(10, 10);
			this.buttonsLayout.Margin = new System.Windows.Forms.Padding(0);
			this.buttonsLayout.Name = "buttonsLayout";
			this.buttonsLayout.RowCount = 1;
			this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.buttonsLayout.Size = new System.Drawing.Size(445, 30);
			this.buttonsLayout.TabIndex = 5;
			//
			// okButton
			//
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.okButton.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
			this.okButton.Location = new System.Drawing.Point(276, 3);
			this.okButton.MinimumSize = new System.Drawing.Size(80, 24);
			this.okButton.Name = "okButton";
			this.okButton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.okButton.Size = new System.Drawing.Size(80, 24);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Values.ExtraText = "";
			this.okButton.Values.Image = null;
			this.okButton.Values.ImageStates.ImageCheckedNormal = null;
			this.okButton.Values.ImageStates.ImageCheckedPressed = null;
			this.okButton.Values.ImageStates.ImageCheckedTracking = null;
			this.okButton.Values.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			//
			// cancelButton
			//
			this.cancelButton.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(362, 3);
			this.cancelButton.MinimumSize = new System.Drawing.Size(80, 24);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			this.cancelButton.Size = new System.Drawing.Size(80, 24);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Values.ExtraText = "";
			this.cancelButton.Values.Image = null;
			this.cancelButton.Values.ImageStates.ImageCheckedNormal = null;
			this.cancelButton.Values.ImageStates.ImageCheckedPressed = null;
			this.cancelButton.Values.ImageStates.ImageCheckedTracking = null;
			this.cancelButton.Values.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			//
			// JournalDialog
			//
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(465, 352);
			this.Controls.Add(this.topLayout);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "JournalDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Entry";
			this.Load += new System.EventHandler(this.JournalDialog_Load);
			this.topLayout.ResumeLayout(false);
			this.topLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.edit)).EndInit();
			this.edit.ResumeLayout(false);
			this.edit.PerformLayout();
			this.innerLayout.ResumeLayout(false);
			this.innerLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lineSepPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonSpecTableLayoutPanel)).EndInit();
			this.buttonSpecTableLayoutPanel.ResumeLayout(false);
			this.buttonSpecTableLayoutPanel.PerformLayout();
			this.buttonsLayout.ResumeLayout(false);
			this.buttonsLayout.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
