/*
 * Three WinForms helpers. PaletteSelector builds ten named Krypton palettes, picks the one
 * matching a saved scheme name, applies it globally and writes the choice back to settings.
 * WaitCursorScope swaps the current cursor for its lifetime and puts the old one back on Dispose.
 * ProgressDialog runs a delegate on a background thread while showing itself modally. The worker
 * reports through a ProgressReporter whose callback marshals updates to the UI thread and returns
 * a cancel flag, and the worker's exception, if any, is handed back once the dialog closes.
 */
namespace App.Filtering
{
  using System;
  using System.Collections.Generic;
  using System.Collections;
  using System.Xml;
  using System.Drawing;
  using System.Threading;
  using System.Windows.Forms;
  using ComponentFactory.Krypton.Toolkit;
  using App.Grid;
  using Reporting;
  using Sql;
  using Expressions;
  using b;
  using c;

  /// <summary>
  /// Holds the palette list and the current choice. Each ApplyPalette call, including the one made
  /// by the constructor, also writes the scheme name to settings, so a change survives a restart.
  /// </summary>
  public class PaletteSelector
  {
    private ComponentFactory.Krypton.Toolkit.KryptonManager manager;
    /// <summary>
    /// Stays at its default value until ApplyPalette runs, which the constructor always does before
    /// returning.
    /// </summary>
    private KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> currentPalette;
    private System.Xml.XmlElement schemeElement;
    private IList palettes;
    public PaletteSelector()
    {
      manager = new ComponentFactory.Krypton.Toolkit.KryptonManager();
      SetPalettes((IList)
        new List<KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette>>() {
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Professional System»", new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.ProfessionalSystem } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Office 2007 Blue»", new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Office2007Blue } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Office 2007 Black»", new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Office2007Black } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Office 2007 Silver»", new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Office2007Silver } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Office 2010 Blue»", new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Office2010Blue } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Office 2010 Black»", new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Office2010Black } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Office 2010 Silver»", new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Office2010Silver } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Sparkle Blue»",    new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.SparkleBlue } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Sparkle Orange»",  new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.SparkleOrange } ),
          new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> ("«Sparkle Purple»",  new ComponentFactory.Krypton.Toolkit.KryptonPalette() { BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.SparklePurple } ),
        }
      );
      // When the setting is missing, a detached element holding the default scheme name stands in,
      // so ApplyPalette always has an element to write to and store.
      // Read under the accessor it is saved under (ApplyPalette); a literal key stood here.
      schemeElement = Singleton<SettingsKeys>.GetInstance().a(StringTable.GetString167());
      if (schemeElement == null)
      {
        schemeElement = (new XmlDocument()).CreateElement("colorscheme");
        schemeElement.InnerText = "Office 2010 Silver";
      }
      KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> selected = new KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette>();
      // Saved names carry no surrounding markers, so Contains is used to match them against the
      // decorated keys. The first entry matching the saved name is taken; the default entry is
      // kept only when no entry matches.
      foreach (KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> entry in GetPalettes())
      {
        if (entry.Key.Contains(schemeElement.InnerText))
        {
          selected = entry;
          break;
        }
        // The fallback is only remembered, and the loop keeps going. For a saved "Sparkle Purple",
        // the silver entry is picked at index 6, then index 9 matches and replaces it.
        if (selected.Key == null && entry.Key == "«Office 2010 Silver»")
        {
          selected = entry;
        }
      }
      ApplyPalette(selected);
    }
    public IList GetPalettes()
    {
      return palettes;
    }
    private void SetPalettes(IList value)
    {
      palettes = value;
    }
    public KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> GetCurrentPalette()
    {
      return currentPalette;
    }
    public void ApplyPalette(KeyValuePair<string, ComponentFactory.Krypton.Toolkit.KryptonPalette> palette)
    {
      currentPalette = palette;
      // Strips the localizer's open and close markers from both ends, so the stored name is the
      // bare form the constructor's Contains test looks for.
      schemeElement.InnerText = currentPalette.Key.Trim(new char[] { StringLocalizer.OpenMarker, StringLocalizer.CloseMarker });
      // Writes under the same key the constructor reads, so the next run selects this palette
      // again.
      Singleton<SettingsKeys>.GetInstance().A(StringTable.GetString167(), schemeElement);
      if (manager != null) {
        int smoothingType = 0;
        // Fills smoothingType from the native call. Any result other than 2 forces ClearType
        // grid-fit hints onto this palette object before it goes global, and the change stays on
        // the instance kept in the list.
        NativeMethods.A(8202, 0, out (smoothingType), 0);
        if (smoothingType != 2)
        {
          palette.Value.Common.StateCommon.Content.LongText.Hint = PaletteTextHint.ClearTypeGridFit;
          palette.Value.Common.StateCommon.Content.ShortText.Hint = PaletteTextHint.ClearTypeGridFit;
        }
        // Setting GlobalPalette restyles every Krypton control that follows the manager's global
        // palette.
        manager.GlobalPalette = (IPalette)(palette.Value);
      }
    }
  }
  /// <summary>
  /// Meant for a using block: construction sets the cursor, and Dispose restores the one that was
  /// current before.
  /// </summary>
  public class WaitCursorScope : IDisposable
  {
    private Cursor previousCursor;
    private bool disposed;
    public WaitCursorScope() :
      this(Cursors.WaitCursor)
    { }
    public WaitCursorScope(Cursor cursor)
    {
      previousCursor = Cursor.Current;
      Cursor.Current = cursor;
    }
    public void RestoreCursor()
    {
      Cursor.Current = previousCursor;
      // Nulling the saved cursor tells ReleaseResources it was handed back rather than left owned,
      // so it is not disposed.
      previousCursor = null;
    }
    protected virtual void ReleaseResources(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          RestoreCursor();
        }
        // A non-null cursor is only left here when RestoreCursor did not run, that is when
        // disposing is false.
        if (previousCursor != null)
        {
          previousCursor.Dispose();
        }
      }
      // Set whatever path was taken, so a second Dispose call does nothing.
      disposed = true;
    }
    public void Dispose()
    {
      ReleaseResources(true);
      GC.SuppressFinalize(this);
    }
  }
  public class ProgressDialog : System.Windows.Forms.Form, IDialogHost
  {
    private bool cancelRequested;
    private bool finished;
    private System.Windows.Forms.IWin32Window ownerWindow;
    /// <summary>
    /// Wraps UpdateProgress. The worker gets it through GetProgressScope, and RunWithProgress
    /// disposes it after the worker has ended.
    /// </summary>
    private ProgressReporter progressScope;
    private System.ComponentModel.IContainer components;
    private BufferedTableLayoutPanel layoutPanel;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Label statusLabel;
    private System.Windows.Forms.Label detailLabel;
    private System.Windows.Forms.Button actionButton;
    public ProgressDialog(System.Windows.Forms.IWin32Window owner)
    {
      ownerWindow = owner;
      InitializeComponent();
      ((Renlaza.FXWF.GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
      progressScope = new ProgressReporter(new ColumnComparison(UpdateProgress));
    }
    public ProgressReporter GetProgressScope()
    {
      return progressScope;
    }
    /// <summary>
    /// The work runs on a thread-pool thread through BeginInvoke while ShowDialog runs the modal
    /// loop here. On success the completion callback sets the bar to 100, relabels and enables the
    /// action button, and the user's click then closes the dialog. On failure the dialog closes
    /// itself. EndInvoke then waits for the worker, and the caught exception, or null, is returned.
    /// </summary>
    public Exception RunWithProgress(ThreadStart work)
    {
      Exception ex = null;
      ThreadStart invoker = new ThreadStart(
          () =>
          {
            try
            {
              work.Invoke();
              // Set only when the work succeeds. It stops later progress calls from overwriting
              // the final state and turns the action button into a close button.
              finished = true;
            }
            catch (Exception exp)
            {
              ex = exp;
            }
          }
      );
      IAsyncResult result = invoker.BeginInvoke(
        (IAsyncResult asyncResult) =>
        {
          // If the worker ends before the dialog has a handle, nothing is marshalled here. The
          // Shown handler below covers the failure case.
          if (IsHandleCreated)
          {
            try
            {
              // Invoke throws InvalidOperationException when the handle is gone between the check
              // and the call. That case is swallowed.
              Invoke((MethodInvoker)(
              () =>
              {
                if (ex != null)
                {
                  Close();
                }
                else
                {
                  actionButton.Text = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString283());
                  progressBar.Value = 100;
                  statusLabel.Text = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString283());
                  detailLabel.Text = StringTable.GetString14();
                  actionButton.Enabled = true;
                }
              }
              ));
            }
            catch (InvalidOperationException)
            { }
          }
        },
        null
      );
      // Handles a worker that failed before the window existed: the dialog closes as soon as it
      // appears instead of waiting.
      Shown += (object sender, EventArgs e) =>
      {
        if (ex != null)
        {
          Close();
        }
      };
      ShowDialog();
      invoker.EndInvoke(result);
      progressScope.Dispose();
      return ex;
    }
    /// <summary>
    /// Called on the worker thread and marshalled to the UI thread with a blocking Invoke. percent
    /// must lie within the bar's default 0–100 range. The returned flag lets the worker poll for
    /// cancellation on each report.
    /// </summary>
    private bool UpdateProgress(int percent, string status, string detail)
    {
      if (IsHandleCreated)
      {
        try
        {
          Invoke((MethodInvoker)(
            () =>
            {
              if (!finished)
              {
                progressBar.Value = percent;
                statusLabel.Text = status;
                detailLabel.Text = detail;
              }
            }
          ));
        }
        catch (InvalidOperationException)
        { }
      }
      return cancelRequested;
    }
    /// <summary>
    /// Before the work finishes the same button requests cancellation, and afterwards it closes the
    /// dialog.
    /// </summary>
    private void OnActionButtonClick(object sender, EventArgs e)
    {
      if (finished) {
        Close();
        return;
      }
      // Disabling it prevents repeat requests. The worker only sees the flag on its next
      // UpdateProgress call.
      actionButton.Enabled = false;
      cancelRequested = true;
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
    /// Rows from top to bottom hold status, detail, progress bar, action button and a hidden cancel
    /// button. The cancel button sits in a 1-pixel row and serves as the form's CancelButton.
    /// </summary>
    private void InitializeComponent()
    {
      this.cancelButton = new System.Windows.Forms.Button();
      this.layoutPanel = new BufferedTableLayoutPanel();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.statusLabel = new System.Windows.Forms.Label();
      this.detailLabel = new System.Windows.Forms.Label();
      this.actionButton = new System.Windows.Forms.Button();
      this.layoutPanel.SuspendLayout();
      this.SuspendLayout();
      this.cancelButton.Anchor = AnchorStyles.Top;
      this.cancelButton.AutoSize = true;
      this.cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.cancelButton.DialogResult = DialogResult.Cancel;
      this.cancelButton.Location = new Point(152, 168);
      this.cancelButton.Margin = new Padding(12);
      this.cancelButton.MinimumSize = new Size(80, 23);
      this.cancelButton.Name = StringTable.GetString225();
      this.cancelButton.Size = new Size(80, 23);
      this.cancelButton.TabIndex = 5;
      this.cancelButton.Text = StringTable.GetString226();
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Visible = false;
      this.layoutPanel.AutoSize = true;
      this.layoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.layoutPanel.ColumnCount = 1;
      this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.layoutPanel.Controls.Add(this.progressBar, 0, 2);
      this.layoutPanel.Controls.Add(this.statusLabel, 0, 0);
      this.layoutPanel.Controls.Add(this.detailLabel, 0, 1);
      this.layoutPanel.Controls.Add(this.cancelButton, 0, 4);
      this.layoutPanel.Controls.Add(this.actionButton, 0, 3);
      this.layoutPanel.Dock = DockStyle.Fill;
      this.layoutPanel.Location = new Point(0, 0);
      this.layoutPanel.Name = StringTable.GetString131();
      this.layoutPanel.RowCount = 5;
      this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
      this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
      this.layoutPanel.RowStyles.Add(new RowStyle());
      this.layoutPanel.RowStyles.Add(new RowStyle());
      this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
      this.layoutPanel.Size = new Size(384, 188);
      this.layoutPanel.TabIndex = 3;
      this.progressBar.Dock = DockStyle.Top;
      this.progressBar.Location = new Point(12, 78);
      this.progressBar.Margin = new Padding(12, 8, 12, 8);
      this.progressBar.Name = StringTable.GetString227();
      this.progressBar.Size = new Size(360, 23);
      this.progressBar.TabIndex = 2;
      this.statusLabel.AutoSize = true;
      this.statusLabel.Dock = DockStyle.Fill;
      this.statusLabel.Location = new Point(12, 6);
      this.statusLabel.Margin = new Padding(12, 6, 12, 6);
      this.statusLabel.Name = StringTable.GetString228();
      this.statusLabel.Size = new Size(360, 23);
      this.statusLabel.TabIndex = 0;
      this.statusLabel.TextAlign = ContentAlignment.MiddleCenter;
      this.detailLabel.AutoSize = true;
      this.detailLabel.Dock = DockStyle.Fill;
      this.detailLabel.Location = new Point(12, 41);
      this.detailLabel.Margin = new Padding(12, 6, 12, 6);
      this.detailLabel.Name = StringTable.GetString229();
      this.detailLabel.Size = new Size(360, 23);
      this.detailLabel.TabIndex = 1;
      this.detailLabel.TextAlign = ContentAlignment.MiddleCenter;
      this.actionButton.Anchor = AnchorStyles.Top;
      this.actionButton.AutoSize = true;
      this.actionButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.actionButton.Location = new Point(152, 121);
      this.actionButton.Margin = new Padding(12);
      this.actionButton.MinimumSize = new Size(80, 23);
      this.actionButton.Name = StringTable.GetString230();
      this.actionButton.Size = new Size(80, 23);
      this.actionButton.TabIndex = 6;
      this.actionButton.Text = StringTable.GetString231();
      this.actionButton.UseVisualStyleBackColor = true;
      this.actionButton.Click += new EventHandler(this.OnActionButtonClick);
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new Size(384, 188);
      this.ControlBox = false;
      this.Controls.Add(this.layoutPanel);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = StringTable.GetString232();
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = StringTable.GetString233();
      this.TopMost = true;
      this.layoutPanel.ResumeLayout(false);
      this.layoutPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
