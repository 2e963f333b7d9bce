/*
 * A small form that lets the user type a path and confirm or cancel it. Pressing OK copies the
 * text box into SelectedPath and sets DialogResult to OK. Cancel sets DialogResult to Cancel and
 * leaves SelectedPath as it was.
 */
namespace App.Devices;
using b;
using Sql;
using App.Filtering;
using App.Explorer;
using ComponentFactory.Krypton.Toolkit;
using Renlaza.FXWF;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

[RegisteredName("DocumentsLinkDialog")]
public class DocumentsLinkDialog : Form, INamedValue
{
    #region Fields

    private IContainer components;
    private BufferedTableLayoutPanel mainLayout;
    private KryptonPanel contentPanel;
    private BufferedTableLayoutPanel contentLayout;
    private KryptonLabel pathLabel;
    private KryptonPanel separatorPanel;
    private KryptonPanel buttonPanel;
    private BufferedTableLayoutPanel buttonLayout;
    private KryptonButton okButton;
    private KryptonButton cancelButton;
    private KryptonTextBox pathTextBox;
    private string selectedPath;
    #endregion
    public DocumentsLinkDialog()
    {
        InitializeComponent();
        ((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
    }
    public string SelectedPath
    {
        get => selectedPath;
        set => selectedPath = value;
    }
    /// <summary>
    /// Maps INamedValue.Name onto SelectedPath, so code using the interface reads and writes the
    /// same path.
    /// </summary>
    string INamedValue.Name
    {
        get => SelectedPath;
        set => SelectedPath = value;
    }
    private void cancelButton_Click(object sender, EventArgs args)
    {
        DialogResult = DialogResult.Cancel;
    }
    /// <summary>
    /// SelectedPath changes only here. Setting DialogResult closes the form when it was shown with
    /// ShowDialog.
    /// </summary>
    private void okButton_Click(object sender, EventArgs args)
    {
        this.SelectedPath = pathTextBox.Text;
        DialogResult = DialogResult.OK;
    }
	protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }
    /// <summary>
    /// Builds three stacked rows (content, a 2-pixel separator, buttons). Enter and Esc trigger OK
    /// and Cancel through AcceptButton and CancelButton.
    /// </summary>
    private void InitializeComponent()
    {
        mainLayout = new BufferedTableLayoutPanel();
        contentPanel = new KryptonPanel();
        contentLayout = new BufferedTableLayoutPanel();
        pathLabel = new KryptonLabel();
        pathTextBox = new KryptonTextBox();
        separatorPanel = new KryptonPanel();
        buttonPanel = new KryptonPanel();
        buttonLayout = new BufferedTableLayoutPanel();
        okButton = new KryptonButton();
        cancelButton = new KryptonButton();
        mainLayout.SuspendLayout();
        ((ISupportInitialize)contentPanel).BeginInit();
        contentPanel.SuspendLayout();
        contentLayout.SuspendLayout();
        ((ISupportInitialize)separatorPanel).BeginInit();
        ((ISupportInitialize)buttonPanel).BeginInit();
        buttonPanel.SuspendLayout();
        buttonLayout.SuspendLayout();
        SuspendLayout();
        mainLayout.AutoSize = true;
        mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        mainLayout.BackColor = Color.Transparent;
        mainLayout.ColumnCount = 1;
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        mainLayout.Controls.Add(contentPanel, 0, 0);
        mainLayout.Controls.Add(separatorPanel, 0, 1);
        mainLayout.Controls.Add(buttonPanel, 0, 2);
        mainLayout.Dock = DockStyle.Fill;
        mainLayout.Location = new Point(0, 0);
        mainLayout.Name = global::StringTable.GetString70();
        mainLayout.RowCount = 3;
        mainLayout.RowStyles.Add(new RowStyle());
        mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 2f));
        mainLayout.RowStyles.Add(new RowStyle());
        mainLayout.Size = new Size(430, 177);
        mainLayout.TabIndex = 4;
        contentPanel.AutoSize = true;
        contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        contentPanel.Controls.Add(contentLayout);
        contentPanel.Dock = DockStyle.Fill;
        contentPanel.Location = new Point(0, 0);
        contentPanel.Margin = new Padding(0);
        contentPanel.Name = global::StringTable.GetString71();
        contentPanel.Padding = new Padding(10);
        contentPanel.PanelBackStyle = (PaletteBackStyle)22;
        contentPanel.Size = new Size(430, 92);
        contentPanel.TabIndex = 1;
        contentLayout.AutoSize = true;
        contentLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        contentLayout.BackColor = Color.Transparent;
        contentLayout.ColumnCount = 2;
        contentLayout.ColumnStyles.Add(new ColumnStyle());
        contentLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        contentLayout.Controls.Add(pathLabel, 0, 0);
        contentLayout.Controls.Add(pathTextBox, 1, 1);
        contentLayout.Dock = DockStyle.Fill;
        contentLayout.Location = new Point(10, 10);
        contentLayout.Margin = new Padding(0);
        contentLayout.Name = global::StringTable.GetString49();
        contentLayout.RowCount = 4;
        contentLayout.RowStyles.Add(new RowStyle());
        contentLayout.RowStyles.Add(new RowStyle());
        contentLayout.RowStyles.Add(new RowStyle());
        contentLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        contentLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        contentLayout.Size = new Size(410, 72);
        contentLayout.TabIndex = 2;
        contentLayout.SetColumnSpan(pathLabel, 2);
        pathLabel.Location = new Point(3, 3);
        pathLabel.Name = global::StringTable.GetString72();
        pathLabel.Size = new Size(183, 20);
        pathLabel.TabIndex = 1;
        pathLabel.Values.Text = global::StringTable.GetString73();
        pathTextBox.Dock = DockStyle.Top;
        pathTextBox.Location = new Point(3, 29);
        pathTextBox.Name = global::StringTable.GetString74();
        pathTextBox.Size = new Size(404, 20);
        pathTextBox.TabIndex = 6;
        separatorPanel.AutoSize = true;
        separatorPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        separatorPanel.Dock = DockStyle.Fill;
        separatorPanel.Location = new Point(0, 92);
        separatorPanel.Margin = new Padding(0);
        separatorPanel.Name = global::StringTable.GetString75();
        separatorPanel.PanelBackStyle = (PaletteBackStyle)61;
        separatorPanel.Size = new Size(430, 2);
        separatorPanel.TabIndex = 2;
        buttonPanel.AutoSize = true;
        buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        buttonPanel.Controls.Add(buttonLayout);
        buttonPanel.Dock = DockStyle.Fill;
        buttonPanel.Location = new Point(0, 94);
        buttonPanel.Margin = new Padding(0);
        buttonPanel.Name = global::StringTable.GetString76();
        buttonPanel.Padding = new Padding(10);
        buttonPanel.PanelBackStyle = (PaletteBackStyle)57;
        buttonPanel.Size = new Size(430, 83);
        buttonPanel.TabIndex = 3;
        buttonLayout.AutoSize = true;
        buttonLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        buttonLayout.ColumnCount = 3;
        buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        buttonLayout.ColumnStyles.Add(new ColumnStyle());
        buttonLayout.ColumnStyles.Add(new ColumnStyle());
        buttonLayout.Controls.Add(okButton, 1, 0);
        buttonLayout.Controls.Add(cancelButton, 2, 0);
        buttonLayout.Dock = DockStyle.Fill;
        buttonLayout.Location = new Point(10, 10);
        buttonLayout.Margin = new Padding(0);
        buttonLayout.Name = global::StringTable.GetString77();
        buttonLayout.RowCount = 1;
        buttonLayout.RowStyles.Add(new RowStyle());
        buttonLayout.Size = new Size(410, 63);
        buttonLayout.TabIndex = 5;
        okButton.AutoSize = true;
        okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        okButton.Location = new Point(241, 3);
        okButton.MinimumSize = new Size(80, 24);
        okButton.Name = global::StringTable.GetString78();
        okButton.Size = new Size(80, 24);
        okButton.TabIndex = 0;
        okButton.Values.Text = global::StringTable.GetString23();
        okButton.Click += okButton_Click;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(327, 3);
        cancelButton.MinimumSize = new Size(80, 24);
        cancelButton.Name = global::StringTable.GetString79();
        cancelButton.Size = new Size(80, 24);
        cancelButton.TabIndex = 1;
        cancelButton.Values.Text = global::StringTable.GetString80();
        cancelButton.Click += cancelButton_Click;
        AcceptButton = okButton;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        CancelButton = cancelButton;
        ClientSize = new Size(430, 177);
        Controls.Add(mainLayout);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = global::StringTable.GetString81();
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = global::StringTable.GetString82();
        mainLayout.ResumeLayout(false);
        mainLayout.PerformLayout();
        ((ISupportInitialize)contentPanel).EndInit();
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        contentLayout.ResumeLayout(false);
        contentLayout.PerformLayout();
        ((ISupportInitialize)separatorPanel).EndInit();
        ((ISupportInitialize)buttonPanel).EndInit();
        buttonPanel.ResumeLayout(false);
        buttonPanel.PerformLayout();
        buttonLayout.ResumeLayout(false);
        buttonLayout.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
