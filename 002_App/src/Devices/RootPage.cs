/*
 * Builds the home configuration page, which shows license, database, scanner, web server and
 * general settings in collapsible groups and writes each change straight back to the shared data
 * store. The constructor localizes and decorates the controls. LoadData fills them from singletons
 * such as the data store, license list, subscription cache and template processor, and sets
 * _loading while the web controls are filled so their change handlers don't save. Web edits go
 * through ApplyWebSettings into the stored WebServerSettings and then ConfigureRemoteAccess.
 * Database actions first pass EnsureSessionOpen, run long work inside a ProgressDialog and usually
 * end with base.D().TotalRestart().
 */
using A;
using App.Bootstrap;
using App.Catalog;
using App.Filtering;
using App.Import;
using App.Storage.Xml;
using ComponentFactory.Krypton.Toolkit;
using Expressions;
using Reporting;
using Services;
using Sql;
using Subscription;
using b;
using Panel = System.Windows.Forms.Panel;
using Renlaza.FXWF;
using App.LinkGrid;
using System;
using System.Net;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Collections.Generic;

namespace App.Devices
{
	/// <summary>
	/// Home config page
	/// </summary>
	[RegisteredName("Core.RootPage")]
	public class RootPage : DesignerFormBase
	{
		/// <summary>
		/// Keeps the palette combo's SelectedIndexChanged handler so LoadData can detach it before
		/// rebinding. Without it, each reload would add another subscription, and rebinding the
		/// data source would fire PaletteFactory.
		/// </summary>
		private EventHandler _paletteHandler;
		/// <summary>
		/// Set once the first LoadData has applied the remote access settings. CreateNewDatabase
		/// clears it so the next load applies them again for the new database.
		/// </summary>
		private bool _remoteConfigured;
		/// <summary>
		/// True while LoadData pushes stored web server values into controls. Every web handler
		/// checks it and skips ApplyWebSettings, so loading doesn't re-save the settings and
		/// restart remote access once per control.
		/// </summary>
		private bool _loading;
		private System.ComponentModel.IContainer components;
		private SaveFileDialog _saveDialog;
		private OpenFileDialog _openDialog;
		private BufferedTableLayoutPanel _licenseLayout;
		private BufferedTableLayoutPanel _groupsLayout;
		private BufferedTableLayoutPanel _databaseLayout;
		private BufferedTableLayoutPanel _scannerLayout;
		private KryptonLabel _customerCaption;
		private KryptonLabel _daysCaption;
		private KryptonLabel _expiresCaption;
		private KryptonLabel _expiresValue;
		private KryptonLabel _databaseCaption;
		private KryptonLabel _actionsCaption;
		private KryptonLabel _statisticsCaption;
		private KryptonLinkLabel _databaseLink;
		private KryptonLabel _statisticsValue;
		private DoubleBufferedFlowPanel _databaseActions;
		private KryptonLinkLabel _backupLink;
		private KryptonLinkLabel _restoreLink;
		private KryptonLabel _enrollmentCaption;
		private KryptonLabel _enrollmentValue;
		private KryptonLinkLabel _scanLink;
		private KryptonHeaderGroup _licenseGroup;
		private ButtonSpecHeaderGroup _licenseCollapse;
		private KryptonHeaderGroup _spareGroup;
		private ButtonSpecHeaderGroup _spareCollapse;
		private BufferedTableLayoutPanel _spareLayout;
		private KryptonLabel _spareLabel;
		private KryptonLinkLabel _spareLink;
		private KryptonHeaderGroup _databaseGroup;
		private ButtonSpecHeaderGroup _databaseCollapse;
		private KryptonHeaderGroup _scannerGroup;
		private ButtonSpecHeaderGroup _scannerCollapse;
		private KryptonLabel _daysValue;
		private KryptonLinkLabel _customerLink;
		private KryptonHeaderGroup _settingsGroup;
		private ButtonSpecHeaderGroup _settingsCollapse;
		private BufferedTableLayoutPanel _settingsLayout;
		private KryptonLabel _paletteCaption;
		private KryptonComboBox _paletteCombo;
		private KryptonLabel _cacheCaption;
		private KryptonComboBox _cacheCombo;
		private KryptonLinkLabel _renewLink;
		private KryptonHeader _header;
		private KryptonLabel _languageCaption;
		private KryptonComboBox _languageCombo;
		private KryptonLinkLabel _parametersLink;
		private ButtonSpecAny _webButton;
		private ButtonSpecAny _mailButton;
		private ButtonSpecAny _manualButton;
		private KryptonLabel _pagesCaption;
		private KryptonNumericUpDown _pagesNumeric;
		private BufferedTableLayoutPanel _pagesLayout;
		private KryptonLabel _pagesLabel;
		private PictureBox _pagesWarning;
		private BufferedTableLayoutPanel _rootLayout;
		private Panel _scrollPanel;
		private KryptonHeaderGroup _webGroup;
		private ButtonSpecHeaderGroup _webCollapse;
		private BufferedTableLayoutPanel _webLayout;
		private KryptonCheckBox _webEnabledCheck;
		private KryptonLabel _portCaption;
		private KryptonNumericUpDown _portNumeric;
		private KryptonLinkLabel _webOpenLink;
		private KryptonLabel _spareCaption;
		private KryptonCheckBox _accessKeyCheck;
		private KryptonTextBox _accessKeyText;
		private KryptonLinkLabel _importLink;

		/// <summary>
		/// Constructor
		/// </summary>
		public RootPage()
		{
			// Must run first, because every later line touches controls and dialogs created there.
			InitializeComponent();
			((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
			((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(_saveDialog);
			((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(_openDialog);
			// Images come from the shared image store, scaled to 24x24 for the page header and to
			// 16x16 for buttons and group headers.
			_header.Values.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("APPLICATION").ToBitmap2(24, 24);
			_webButton.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("WEB").ToBitmap2(16, 16);
			_mailButton.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("MAIL").ToBitmap2(16, 16);
			_manualButton.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("CORE.PDF").ToBitmap2(16, 16);
			int ver;
			// SPI_GETFONTSMOOTHINGTYPE
			App.Grid.NativeMethods.A(0x200A, 0, out ver, 0);
			// The description is indented by 9 spaces when the value written into ver is 2, and by
			// 8 spaces otherwise.
			string pad = string.Empty.PadLeft(ver == 2 ? 9 : 8, ' ');
			_header.Values.Description = pad + "Version: " + Helpers.GetAssemblyConfiguration(typeof(AppBootstrap).Assembly);
			// Pairs each group with its image key, so one loop can set the icon and the
			// double-click collapse toggle for all five groups.
			List<KeyValuePair<KryptonHeaderGroup, string>> itr = new List<KeyValuePair<KryptonHeaderGroup, string>>();
			itr.Add(new KeyValuePair<KryptonHeaderGroup, string>(_licenseGroup, "LICENSE"));
			itr.Add(new KeyValuePair<KryptonHeaderGroup, string>(_databaseGroup, "DATABASE"));
			itr.Add(new KeyValuePair<KryptonHeaderGroup, string>(_webGroup, "WEB"));
			itr.Add(new KeyValuePair<KryptonHeaderGroup, string>(_scannerGroup, "SCANNER"));
			itr.Add(new KeyValuePair<KryptonHeaderGroup, string>(_settingsGroup, "SETTINGS"));
			foreach (KeyValuePair<KryptonHeaderGroup, string> kvp in itr)
			{
				kvp.Key.ValuesPrimary.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(kvp.Value).ToBitmap2(16, 16);
				// The cast holds because this handler is attached only to the header groups in the
				// list. Each double-click flips Collapsed.
				kvp.Key.DoubleClick += delegate(object sender, EventArgs e) { ((KryptonHeaderGroup)sender).Collapsed = !((KryptonHeaderGroup)sender).Collapsed; };
			}
			_licenseGroup.ValuesPrimary.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("LICENSE").ToBitmap2(16, 16);
			_databaseGroup.ValuesPrimary.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("DATABASE").ToBitmap2(16, 16);
			_scannerGroup.ValuesPrimary.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("SCANNER").ToBitmap2(16, 16);
			_settingsGroup.ValuesPrimary.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("SETTINGS").ToBitmap2(16, 16);
			// The parameters link stays enabled only when DataStore.IsEmbedded() returns true.
			if (!b.DataStore.IsEmbedded())
				_parametersLink.Enabled = false;
			_pagesWarning.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage("WARNING").ToBitmap2(16, 16);
		}

		/// <summary>
		/// Refresh the contents
		/// </summary>
		public override void LoadData()
		{
			// Detached before DataSource and SelectedValue change, so those assignments don't
			// apply a palette. It is reattached at the end of the palette setup.
			if (_paletteHandler != null) _paletteCombo.SelectedIndexChanged -= _paletteHandler;
			List<KeyValuePair<string, KryptonPalette>> kpl = new List<KeyValuePair<string, KryptonPalette>>();
			// Only the display keys go through FormatText. The values stay as the palette objects,
			// so SelectedValue can match the current palette.
			foreach (KeyValuePair<string, KryptonPalette> kvp in ((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).ViewState.GetPalettes())
				kpl.Add(new KeyValuePair<string, KryptonPalette>(AppBootstrap.FormatText(kvp.Key), kvp.Value));
			_paletteCombo.DisplayMember = StringTable.GetString382();
			_paletteCombo.ValueMember = StringTable.GetString381();
			_paletteCombo.DataSource = kpl;
			_paletteCombo.SelectedValue = ((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).ViewState.GetCurrentPalette().Value;
			_paletteCombo.SelectedIndexChanged += _paletteHandler = new EventHandler(PaletteFactory);
			CachePolicy stat = SubscriptionService.LoadCache();
			// Cleared on every load, so repeated LoadData calls don't add duplicate entries.
			_cacheCombo.Items.Clear();
			_cacheCombo.DisplayMember = StringTable.GetString382();
			_cacheCombo.ValueMember = StringTable.GetString381();
			// Options are added as -1, 1, 7 and 30 days. The loop selects the first entry, in
			// enumeration order, whose value is at least the stored GetDays(). For example, stored
			// 5 skips -1 and 1 and selects 7. Stored 45 matches nothing and leaves no selection.
			Dictionary<string, double> days = new Dictionary<string, double>();
			days.Add(AppBootstrap.FormatText(StringTable.GetString685()), -1);
			days.Add(AppBootstrap.FormatText(StringTable.GetString686()), 1);
			days.Add(AppBootstrap.FormatText(StringTable.GetString687()), 7);
			days.Add(AppBootstrap.FormatText(StringTable.GetString688()), 30);
			foreach (KeyValuePair<string, double> kvp in days)
			{
				_cacheCombo.Items.Add(kvp);
				// The null check makes only the first match win.
				if (_cacheCombo.SelectedItem == null && stat.GetDays() <= kvp.Value)
					_cacheCombo.SelectedItem = kvp;
			}
			_databaseLink.Text = AppBootstrap.CurrentSession().ConnectionName;
			// Starts at the open-end date and is lowered to the earliest expiry among matching
			// licenses. A license with no expiration date counts as the open-end date.
			DateTime ssd = RecordStore.OpenEndDate;
			int noOfDays = 0;
			string sr = AppBootstrap.FormatText(StringTable.GetString689());
			if (Singleton<b.DataStore>.GetInstance().IsSystemMode())
				sr = AppBootstrap.FormatText(StringTable.GetString690());
			// For each matching license, the customer name is overwritten, so the last match wins.
			// Its day count is added to the total.
			foreach (License cur in (List<License>)Singleton<LicenseList>.GetInstance())
			{
				if (Helpers.MatchGlobPattern(cur.GetProductCode(), StringTable.GetString691()) && cur.GetKind().StartsWith(StringTable.GetString692()))
				{
					sr = cur.GetCustomerName();
					// The day count is parsed from the kind text after its first five characters.
					// For example, two matches with suffixes 10 and 5 give 15. A non-numeric
					// suffix makes int.Parse throw.
					noOfDays += int.Parse(cur.GetKind().Substring(5));
					DateTime dt = cur.GetExpirationDate() ?? RecordStore.OpenEndDate;
					if (ssd > dt)
						ssd = dt;
				}
			}
			// The invariant-culture entry comes first, followed by one entry per message file,
			// labelled with the culture's DisplayName.
			var list = new List<KeyValuePair<string, CultureInfo>>();
			list.Add(new KeyValuePair<string, CultureInfo>(AppBootstrap.FormatText(StringTable.GetString693()), CultureInfo.InvariantCulture));
			foreach (KeyValuePair<CultureInfo, string> kvp in StringLocalizer.GetMessageFiles())
				list.Add(new KeyValuePair<string, CultureInfo>(kvp.Key.DisplayName, kvp.Key));
			_languageCombo.DisplayMember = StringTable.GetString382();
			_languageCombo.ValueMember = StringTable.GetString381();
			_languageCombo.DataSource = list;
			// Invariant is the default. It is replaced only when a listed culture's Name equals
			// the stored language, so an unknown stored name leaves invariant selected.
			_languageCombo.SelectedValue = CultureInfo.InvariantCulture;
			string objj = (string)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString694(), typeof(string));
			if (!string.IsNullOrEmpty(objj))
				foreach (KeyValuePair<string, CultureInfo> vpl in list)
					if (vpl.Value.Name == objj) _languageCombo.SelectedValue = vpl.Value;
			// When no matching license added days, the page shows 0 in system mode and 20
			// otherwise.
			if (noOfDays == 0) noOfDays = Singleton<b.DataStore>.GetInstance().IsSystemMode() ? 0 : 20;
			_customerLink.Text = sr.Replace(StringTable.GetString695(), StringTable.GetString696());
			_daysValue.Text = AppBootstrap.FormatText(StringTable.GetString697(), noOfDays);
			// An expiry at or past the open-end date shows the open-end text instead of a date.
			string rtext = ssd >= RecordStore.OpenEndDate ? AppBootstrap.FormatText(StringTable.GetString685()) : ssd.ToString(StringTable.GetString698());
			// Counts as expired only once more than 24 hours have passed since ssd. The else
			// branch resets the colour, because the same label is reused on later loads.
			if (DateTime.Now > ssd + new TimeSpan(24, 0, 0))
			{
				_expiresValue.ForeColor = Color.Red;
				rtext = rtext + StringTable.GetString699() + AppBootstrap.FormatText(StringTable.GetString700()) + StringTable.GetString701();
			}
			else
				_expiresValue.ForeColor = SystemColors.WindowText;
			_expiresValue.Text = rtext;
			// The enrollment date comes from the first row. An empty result or a DBNull value
			// shows the placeholder text instead.
			DataTable reg = AppBootstrap.CurrentSession().QueryTable(StringTable.GetString702());
			if (reg.Rows.Count > 0 && !Convert.IsDBNull(reg.Rows[0][StringTable.GetString703()]))
			{
				DateTime dt = (DateTime)reg.Rows[0][StringTable.GetString703()];
				_enrollmentValue.Text = dt.ToString(StringTable.GetString704());
			}
			else
				_enrollmentValue.Text = StringTable.GetString280();
			//Scanner
			_pagesNumeric.Value = (int)((ConstantValue)Singleton<TemplateProcessor>.GetInstance().GetRoot().GetValue(StringTable.GetString705())).Value;
			_loading = true;
			//Web
			WebServerSettings wy = (WebServerSettings)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString706(), typeof(WebServerSettings));
			_webEnabledCheck.Checked = wy.Enabled;
			// Called directly because assigning Checked its current value raises no
			// CheckedChanged, yet the dependent controls still need their enabled state. With
			// _loading set, nothing is saved.
			Settings_Toggled(_webEnabledCheck, EventArgs.Empty);
			_portNumeric.Value = (decimal)wy.Port;
			// A null stored password means no access key. Otherwise the checkbox is ticked and the
			// text is filled in.
			if (wy.Password == null)
				_accessKeyCheck.Checked = false;
			else
			{
				_accessKeyCheck.Checked = true;
				_accessKeyText.Text = wy.Password;
			}
			// Called for the same reason as the direct Settings_Toggled call. It narrows the
			// access key box to enabled only when both checkboxes are ticked.
			WebUnderlink_Toggled(_accessKeyCheck, EventArgs.Empty);
			_loading = false;
			// Remote access is applied, with messages shown, only on the first load after
			// construction or after a database switch.
			if (!_remoteConfigured)
			{
				ConfigureRemoteAccess(false);
				_remoteConfigured = true;
			}
			base.LoadData();
		}

		/// <summary>
		/// Save the settings
		/// </summary>
		public override void ConfirmSave()
		{
			base.ConfirmSave();
		}

		/// <summary>
		/// Warns and returns false while any scan tracker is busy. Every database-changing action
		/// checks this first, so none of them runs during scanning.
		/// </summary>
		private bool EnsureSessionOpen()
		{
			if (!Singleton<ScanManager>.GetInstance().AllTrackersIdle())
			{
				MessageBox.Show(this, AppBootstrap.FormatText(StringTable.GetString707()), AppBootstrap.FormatText(StringTable.GetString708()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs only when no tracker is busy and the selection dialog from base.D() returns true.
		/// After the restart, _remoteConfigured is cleared so the next LoadData reapplies remote
		/// access.
		/// </summary>
		private void CreateNewDatabase(object sender, EventArgs e)
		{
			if (this.EnsureSessionOpen() && base.D().ShowSelectDatabaseDialog())
			{
				base.D().TotalRestart();
				_remoteConfigured = false;
				try
				{
					bool rebooting;
					// Exceptions from this start are swallowed, so the view refresh below still
					// runs.
					RemoteAccess.Start(129, false, out rebooting);
				}
				catch { }
				ReportDefinition.RefreshViews(AppBootstrap.CurrentSession(), false);
			}
		}

		/// <summary>
		/// Refreshes the control
		/// </summary>
		protected override void UpdateSummary()
		{
			// Enables the scan link only when base.C holds at least one node whose key value
			// equals the target string. RenewBox_Click uses the same filter.
			_scanLink.Enabled = base.C.FindAll(null, new Predicate<INode>[]
				{ item => (string)item.GetValue(StringTable.GetString220()) == StringTable.GetString817() }).Count > 0;
			// Statistics are shown only when both singletons already exist, so refreshing the
			// summary doesn't create them. The format gets the total first: 3 inserts and 2
			// updates give 5, 3, 2.
			if (Singleton<ScanManager>.IsCreated && Singleton<ImportSession>.IsCreated)
			{
				Singleton<ScanManager>.GetInstance();
				ScanCounters stat = Singleton<ImportSession>.GetInstance().GetRegistration();
				_statisticsValue.Text = AppBootstrap.FormatText(StringTable.GetString709(), stat.GetInsertCount() + stat.GetUpdateCount(), stat.GetInsertCount(), stat.GetUpdateCount());
			}
			base.UpdateSummary();
		}

		/// <summary>
		/// Exports to the file chosen in the save dialog, inside a progress dialog. A
		/// StopRequestedException is not reported. Any other exception is shown as fatal.
		/// </summary>
		private void BrowseDatabasesDialog(object sender, EventArgs e)
		{
			if (this.EnsureSessionOpen() && _saveDialog.ShowDialog() == DialogResult.OK)
			{
				DatabaseExporter exporter = new DatabaseExporter();
				using (ProgressDialog progress = new ProgressDialog(this))
				{
					progress.BackColor = SystemColors.Window;
					Exception ex = progress.RunWithProgress(delegate { exporter.Export(_saveDialog.FileName, true, progress.GetProgressScope()); });
					if (ex != null && !(ex is StopRequestedException))
						ErrorDialog.ShowFatalError(ex, false, this);
				}
			}
		}

		/// <summary>
		/// Calls Import twice on the same file. The first call, with the last argument true and no
		/// progress scope, returns counters that are used for the confirmation text and the
		/// due-notice check. The second call, with false, runs only after the user answers Yes, and
		/// No is the default button.
		/// </summary>
		private void ImportDatabaseDialog(object sender, EventArgs e)
		{
			if (this.EnsureSessionOpen() && _openDialog.ShowDialog() == DialogResult.OK)
			{
				ConfigImporter importer = new ConfigImporter();
				ScanCounters preview;
				try
				{
					preview = importer.Import(_openDialog.FileName, default(LoadState), null, true);
				}
				catch (ApplicationException ne)
				{
					// A failure in the first pass shows the error and aborts before any
					// confirmation is asked.
					ErrorDialog.ShowErrorWithSource(ne, StringTable.GetString710(), this);
					return;
				}
				// A due notice from the first pass shows a warning and stops the restore.
				LicenseException ex2 = preview.GetDueNotice();
				if (ex2 != null)
				{
					Singleton<ErrorReporter>.GetInstance().ShowMessage(ex2.Message, StringTable.GetString711(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				if (MessageBox.Show(this, AppBootstrap.FormatText(StringTable.GetString712(), _openDialog.FileName, preview.ToString()), AppBootstrap.FormatText(StringTable.GetString711()),
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					using (ProgressDialog progress = new ProgressDialog(this))
					{
						progress.BackColor = SystemColors.Window;
						Exception ex = progress.RunWithProgress(delegate { importer.Import(_openDialog.FileName, default(LoadState), progress.GetProgressScope(), false); });
						if (ex != null && !(ex is StopRequestedException))
							ErrorDialog.ShowFatalError(ex, false, this);
					}
					// The restart runs after the progress dialog closes, whether or not the import
					// raised an exception.
					base.D().TotalRestart();
				}
			}
		}

		/// <summary>
		/// After the dialog closes, LicenseList is reset so the next read reloads the licenses. The
		/// flag on base.C is set to true when a due notice exists and to null otherwise, then
		/// base.D().Refresh(base.C) is called.
		/// </summary>
		private void ShowLicenseDialog(object sender, EventArgs e)
		{
			LicenseDialog dialog = new LicenseDialog();
			dialog.ShowDialog();
			Singleton<LicenseList>.Reset();
			LicenseException error = Singleton<ImportSession>.GetInstance().GetRegistration().GetDueNotice();
			if (error != null)
			{
				base.C.SetValue(StringTable.GetString713(), true);
				Singleton<ErrorReporter>.GetInstance().ShowMessage(error.GetMessage(), AppBootstrap.FormatText(StringTable.GetString714()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
				base.C.SetValue(StringTable.GetString713(), null);
			base.D().Refresh(base.C);
		}

		/// <summary>
		/// Takes the first node under the template root that matches the same filter as
		/// UpdateSummary, and does nothing if none matches. It then invokes the handler of each
		/// resolved command whose text name matches the pattern and whose Name equals the target.
		/// </summary>
		private void RenewBox_Click(object sender, EventArgs e)
		{
			INode root = Singleton<TemplateProcessor>.GetInstance().GetRoot();
			IList<INode> contentList = root.FindAll(null, new Predicate<INode>[]
				{ item => (string)item.GetValue(StringTable.GetString220()) == StringTable.GetString817() });
			if (contentList.Count == 0) return;
			INode topMostPanel = contentList[0];
			IList<RuleNode> commands = Singleton<TemplateProcessor>.GetInstance().ResolveNode(topMostPanel, true);
			foreach (RuleNode command in commands)
			{
				if (Helpers.MatchGlobPattern(command.GetText().GetName(), StringTable.GetString715()) && command.Name() == StringTable.GetString716())
				{
					command.Handler().Invoke(command, base.D());
				}
			}
		}

		/// <summary>
		/// Indexes GetPalettes() by the combo's SelectedIndex. This works only because LoadData
		/// builds the combo list in the same order as GetPalettes().
		/// </summary>
		private void PaletteFactory(object sender, EventArgs e)
		{
			((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).ViewState.ApplyPalette((KeyValuePair<string, KryptonPalette>)((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).ViewState.GetPalettes()[_paletteCombo.SelectedIndex]);
		}

		/// <summary>
		/// The cast relies on LoadData filling the items with KeyValuePair&lt;string, double&gt;.
		/// The policy is reloaded, given the chosen days, stamped with the current time and saved.
		/// </summary>
		private void CacheRefresh(object sender, EventArgs e)
		{
			KeyValuePair<string, double> kvp = (KeyValuePair<string, double>)_cacheCombo.SelectedItem;
			CachePolicy ds = SubscriptionService.LoadCache();
			ds.SetDays(kvp.Value);
			ds.SetModified(DateTime.Now);
			SubscriptionService.SaveCache(ds);
		}

		/// <summary>
		/// Renews only when CanRenew allows it and shows an information message otherwise. Only
		/// WebException is caught here; other exceptions propagate.
		/// </summary>
		private void ImportRegistrationFile(object sender, EventArgs e)
		{
			SubscriptionService ngf = new SubscriptionService(StringTable.GetString691());
			try
			{
				if (ngf.CanRenew(typeof(RootPage).Assembly, null))
				{
					ngf.Renew();
				}
				else
				{
					MessageBox.Show(AppBootstrap.FormatText(StringTable.GetString717()), AppBootstrap.FormatText(StringTable.GetString710()), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (WebException ex)
			{
				ErrorDialog.ShowErrorWithSource(ex, AppBootstrap.FormatText(StringTable.GetString710()), null);
			}
		}

		/// <summary>
		/// Invariant culture stores null, which clears the stored language. Any other culture
		/// stores its Name. The localizer reset and the restart happen even when SelectedValue is
		/// null.
		/// </summary>
		private void DownloadMultiLanguageFactory(object sender, EventArgs e)
		{
			CultureInfo ucf = (CultureInfo)_languageCombo.SelectedValue;
			if (ucf != null)
			{
				string trl = null;
				if (ucf != CultureInfo.InvariantCulture)
					trl = ucf.Name;
				Singleton<b.DataStore>.GetInstance().SetProperty(StringTable.GetString694(), trl);
			}
			Singleton<StringLocalizer>.Reset();
			base.D().TotalRestart();
		}

		/// <summary>
		/// Remote access is reapplied only when the dialog returns OK.
		/// </summary>
		private void ParametersFactory(object sender, EventArgs e)
		{
			ParametersDialog settingsDlg = new ParametersDialog();
			if (settingsDlg.ShowDialog() == DialogResult.OK)
				ConfigureRemoteAccess(false);
		}

		/// <summary>
		/// Applies the remote access settings.
		/// </summary>
		/// <param name="silent">if set to <c>true</c> no messages or dialogs are shown.</param>
		/// <param name="ts">The start mode passed on to the remote access.</param>
		private static void ConfigureRemoteAccess(bool silent, int? ts = null)
		{
			// Starts remote access with true when access settings are enabled with at least one
			// user, and otherwise with the web server's Enabled flag. ts is null from LoadData and
			// ParametersFactory, and 129 from ApplyWebSettings.
			AccessSettings sd = (AccessSettings)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString718(), typeof(AccessSettings));
			bool upload = sd.Enabled && sd.Users.Count > 0;
			WebServerSettings wus = (WebServerSettings)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString706(), typeof(WebServerSettings));
			bool connect = wus.Enabled;
			bool rebooting;
			try
			{
				RemoteAccess.Start(ts, upload ? true : connect, out rebooting);
			}
			catch (Exception ex)
			{
				// On failure, the error is shown unless silent is set, and the rebooting check
				// below is skipped.
				if (!silent)
					Singleton<ErrorReporter>.GetInstance().ShowError(ex, AppBootstrap.FormatText(StringTable.GetString719()));
				return;
			}
			if (!silent)
			{
				if (rebooting)
				{
					// The credentials dialog appears only when not silent, rebooting is reported,
					// and either users are configured or the web server is on and the current
					// Windows user is in the Administrator role.
					if (upload || (connect && new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator)))
					{
						CredentialsDialog nasp = new CredentialsDialog();
						nasp.SetValidator(new Func<string, string, bool>(ValidateCredentials));
						nasp.ShowDialog();
					}
				}
			}
		}

		private static bool ValidateCredentials(string userName, string password)
		{
			// && binds tighter than ||, so a name is rejected when it is empty or contains neither
			// of the two substrings.
			if (string.IsNullOrEmpty(userName) || !userName.Contains(StringTable.GetString42()) && !userName.Contains(StringTable.GetString83()))
			{
				MessageBox.Show(AppBootstrap.FormatText(StringTable.GetString818()), AppBootstrap.FormatText(StringTable.GetString819()), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			try
			{
				RemoteAccess.SetCredentials(userName, password);
			}
			catch (Exception ex)
			{
				Singleton<ErrorReporter>.GetInstance().ShowError(ex, AppBootstrap.FormatText(StringTable.GetString819()));
				return false;
			}
			// Returns true only after RemoteAccess.SetCredentials succeeds. Any exception is shown
			// and returns false.
			return true;
		}

		private void CustomWZButtonClicked(object sender, EventArgs e)
		{
			// The action comes from the button's Tag. A tag with the prefix gets a separator and
			// the assembly configuration minus its first character appended. The manual tag is
			// replaced by a file resolved from the data store, chosen by matching the UI language
			// against a pattern.
			string pt = ((ButtonSpecAny)sender).Tag.ToString();
			if (pt.StartsWith(StringTable.GetString720()))
			{
				pt = pt + StringTable.GetString721() + Helpers.GetAssemblyConfiguration(typeof(AppBootstrap).Assembly).Substring(1);
			}
			else if (pt == StringTable.GetString722())
			{
				string ulp = Helpers.MatchGlobPattern(Singleton<StringLocalizer>.GetInstance().Culture.TwoLetterISOLanguageName, StringTable.GetString723()) ? StringTable.GetString725() : StringTable.GetString724();
				string tagname = Singleton<b.DataStore>.GetInstance().ResolveFile(ulp);
				pt = tagname;
			}
			try
			{
				Process.Start(pt);
			}
			catch (Exception ex)
			{
				// A failed Process.Start shows the exception message together with the target that
				// failed.
				MessageBox.Show(this, AppBootstrap.FormatText(StringTable.GetString726(), ex.Message, pt), AppBootstrap.FormatText(StringTable.GetString727()), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Writes the value both to the template root and to the data store, so both hold the same
		/// page count.
		/// </summary>
		private void SetNumberOfScannedPages(object sender, EventArgs e)
		{
			int num_pages = (int)_pagesNumeric.Value;
			Singleton<TemplateProcessor>.GetInstance().GetRoot().SetValue(StringTable.GetString705(), new ConstantValue(num_pages));
			Singleton<b.DataStore>.GetInstance().SetProperty(StringTable.GetString728(), num_pages);
		}

		/// <summary>
		/// Enables or disables every web control from the main checkbox. Unlike the other web
		/// handlers, it saves with silent false, so errors and the credentials dialog can appear.
		/// </summary>
		private void Settings_Toggled(object sender, EventArgs e)
		{
			bool enabled = _webEnabledCheck.Checked;
			_webOpenLink.Enabled = enabled;
			_portCaption.Enabled = enabled;
			_portNumeric.Enabled = enabled;
			_accessKeyCheck.Enabled = enabled;
			_accessKeyText.Enabled = enabled;
			if (!_loading)
			{
				ApplyWebSettings(false);
			}
		}

		private void Settings_ValueChanged(object sender, EventArgs e)
		{
			if (!_loading)
			{
				ApplyWebSettings(true);
			}
		}

		/// <summary>
		/// The res argument is passed as ConfigureRemoteAccess's silent flag. The stored settings
		/// object is read, its three fields are overwritten, and it is stored back before remote
		/// access restarts with mode 129. Password becomes null when the access key checkbox is
		/// clear.
		/// </summary>
		private void ApplyWebSettings(bool res)
		{
			int port = (int)_portNumeric.Value;
			WebServerSettings wy = (WebServerSettings)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString706(), typeof(WebServerSettings));
			wy.Enabled = _webEnabledCheck.Checked;
			wy.Port = port;
			wy.Password = _accessKeyCheck.Checked ? _accessKeyText.Text : null;
			Singleton<b.DataStore>.GetInstance().SetProperty(StringTable.GetString706(), wy);
			ConfigureRemoteAccess(res, 129);
		}

		/// <summary>
		/// Builds the address from the stored port, not from the numeric control, so it reflects
		/// the last saved value.
		/// </summary>
		private void WebUnderlink_Click(object sender, EventArgs e)
		{
			WebServerSettings wy = (WebServerSettings)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString706(), typeof(WebServerSettings));
			try
			{
				Process.Start(string.Format(StringTable.GetString729(), wy.Port));
			}
			catch (Exception ex)
			{
				Singleton<ErrorReporter>.GetInstance().ShowError(ex, StringTable.GetString730());
			}
		}

		private void WebUnderlink_Toggled(object sender, EventArgs e)
		{
			_accessKeyText.Enabled = _webEnabledCheck.Checked && _accessKeyCheck.Checked;
			if (!_loading)
			{
				ApplyWebSettings(true);
			}
		}

		/// <summary>
		/// Each text change saves the settings and restarts remote access silently.
		/// </summary>
		private void AccessKey_TextChanged(object sender, EventArgs e)
		{
			if (!_loading)
			{
				ApplyWebSettings(true);
			}
		}

		/// <summary>
		/// After confirmation, imports everything into the current session inside a progress
		/// dialog. A StopRequestedException is not reported; other exceptions are shown as fatal.
		/// </summary>
		private void CacheRefresh_Click(object sender, EventArgs e)
		{
			if (Singleton<ErrorReporter>.GetInstance().ShowMessage(StringTable.GetString731(), StringTable.GetString732(),
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				using (DataAccess.DbSession source = AppBootstrap.OpenSession(StringTable.GetString733()))
				using (ProgressDialog progressObserver = new ProgressDialog(this))
				{
					// 001's DatabaseImporter opens the named (master) session again itself and
					// writes into the current one.
					DatabaseImporter store = new DatabaseImporter(AppBootstrap.CurrentSession());
					progressObserver.BackColor = SystemColors.Window;
					Exception gnt = progressObserver.RunWithProgress(delegate { store.ImportAll(progressObserver.GetProgressScope()); });
					if (gnt != null && !(gnt is StopRequestedException))
						ErrorDialog.ShowFatalError(gnt, false, this);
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
		/// Creates, lays out and wires all controls. Because the change handlers are attached here,
		/// any value LoadData sets programmatically also raises them, which is why _loading exists.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RootPage));
			_saveDialog = new SaveFileDialog();
			_openDialog = new OpenFileDialog();
			_spareGroup = new KryptonHeaderGroup();
			_spareCollapse = new ButtonSpecHeaderGroup();
			_spareLink = new KryptonLinkLabel();
			_groupsLayout = new BufferedTableLayoutPanel();
			_webGroup = new KryptonHeaderGroup();
			_webCollapse = new ButtonSpecHeaderGroup();
			_webLayout = new BufferedTableLayoutPanel();
			_webEnabledCheck = new KryptonCheckBox();
			_portCaption = new KryptonLabel();
			_portNumeric = new KryptonNumericUpDown();
			_webOpenLink = new KryptonLinkLabel();
			_accessKeyCheck = new KryptonCheckBox();
			_accessKeyText = new KryptonTextBox();
			_scannerGroup = new KryptonHeaderGroup();
			_scannerCollapse = new ButtonSpecHeaderGroup();
			_scannerLayout = new BufferedTableLayoutPanel();
			_enrollmentCaption = new KryptonLabel();
			_enrollmentValue = new KryptonLabel();
			_scanLink = new KryptonLinkLabel();
			_parametersLink = new KryptonLinkLabel();
			_databaseGroup = new KryptonHeaderGroup();
			_databaseCollapse = new ButtonSpecHeaderGroup();
			_databaseLayout = new BufferedTableLayoutPanel();
			_databaseCaption = new KryptonLabel();
			_databaseLink = new KryptonLinkLabel();
			_statisticsCaption = new KryptonLabel();
			_statisticsValue = new KryptonLabel();
			_actionsCaption = new KryptonLabel();
			_databaseActions = new DoubleBufferedFlowPanel();
			_importLink = new KryptonLinkLabel();
			_backupLink = new KryptonLinkLabel();
			_restoreLink = new KryptonLinkLabel();
			_settingsGroup = new KryptonHeaderGroup();
			_settingsCollapse = new ButtonSpecHeaderGroup();
			_settingsLayout = new BufferedTableLayoutPanel();
			_pagesLayout = new BufferedTableLayoutPanel();
			_pagesLabel = new KryptonLabel();
			_pagesNumeric = new KryptonNumericUpDown();
			_pagesWarning = new PictureBox();
			_languageCombo = new KryptonComboBox();
			_cacheCaption = new KryptonLabel();
			_paletteCaption = new KryptonLabel();
			_paletteCombo = new KryptonComboBox();
			_cacheCombo = new KryptonComboBox();
			_languageCaption = new KryptonLabel();
			_renewLink = new KryptonLinkLabel();
			_pagesCaption = new KryptonLabel();
			_licenseGroup = new KryptonHeaderGroup();
			_licenseCollapse = new ButtonSpecHeaderGroup();
			_licenseLayout = new BufferedTableLayoutPanel();
			_customerCaption = new KryptonLabel();
			_customerLink = new KryptonLinkLabel();
			_daysCaption = new KryptonLabel();
			_daysValue = new KryptonLabel();
			_expiresCaption = new KryptonLabel();
			_expiresValue = new KryptonLabel();
			_header = new KryptonHeader();
			_webButton = new ButtonSpecAny();
			_mailButton = new ButtonSpecAny();
			_manualButton = new ButtonSpecAny();
			_spareLayout = new BufferedTableLayoutPanel();
			_spareLabel = new KryptonLabel();
			_rootLayout = new BufferedTableLayoutPanel();
			_scrollPanel = new Panel();
			_spareCaption = new KryptonLabel();
			((System.ComponentModel.ISupportInitialize)_spareGroup).BeginInit();
			((System.ComponentModel.ISupportInitialize)_spareGroup.Panel).BeginInit();
			_spareGroup.SuspendLayout();
			_groupsLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)_webGroup).BeginInit();
			((System.ComponentModel.ISupportInitialize)_webGroup.Panel).BeginInit();
			_webGroup.Panel.SuspendLayout();
			_webGroup.SuspendLayout();
			_webLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)_scannerGroup).BeginInit();
			((System.ComponentModel.ISupportInitialize)_scannerGroup.Panel).BeginInit();
			_scannerGroup.Panel.SuspendLayout();
			_scannerGroup.SuspendLayout();
			_scannerLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)_databaseGroup).BeginInit();
			((System.ComponentModel.ISupportInitialize)_databaseGroup.Panel).BeginInit();
			_databaseGroup.Panel.SuspendLayout();
			_databaseGroup.SuspendLayout();
			_databaseLayout.SuspendLayout();
			_databaseActions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)_settingsGroup).BeginInit();
			((System.ComponentModel.ISupportInitialize)_settingsGroup.Panel).BeginInit();
			_settingsGroup.Panel.SuspendLayout();
			_settingsGroup.SuspendLayout();
			_settingsLayout.SuspendLayout();
			_pagesLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)_pagesWarning).BeginInit();
			((System.ComponentModel.ISupportInitialize)_languageCombo).BeginInit();
			((System.ComponentModel.ISupportInitialize)_paletteCombo).BeginInit();
			((System.ComponentModel.ISupportInitialize)_cacheCombo).BeginInit();
			((System.ComponentModel.ISupportInitialize)_licenseGroup).BeginInit();
			((System.ComponentModel.ISupportInitialize)_licenseGroup.Panel).BeginInit();
			_licenseGroup.Panel.SuspendLayout();
			_licenseGroup.SuspendLayout();
			_licenseLayout.SuspendLayout();
			_spareLayout.SuspendLayout();
			_rootLayout.SuspendLayout();
			_scrollPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _saveDialog
			// 
			_saveDialog.DefaultExt = StringTable.GetString734();
			_saveDialog.Filter = StringTable.GetString735();
			// 
			// _openDialog
			// 
			_openDialog.DefaultExt = StringTable.GetString734();
			_openDialog.Filter = StringTable.GetString735();
			// 
			// _spareGroup
			// 
			_spareGroup.AllowButtonSpecToolTips = true;
			_spareGroup.AutoSize = true;
			_spareGroup.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { _spareCollapse });
			_spareGroup.Dock = DockStyle.Fill;
			_spareGroup.HeaderStylePrimary = HeaderStyle.Secondary;
			_spareGroup.HeaderVisibleSecondary = false;
			_spareGroup.Location = new Point(3, 3);
			_spareGroup.Name = StringTable.GetString104();
			_spareGroup.Size = new Size(150, 150);
			_spareGroup.TabIndex = 0;
			_spareGroup.ValuesPrimary.Image = (Image)resources.GetObject(StringTable.GetString736());
			// 
			// _spareCollapse
			// 
			_spareCollapse.Type = PaletteButtonSpecStyle.ArrowUp;
			_spareCollapse.UniqueName = StringTable.GetString107();
			// 
			// _spareLink
			// 
			_spareLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_spareLink.Location = new Point(3, 29);
			_spareLink.Name = StringTable.GetString737();
			_spareLink.Size = new Size(116, 20);
			_spareLink.TabIndex = 32;
			_spareLink.Values.Text = StringTable.GetString738();
			// 
			// _groupsLayout
			// 
			_groupsLayout.AutoSize = true;
			_groupsLayout.BackColor = Color.Transparent;
			_groupsLayout.ColumnCount = 1;
			_groupsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_groupsLayout.Controls.Add(_webGroup, 0, 3);
			_groupsLayout.Controls.Add(_scannerGroup, 0, 1);
			_groupsLayout.Controls.Add(_databaseGroup, 0, 2);
			_groupsLayout.Controls.Add(_settingsGroup, 0, 4);
			_groupsLayout.Controls.Add(_licenseGroup, 0, 5);
			_groupsLayout.Dock = DockStyle.Top;
			_groupsLayout.Location = new Point(0, 0);
			_groupsLayout.Margin = new Padding(0);
			_groupsLayout.Name = StringTable.GetString739();
			_groupsLayout.RowCount = 6;
			_groupsLayout.RowStyles.Add(new RowStyle());
			_groupsLayout.RowStyles.Add(new RowStyle());
			_groupsLayout.RowStyles.Add(new RowStyle());
			_groupsLayout.RowStyles.Add(new RowStyle());
			_groupsLayout.RowStyles.Add(new RowStyle());
			_groupsLayout.RowStyles.Add(new RowStyle());
			_groupsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			_groupsLayout.Size = new Size(601, 640);
			_groupsLayout.TabIndex = 31;
			// 
			// _webGroup
			// 
			_webGroup.AllowButtonSpecToolTips = true;
			_webGroup.AutoSize = true;
			_webGroup.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { _webCollapse });
			_webGroup.Dock = DockStyle.Fill;
			_webGroup.HeaderStylePrimary = HeaderStyle.Secondary;
			_webGroup.HeaderVisibleSecondary = false;
			_webGroup.Location = new Point(10, 247);
			_webGroup.Margin = new Padding(10, 15, 10, 0);
			_webGroup.Name = StringTable.GetString740();
			_webGroup.Panel.Controls.Add(_webLayout);
			_webGroup.Size = new Size(581, 112);
			_webGroup.TabIndex = 3;
			_webGroup.ValuesPrimary.Heading = StringTable.GetString730();
			_webGroup.ValuesPrimary.Image = null;
			// 
			// _webCollapse
			// 
			_webCollapse.Type = PaletteButtonSpecStyle.ArrowUp;
			_webCollapse.UniqueName = StringTable.GetString107();
			// 
			// _webLayout
			// 
			_webLayout.AutoSize = true;
			_webLayout.BackColor = Color.Transparent;
			_webLayout.ColumnCount = 2;
			_webLayout.ColumnStyles.Add(new ColumnStyle());
			_webLayout.ColumnStyles.Add(new ColumnStyle());
			_webLayout.Controls.Add(_webEnabledCheck, 0, 0);
			_webLayout.Controls.Add(_portCaption, 0, 1);
			_webLayout.Controls.Add(_portNumeric, 1, 1);
			_webLayout.Controls.Add(_webOpenLink, 1, 0);
			_webLayout.Controls.Add(_accessKeyCheck, 0, 2);
			_webLayout.Controls.Add(_accessKeyText, 1, 2);
			_webLayout.Dock = DockStyle.Fill;
			_webLayout.Location = new Point(0, 0);
			_webLayout.Margin = new Padding(0);
			_webLayout.Name = StringTable.GetString741();
			_webLayout.Padding = new Padding(5);
			_webLayout.RowCount = 3;
			_webLayout.RowStyles.Add(new RowStyle());
			_webLayout.RowStyles.Add(new RowStyle());
			_webLayout.RowStyles.Add(new RowStyle());
			_webLayout.Size = new Size(579, 89);
			_webLayout.TabIndex = 31;
			// 
			// _webEnabledCheck
			// 
			_webEnabledCheck.Location = new Point(11, 8);
			_webEnabledCheck.Margin = new Padding(6, 3, 3, 3);
			_webEnabledCheck.Name = StringTable.GetString742();
			_webEnabledCheck.Size = new Size(198, 20);
			_webEnabledCheck.TabIndex = 1;
			_webEnabledCheck.Values.Text = StringTable.GetString743();
			_webEnabledCheck.CheckedChanged += new EventHandler(Settings_Toggled);
			// 
			// _portCaption
			// 
			_portCaption.Anchor = AnchorStyles.Left;
			_portCaption.Location = new Point(8, 35);
			_portCaption.Name = StringTable.GetString744();
			_portCaption.Size = new Size(97, 20);
			_portCaption.TabIndex = 3;
			_portCaption.Values.Text = StringTable.GetString745();
			// 
			// _portNumeric
			// 
			_portNumeric.Anchor = AnchorStyles.Left;
			_portNumeric.Location = new Point(215, 34);
			_portNumeric.Margin = new Padding(3, 3, 0, 3);
			_portNumeric.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			_portNumeric.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			_portNumeric.Name = StringTable.GetString746();
			_portNumeric.Size = new Size(64, 22);
			_portNumeric.TabIndex = 4;
			_portNumeric.TextAlign = HorizontalAlignment.Right;
			_portNumeric.Value = new decimal(new int[] { 8080, 0, 0, 0 });
			_portNumeric.ValueChanged += new EventHandler(Settings_ValueChanged);
			// 
			// _webOpenLink
			// 
			_webOpenLink.Anchor = AnchorStyles.Left;
			_webOpenLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_webOpenLink.Location = new Point(215, 8);
			_webOpenLink.Name = StringTable.GetString747();
			_webOpenLink.Size = new Size(142, 20);
			_webOpenLink.TabIndex = 2;
			_webOpenLink.Values.Text = StringTable.GetString748();
			_webOpenLink.LinkClicked += new EventHandler(WebUnderlink_Click);
			// 
			// _accessKeyCheck
			// 
			_accessKeyCheck.Location = new Point(11, 62);
			_accessKeyCheck.Margin = new Padding(6, 3, 3, 3);
			_accessKeyCheck.Name = StringTable.GetString749();
			_accessKeyCheck.Size = new Size(156, 20);
			_accessKeyCheck.TabIndex = 5;
			_accessKeyCheck.Values.Text = StringTable.GetString750();
			_accessKeyCheck.CheckedChanged += new EventHandler(WebUnderlink_Toggled);
			// 
			// _accessKeyText
			// 
			_accessKeyText.Location = new Point(215, 62);
			_accessKeyText.Name = StringTable.GetString574();
			_accessKeyText.PasswordChar = '●';
			_accessKeyText.Size = new Size(205, 20);
			_accessKeyText.TabIndex = 6;
			_accessKeyText.TextChanged += new EventHandler(AccessKey_TextChanged);
			// 
			// _scannerGroup
			// 
			_scannerGroup.AllowButtonSpecToolTips = true;
			_scannerGroup.AutoSize = true;
			_scannerGroup.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { _scannerCollapse });
			_scannerGroup.Dock = DockStyle.Fill;
			_scannerGroup.HeaderStylePrimary = HeaderStyle.Secondary;
			_scannerGroup.HeaderVisibleSecondary = false;
			_scannerGroup.Location = new Point(10, 23);
			_scannerGroup.Margin = new Padding(10, 23, 10, 0);
			_scannerGroup.Name = StringTable.GetString751();
			_scannerGroup.Panel.Controls.Add(_scannerLayout);
			_scannerGroup.Size = new Size(581, 84);
			_scannerGroup.TabIndex = 1;
			_scannerGroup.ValuesPrimary.Heading = StringTable.GetString752();
			_scannerGroup.ValuesPrimary.Image = null;
			// 
			// _scannerCollapse
			// 
			_scannerCollapse.Type = PaletteButtonSpecStyle.ArrowUp;
			_scannerCollapse.UniqueName = StringTable.GetString107();
			// 
			// _scannerLayout
			// 
			_scannerLayout.AutoSize = true;
			_scannerLayout.BackColor = Color.Transparent;
			_scannerLayout.ColumnCount = 2;
			_scannerLayout.ColumnStyles.Add(new ColumnStyle());
			_scannerLayout.ColumnStyles.Add(new ColumnStyle());
			_scannerLayout.Controls.Add(_enrollmentCaption, 0, 0);
			_scannerLayout.Controls.Add(_enrollmentValue, 1, 0);
			_scannerLayout.Controls.Add(_scanLink, 0, 1);
			_scannerLayout.Controls.Add(_parametersLink, 1, 1);
			_scannerLayout.Dock = DockStyle.Fill;
			_scannerLayout.Location = new Point(0, 0);
			_scannerLayout.Margin = new Padding(0);
			_scannerLayout.Name = StringTable.GetString753();
			_scannerLayout.Padding = new Padding(5);
			_scannerLayout.RowCount = 3;
			_scannerLayout.RowStyles.Add(new RowStyle());
			_scannerLayout.RowStyles.Add(new RowStyle());
			_scannerLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 0F));
			_scannerLayout.Size = new Size(579, 61);
			_scannerLayout.TabIndex = 31;
			// 
			// _enrollmentCaption
			// 
			_enrollmentCaption.Location = new Point(8, 8);
			_enrollmentCaption.Name = StringTable.GetString129();
			_enrollmentCaption.Size = new Size(76, 20);
			_enrollmentCaption.TabIndex = 32;
			_enrollmentCaption.Values.Text = StringTable.GetString754();
			// 
			// _enrollmentValue
			// 
			_enrollmentValue.Location = new Point(91, 8);
			_enrollmentValue.Name = StringTable.GetString755();
			_enrollmentValue.Size = new Size(15, 20);
			_enrollmentValue.TabIndex = 32;
			_enrollmentValue.Values.Text = StringTable.GetString280();
			// 
			// _scanLink
			// 
			_scanLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_scanLink.Location = new Point(8, 34);
			_scanLink.Name = StringTable.GetString756();
			_scanLink.Size = new Size(77, 20);
			_scanLink.TabIndex = 1;
			_scanLink.Values.Text = StringTable.GetString757();
			_scanLink.LinkClicked += new EventHandler(RenewBox_Click);
			// 
			// _parametersLink
			// 
			_parametersLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_parametersLink.Location = new Point(91, 34);
			_parametersLink.Name = StringTable.GetString758();
			_parametersLink.Size = new Size(101, 20);
			_parametersLink.TabIndex = 33;
			_parametersLink.Values.Text = StringTable.GetString759();
			_parametersLink.LinkClicked += new EventHandler(ParametersFactory);
			// 
			// _databaseGroup
			// 
			_databaseGroup.AllowButtonSpecToolTips = true;
			_databaseGroup.AutoSize = true;
			_databaseGroup.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { _databaseCollapse });
			_databaseGroup.Dock = DockStyle.Fill;
			_databaseGroup.HeaderStylePrimary = HeaderStyle.Secondary;
			_databaseGroup.HeaderVisibleSecondary = false;
			_databaseGroup.Location = new Point(10, 122);
			_databaseGroup.Margin = new Padding(10, 15, 10, 0);
			_databaseGroup.Name = StringTable.GetString760();
			_databaseGroup.Panel.Controls.Add(_databaseLayout);
			_databaseGroup.Size = new Size(581, 110);
			_databaseGroup.TabIndex = 2;
			_databaseGroup.ValuesPrimary.Heading = StringTable.GetString761();
			_databaseGroup.ValuesPrimary.Image = null;
			// 
			// _databaseCollapse
			// 
			_databaseCollapse.Type = PaletteButtonSpecStyle.ArrowUp;
			_databaseCollapse.UniqueName = StringTable.GetString107();
			// 
			// _databaseLayout
			// 
			_databaseLayout.AutoSize = true;
			_databaseLayout.BackColor = Color.Transparent;
			_databaseLayout.ColumnCount = 2;
			_databaseLayout.ColumnStyles.Add(new ColumnStyle());
			_databaseLayout.ColumnStyles.Add(new ColumnStyle());
			_databaseLayout.Controls.Add(_databaseCaption, 0, 0);
			_databaseLayout.Controls.Add(_databaseLink, 1, 0);
			_databaseLayout.Controls.Add(_statisticsCaption, 0, 1);
			_databaseLayout.Controls.Add(_statisticsValue, 1, 1);
			_databaseLayout.Controls.Add(_actionsCaption, 0, 2);
			_databaseLayout.Controls.Add(_databaseActions, 1, 2);
			_databaseLayout.Dock = DockStyle.Fill;
			_databaseLayout.Location = new Point(0, 0);
			_databaseLayout.Margin = new Padding(0);
			_databaseLayout.Name = StringTable.GetString442();
			_databaseLayout.Padding = new Padding(5);
			_databaseLayout.RowCount = 3;
			_databaseLayout.RowStyles.Add(new RowStyle());
			_databaseLayout.RowStyles.Add(new RowStyle());
			_databaseLayout.RowStyles.Add(new RowStyle());
			_databaseLayout.Size = new Size(579, 87);
			_databaseLayout.TabIndex = 2;
			// 
			// _databaseCaption
			// 
			_databaseCaption.Location = new Point(8, 8);
			_databaseCaption.Name = StringTable.GetString116();
			_databaseCaption.Size = new Size(92, 20);
			_databaseCaption.TabIndex = 32;
			_databaseCaption.Values.Text = StringTable.GetString762();
			// 
			// _databaseLink
			// 
			_databaseLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_databaseLink.Location = new Point(149, 8);
			_databaseLink.Name = StringTable.GetString763();
			_databaseLink.Size = new Size(482, 20);
			_databaseLink.TabIndex = 1;
			_databaseLink.Values.Text = StringTable.GetString764();
			_databaseLink.LinkClicked += new EventHandler(CreateNewDatabase);
			// 
			// _statisticsCaption
			// 
			_statisticsCaption.Location = new Point(8, 34);
			_statisticsCaption.Name = StringTable.GetString119();
			_statisticsCaption.Size = new Size(135, 20);
			_statisticsCaption.TabIndex = 32;
			_statisticsCaption.Values.Text = StringTable.GetString765();
			// 
			// _statisticsValue
			// 
			_statisticsValue.Location = new Point(149, 34);
			_statisticsValue.Name = StringTable.GetString766();
			_statisticsValue.Size = new Size(15, 20);
			_statisticsValue.TabIndex = 2;
			_statisticsValue.Values.Text = StringTable.GetString280();
			// 
			// _actionsCaption
			// 
			_actionsCaption.Location = new Point(8, 60);
			_actionsCaption.Name = StringTable.GetString127();
			_actionsCaption.Size = new Size(76, 20);
			_actionsCaption.TabIndex = 32;
			_actionsCaption.Values.Text = StringTable.GetString767();
			// 
			// _databaseActions
			// 
			_databaseActions.AutoSize = true;
			_databaseActions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_databaseActions.Controls.Add(_importLink);
			_databaseActions.Controls.Add(_backupLink);
			_databaseActions.Controls.Add(_restoreLink);
			_databaseActions.Location = new Point(146, 57);
			_databaseActions.Margin = new Padding(0);
			_databaseActions.Name = StringTable.GetString62();
			_databaseActions.Size = new Size(261, 26);
			_databaseActions.TabIndex = 32;
			// 
			// _importLink
			// 
			_importLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_importLink.Location = new Point(3, 3);
			_importLink.Name = StringTable.GetString768();
			_importLink.Size = new Size(117, 20);
			_importLink.TabIndex = 5;
			_importLink.Values.Text = StringTable.GetString732();
			_importLink.LinkClicked += new EventHandler(CacheRefresh_Click);
			// 
			// _backupLink
			// 
			_backupLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_backupLink.Location = new Point(126, 3);
			_backupLink.Name = StringTable.GetString769();
			_backupLink.Size = new Size(62, 20);
			_backupLink.TabIndex = 3;
			_backupLink.Values.Text = StringTable.GetString770();
			_backupLink.LinkClicked += new EventHandler(BrowseDatabasesDialog);
			// 
			// _restoreLink
			// 
			_restoreLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_restoreLink.Location = new Point(194, 3);
			_restoreLink.Name = StringTable.GetString771();
			_restoreLink.Size = new Size(64, 20);
			_restoreLink.TabIndex = 4;
			_restoreLink.Values.Text = StringTable.GetString772();
			_restoreLink.LinkClicked += new EventHandler(ImportDatabaseDialog);
			// 
			// _settingsGroup
			// 
			_settingsGroup.AllowButtonSpecToolTips = true;
			_settingsGroup.AutoSize = true;
			_settingsGroup.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { _settingsCollapse });
			_settingsGroup.Dock = DockStyle.Fill;
			_settingsGroup.HeaderStylePrimary = HeaderStyle.Secondary;
			_settingsGroup.HeaderVisibleSecondary = false;
			_settingsGroup.Location = new Point(10, 374);
			_settingsGroup.Margin = new Padding(10, 15, 10, 0);
			_settingsGroup.Name = StringTable.GetString773();
			_settingsGroup.Panel.Controls.Add(_settingsLayout);
			_settingsGroup.Size = new Size(581, 141);
			_settingsGroup.TabIndex = 4;
			_settingsGroup.ValuesPrimary.Heading = StringTable.GetString774();
			_settingsGroup.ValuesPrimary.Image = null;
			// 
			// _settingsCollapse
			// 
			_settingsCollapse.Type = PaletteButtonSpecStyle.ArrowUp;
			_settingsCollapse.UniqueName = StringTable.GetString107();
			// 
			// _settingsLayout
			// 
			_settingsLayout.AutoSize = true;
			_settingsLayout.BackColor = Color.Transparent;
			_settingsLayout.ColumnCount = 5;
			_settingsLayout.ColumnStyles.Add(new ColumnStyle());
			_settingsLayout.ColumnStyles.Add(new ColumnStyle());
			_settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			_settingsLayout.ColumnStyles.Add(new ColumnStyle());
			_settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 248F));
			_settingsLayout.Controls.Add(_pagesLayout, 1, 3);
			_settingsLayout.Controls.Add(_languageCombo, 1, 1);
			_settingsLayout.Controls.Add(_cacheCaption, 0, 2);
			_settingsLayout.Controls.Add(_paletteCaption, 0, 0);
			_settingsLayout.Controls.Add(_paletteCombo, 1, 0);
			_settingsLayout.Controls.Add(_cacheCombo, 1, 2);
			_settingsLayout.Controls.Add(_languageCaption, 0, 1);
			_settingsLayout.Controls.Add(_renewLink, 2, 2);
			_settingsLayout.Controls.Add(_pagesCaption, 0, 3);
			_settingsLayout.Dock = DockStyle.Fill;
			_settingsLayout.Location = new Point(0, 0);
			_settingsLayout.Margin = new Padding(0);
			_settingsLayout.Name = StringTable.GetString49();
			_settingsLayout.Padding = new Padding(5);
			_settingsLayout.RowCount = 4;
			_settingsLayout.RowStyles.Add(new RowStyle());
			_settingsLayout.RowStyles.Add(new RowStyle());
			_settingsLayout.RowStyles.Add(new RowStyle());
			_settingsLayout.RowStyles.Add(new RowStyle());
			_settingsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			_settingsLayout.Size = new Size(579, 118);
			_settingsLayout.TabIndex = 31;
			// 
			// _pagesLayout
			// 
			_pagesLayout.AutoSize = true;
			_pagesLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_pagesLayout.BackColor = Color.Transparent;
			_pagesLayout.ColumnCount = 3;
			_settingsLayout.SetColumnSpan(_pagesLayout, 3);
			_pagesLayout.ColumnStyles.Add(new ColumnStyle());
			_pagesLayout.ColumnStyles.Add(new ColumnStyle());
			_pagesLayout.ColumnStyles.Add(new ColumnStyle());
			_pagesLayout.Controls.Add(_pagesLabel, 1, 0);
			_pagesLayout.Controls.Add(_pagesNumeric, 0, 0);
			_pagesLayout.Controls.Add(_pagesWarning, 2, 0);
			_pagesLayout.Location = new Point(151, 86);
			_pagesLayout.Margin = new Padding(0);
			_pagesLayout.Name = StringTable.GetString70();
			_pagesLayout.RowCount = 1;
			_pagesLayout.RowStyles.Add(new RowStyle());
			_pagesLayout.Size = new Size(144, 28);
			_pagesLayout.TabIndex = 40;
			// 
			// _pagesLabel
			// 
			_pagesLabel.Anchor = AnchorStyles.Left;
			_pagesLabel.Location = new Point(54, 4);
			_pagesLabel.Margin = new Padding(0, 3, 0, 3);
			_pagesLabel.Name = StringTable.GetString775();
			_pagesLabel.Size = new Size(74, 20);
			_pagesLabel.TabIndex = 40;
			_pagesLabel.Values.Text = StringTable.GetString776();
			// 
			// _pagesNumeric
			// 
			_pagesNumeric.Anchor = AnchorStyles.Left;
			_pagesNumeric.Location = new Point(3, 3);
			_pagesNumeric.Margin = new Padding(3, 3, 0, 3);
			_pagesNumeric.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
			_pagesNumeric.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			_pagesNumeric.Name = StringTable.GetString777();
			_pagesNumeric.Size = new Size(51, 22);
			_pagesNumeric.TabIndex = 5;
			_pagesNumeric.TextAlign = HorizontalAlignment.Right;
			_pagesNumeric.Value = new decimal(new int[] { 1, 0, 0, 0 });
			_pagesNumeric.ValueChanged += new EventHandler(SetNumberOfScannedPages);
			// 
			// _pagesWarning
			// 
			_pagesWarning.Anchor = AnchorStyles.Left;
			_pagesWarning.Location = new Point(128, 6);
			_pagesWarning.Margin = new Padding(0, 3, 0, 3);
			_pagesWarning.Name = StringTable.GetString778();
			_pagesWarning.Size = new Size(16, 16);
			_pagesWarning.TabIndex = 41;
			_pagesWarning.TabStop = false;
			// 
			// _languageCombo
			// 
			_languageCombo.Anchor = AnchorStyles.Left;
			_languageCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			_languageCombo.DropDownWidth = 106;
			_languageCombo.Items.AddRange(new object[] { StringTable.GetString16() });
			_languageCombo.Location = new Point(154, 35);
			_languageCombo.Name = StringTable.GetString779();
			_languageCombo.Size = new Size(175, 21);
			_languageCombo.TabIndex = 2;
			_languageCombo.SelectionChangeCommitted += new EventHandler(DownloadMultiLanguageFactory);
			// 
			// _cacheCaption
			// 
			_cacheCaption.Anchor = AnchorStyles.Left;
			_cacheCaption.Location = new Point(8, 62);
			_cacheCaption.Name = StringTable.GetString780();
			_cacheCaption.Size = new Size(102, 20);
			_cacheCaption.TabIndex = 33;
			_cacheCaption.Values.Text = StringTable.GetString781();
			// 
			// _paletteCaption
			// 
			_paletteCaption.Anchor = AnchorStyles.Left;
			_paletteCaption.Location = new Point(8, 8);
			_paletteCaption.Name = StringTable.GetString782();
			_paletteCaption.Size = new Size(101, 20);
			_paletteCaption.TabIndex = 32;
			_paletteCaption.Values.Text = StringTable.GetString783();
			// 
			// _paletteCombo
			// 
			_paletteCombo.Anchor = AnchorStyles.Left;
			_paletteCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			_paletteCombo.DropDownWidth = 106;
			_paletteCombo.Items.AddRange(new object[] { StringTable.GetString16() });
			_paletteCombo.Location = new Point(154, 8);
			_paletteCombo.Name = StringTable.GetString784();
			_paletteCombo.Size = new Size(175, 21);
			_paletteCombo.TabIndex = 1;
			// 
			// _cacheCombo
			// 
			_cacheCombo.Anchor = AnchorStyles.Left;
			_cacheCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			_cacheCombo.DropDownWidth = 106;
			_cacheCombo.Items.AddRange(new object[] { StringTable.GetString16() });
			_cacheCombo.Location = new Point(154, 62);
			_cacheCombo.Name = StringTable.GetString785();
			_cacheCombo.Size = new Size(175, 21);
			_cacheCombo.TabIndex = 3;
			_cacheCombo.SelectionChangeCommitted += new EventHandler(CacheRefresh);
			// 
			// _languageCaption
			// 
			_languageCaption.Anchor = AnchorStyles.Left;
			_languageCaption.Location = new Point(8, 35);
			_languageCaption.Name = StringTable.GetString786();
			_languageCaption.Size = new Size(79, 20);
			_languageCaption.TabIndex = 36;
			_languageCaption.Values.Text = StringTable.GetString787();
			// 
			// _renewLink
			// 
			_renewLink.Anchor = AnchorStyles.Left;
			_settingsLayout.SetColumnSpan(_renewLink, 3);
			_renewLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_renewLink.Location = new Point(335, 62);
			_renewLink.Name = StringTable.GetString788();
			_renewLink.Size = new Size(85, 20);
			_renewLink.TabIndex = 4;
			_renewLink.Values.Text = StringTable.GetString789();
			_renewLink.LinkClicked += new EventHandler(ImportRegistrationFile);
			// 
			// _pagesCaption
			// 
			_pagesCaption.Anchor = AnchorStyles.Left;
			_pagesCaption.Location = new Point(8, 90);
			_pagesCaption.Margin = new Padding(3, 3, 0, 3);
			_pagesCaption.Name = StringTable.GetString790();
			_pagesCaption.Size = new Size(143, 20);
			_pagesCaption.TabIndex = 38;
			_pagesCaption.Values.Text = StringTable.GetString791();
			// 
			// _licenseGroup
			// 
			_licenseGroup.AllowButtonSpecToolTips = true;
			_licenseGroup.AutoSize = true;
			_licenseGroup.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { _licenseCollapse });
			_licenseGroup.Dock = DockStyle.Fill;
			_licenseGroup.HeaderStylePrimary = HeaderStyle.Secondary;
			_licenseGroup.HeaderVisibleSecondary = false;
			_licenseGroup.Location = new Point(10, 530);
			_licenseGroup.Margin = new Padding(10, 15, 10, 0);
			_licenseGroup.Name = StringTable.GetString792();
			_licenseGroup.Panel.Controls.Add(_licenseLayout);
			_licenseGroup.Size = new Size(581, 110);
			_licenseGroup.TabIndex = 5;
			_licenseGroup.ValuesPrimary.Heading = StringTable.GetString714();
			_licenseGroup.ValuesPrimary.Image = null;
			// 
			// _licenseCollapse
			// 
			_licenseCollapse.Type = PaletteButtonSpecStyle.ArrowUp;
			_licenseCollapse.UniqueName = StringTable.GetString107();
			// 
			// _licenseLayout
			// 
			_licenseLayout.AutoSize = true;
			_licenseLayout.BackColor = Color.Transparent;
			_licenseLayout.ColumnCount = 2;
			_licenseLayout.ColumnStyles.Add(new ColumnStyle());
			_licenseLayout.ColumnStyles.Add(new ColumnStyle());
			_licenseLayout.Controls.Add(_customerCaption, 0, 0);
			_licenseLayout.Controls.Add(_customerLink, 1, 0);
			_licenseLayout.Controls.Add(_daysCaption, 0, 1);
			_licenseLayout.Controls.Add(_daysValue, 1, 1);
			_licenseLayout.Controls.Add(_expiresCaption, 0, 2);
			_licenseLayout.Controls.Add(_expiresValue, 1, 2);
			_licenseLayout.Dock = DockStyle.Fill;
			_licenseLayout.Location = new Point(0, 0);
			_licenseLayout.Margin = new Padding(0);
			_licenseLayout.Name = StringTable.GetString793();
			_licenseLayout.Padding = new Padding(5);
			_licenseLayout.RowCount = 3;
			_licenseLayout.RowStyles.Add(new RowStyle());
			_licenseLayout.RowStyles.Add(new RowStyle());
			_licenseLayout.RowStyles.Add(new RowStyle());
			_licenseLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			_licenseLayout.Size = new Size(579, 87);
			_licenseLayout.TabIndex = 31;
			// 
			// _customerCaption
			// 
			_customerCaption.Location = new Point(8, 8);
			_customerCaption.Name = StringTable.GetString165();
			_customerCaption.Size = new Size(72, 20);
			_customerCaption.TabIndex = 32;
			_customerCaption.Values.Text = StringTable.GetString794();
			// 
			// _customerLink
			// 
			_customerLink.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
			_customerLink.Location = new Point(88, 8);
			_customerLink.Name = StringTable.GetString795();
			_customerLink.Size = new Size(15, 20);
			_customerLink.TabIndex = 6;
			_customerLink.Values.Text = StringTable.GetString280();
			_customerLink.LinkClicked += new EventHandler(ShowLicenseDialog);
			// 
			// _daysCaption
			// 
			_daysCaption.Location = new Point(8, 34);
			_daysCaption.Name = StringTable.GetString163();
			_daysCaption.Size = new Size(74, 20);
			_daysCaption.TabIndex = 32;
			_daysCaption.Values.Text = StringTable.GetString796();
			// 
			// _daysValue
			// 
			_daysValue.Location = new Point(88, 34);
			_daysValue.Name = StringTable.GetString797();
			_daysValue.Size = new Size(15, 20);
			_daysValue.TabIndex = 33;
			_daysValue.Values.Text = StringTable.GetString280();
			// 
			// _expiresCaption
			// 
			_expiresCaption.Location = new Point(8, 60);
			_expiresCaption.Name = StringTable.GetString114();
			_expiresCaption.Size = new Size(64, 20);
			_expiresCaption.TabIndex = 32;
			_expiresCaption.Values.Text = StringTable.GetString798();
			// 
			// _expiresValue
			// 
			_expiresValue.Location = new Point(88, 60);
			_expiresValue.Name = StringTable.GetString799();
			_expiresValue.Size = new Size(15, 20);
			_expiresValue.TabIndex = 32;
			_expiresValue.Values.Text = StringTable.GetString280();
			// 
			// _header
			// 
			_header.ButtonSpecs.AddRange(new ButtonSpecAny[] { _webButton, _mailButton, _manualButton });
			_header.Dock = DockStyle.Fill;
			_header.Location = new Point(0, 0);
			_header.Margin = new Padding(0);
			_header.Name = StringTable.GetString800();
			_header.Size = new Size(624, 45);
			_header.StateCommon.Content.LongText.Font = new Font(StringTable.GetString482(), 8.25F);
			_header.StateCommon.Content.LongText.TextH = PaletteRelativeAlign.Near;
			_header.StateCommon.Content.LongText.TextV = PaletteRelativeAlign.Far;
			_header.TabIndex = 5;
			_header.Values.Description = StringTable.GetString801();
			_header.Values.Heading = StringTable.GetString802();
			_header.Values.Image = null;
			// 
			// _webButton
			// 
			_webButton.Tag = StringTable.GetString803();
			_webButton.Text = StringTable.GetString804();
			_webButton.ToolTipBody = StringTable.GetString805();
			_webButton.UniqueName = StringTable.GetString806();
			_webButton.Click += new EventHandler(CustomWZButtonClicked);
			// 
			// _mailButton
			// 
			_mailButton.Enabled = ButtonEnabled.True;
			_mailButton.Tag = StringTable.GetString807();
			_mailButton.Text = StringTable.GetString808();
			_mailButton.ToolTipBody = StringTable.GetString809();
			_mailButton.UniqueName = StringTable.GetString810();
			_mailButton.Click += new EventHandler(CustomWZButtonClicked);
			// 
			// _manualButton
			// 
			_manualButton.Enabled = ButtonEnabled.True;
			_manualButton.Tag = StringTable.GetString722();
			_manualButton.Text = StringTable.GetString811();
			_manualButton.ToolTipBody = StringTable.GetString811();
			_manualButton.UniqueName = StringTable.GetString812();
			_manualButton.Click += new EventHandler(CustomWZButtonClicked);
			// 
			// _spareLayout
			// 
			_spareLayout.AutoSize = true;
			_spareLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_spareLayout.ColumnCount = 2;
			_spareLayout.ColumnStyles.Add(new ColumnStyle());
			_spareLayout.ColumnStyles.Add(new ColumnStyle());
			_spareLayout.Controls.Add(_spareLabel, 1, 0);
			_spareLayout.Location = new Point(0, 0);
			_spareLayout.Name = StringTable.GetString813();
			_spareLayout.RowCount = 1;
			_spareLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			_spareLayout.Size = new Size(200, 100);
			_spareLayout.TabIndex = 0;
			// 
			// _spareLabel
			// 
			_spareLabel.Location = new Point(3, 3);
			_spareLabel.Name = StringTable.GetString131();
			_spareLabel.Size = new Size(15, 20);
			_spareLabel.TabIndex = 32;
			_spareLabel.Values.Text = StringTable.GetString280();
			// 
			// _rootLayout
			// 
			_rootLayout.AutoSize = true;
			_rootLayout.BackColor = Color.Transparent;
			_rootLayout.ColumnCount = 1;
			_rootLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_rootLayout.Controls.Add(_header, 0, 0);
			_rootLayout.Controls.Add(_scrollPanel, 0, 1);
			_rootLayout.Dock = DockStyle.Fill;
			_rootLayout.Location = new Point(0, 0);
			_rootLayout.Margin = new Padding(0);
			_rootLayout.Name = StringTable.GetString77();
			_rootLayout.RowCount = 2;
			_rootLayout.RowStyles.Add(new RowStyle());
			_rootLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			_rootLayout.Size = new Size(624, 530);
			_rootLayout.TabIndex = 32;
			// 
			// _scrollPanel
			// 
			_scrollPanel.AutoScroll = true;
			_scrollPanel.Controls.Add(_groupsLayout);
			_scrollPanel.Dock = DockStyle.Fill;
			_scrollPanel.Location = new Point(3, 48);
			_scrollPanel.Name = StringTable.GetString814();
			_scrollPanel.Size = new Size(618, 479);
			_scrollPanel.TabIndex = 32;
			// 
			// _spareCaption
			// 
			_spareCaption.Anchor = AnchorStyles.Left;
			_spareCaption.Location = new Point(8, 60);
			_spareCaption.Name = StringTable.GetString815();
			_spareCaption.Size = new Size(97, 1);
			_spareCaption.TabIndex = 35;
			_spareCaption.Values.Text = StringTable.GetString745();
			// 
			// RootPage
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Window;
			Controls.Add(_rootLayout);
			Name = StringTable.GetString816();
			Size = new Size(624, 530);
			((System.ComponentModel.ISupportInitialize)_spareGroup.Panel).EndInit();
			((System.ComponentModel.ISupportInitialize)_spareGroup).EndInit();
			_spareGroup.ResumeLayout(false);
			_groupsLayout.ResumeLayout(false);
			_groupsLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_webGroup.Panel).EndInit();
			_webGroup.Panel.ResumeLayout(false);
			_webGroup.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_webGroup).EndInit();
			_webGroup.ResumeLayout(false);
			_webLayout.ResumeLayout(false);
			_webLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_scannerGroup.Panel).EndInit();
			_scannerGroup.Panel.ResumeLayout(false);
			_scannerGroup.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_scannerGroup).EndInit();
			_scannerGroup.ResumeLayout(false);
			_scannerLayout.ResumeLayout(false);
			_scannerLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_databaseGroup.Panel).EndInit();
			_databaseGroup.Panel.ResumeLayout(false);
			_databaseGroup.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_databaseGroup).EndInit();
			_databaseGroup.ResumeLayout(false);
			_databaseLayout.ResumeLayout(false);
			_databaseLayout.PerformLayout();
			_databaseActions.ResumeLayout(false);
			_databaseActions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_settingsGroup.Panel).EndInit();
			_settingsGroup.Panel.ResumeLayout(false);
			_settingsGroup.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_settingsGroup).EndInit();
			_settingsGroup.ResumeLayout(false);
			_settingsLayout.ResumeLayout(false);
			_settingsLayout.PerformLayout();
			_pagesLayout.ResumeLayout(false);
			_pagesLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_pagesWarning).EndInit();
			((System.ComponentModel.ISupportInitialize)_languageCombo).EndInit();
			((System.ComponentModel.ISupportInitialize)_paletteCombo).EndInit();
			((System.ComponentModel.ISupportInitialize)_cacheCombo).EndInit();
			((System.ComponentModel.ISupportInitialize)_licenseGroup.Panel).EndInit();
			_licenseGroup.Panel.ResumeLayout(false);
			_licenseGroup.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_licenseGroup).EndInit();
			_licenseGroup.ResumeLayout(false);
			_licenseLayout.ResumeLayout(false);
			_licenseLayout.PerformLayout();
			_spareLayout.ResumeLayout(false);
			_spareLayout.PerformLayout();
			_rootLayout.ResumeLayout(false);
			_rootLayout.PerformLayout();
			_scrollPanel.ResumeLayout(false);
			_scrollPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
