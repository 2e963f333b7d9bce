/*
 * Adds export, export-with-header, report and save commands to a menu, and turns a context whose
 * lowercased name matches a resource key into a print command. Each handler builds a default file
 * name from the first and last selected items. Except for print, it then asks for a path through
 * the singleton dialog. Finally it hands the rows to ReportGenerator, ReportPrinter or CsvWriter.
 * Print and both export handlers first regroup the selection through CollectRows, while report
 * passes the selection list unchanged.
 */
namespace App.Explorer {
    using System;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Windows.Forms;
    using App.Bootstrap;
    using App.Import;
    using App.Storage.Xml;
    using Reporting;
    using Sql;
    using ActionContext = App.Import.ITreeView;
    using CommandBase = App.Import.ProviderBase;
    using CommandContext = App.Import.RuleNode;
    using ConfirmDialog = b.ErrorReporter;
    using DataRow2 = App.Bootstrap.INode;
    using Executor = App.Bootstrap.TemplateProcessor;
    using ItemKind = App.Import.TreeIconKind;
    using MenuContainer = App.Import.GroupNode;
    using ResourceHelper = App.Bootstrap.AppBootstrap;
	public class DocumentExportPlugin : CommandBase {
		public DocumentExportPlugin() { }
		public string KeyPrefix {
			get {
				return Resources.BD();
			}
		}
		public override string GetName() {
			return this.KeyPrefix;
		}
		public override void Initialize() {
			base.Initialize();
		}
        /// <summary>
        /// Each of the four entries is created through createEntry with a key of KeyPrefix plus a
        /// resource suffix, given its texts and handler delegate, and then appended to the menu's
        /// list.
        /// </summary>
        public override void Process(XmlElement element, MenuContainer menu, App.Storage.Xml.Converter<string, CommandContext> createEntry) {
			CommandContext exportEntry = createEntry.Invoke(this.KeyPrefix + Resources.Bd());
			exportEntry.A(Resources.BE() + ResourceHelper.FormatText(Resources.Be()));
			exportEntry.B(exportEntry.A());
			exportEntry.A(new CommandContext.RuleHandler(this.ExportDocument));
			exportEntry.A(Resources.BF(), null);
			menu.A().Add(exportEntry);
			CommandContext headerEntry = createEntry.Invoke(this.KeyPrefix + Resources.Bf());
			headerEntry.A(Resources.BG() + ResourceHelper.FormatText(Resources.Be()));
			headerEntry.B(headerEntry.A());
			headerEntry.A(new CommandContext.RuleHandler(this.ExportWithHeader));
			headerEntry.A(Resources.Bg(), null);
			menu.A().Add(headerEntry);
			CommandContext reportEntry = createEntry.Invoke(this.KeyPrefix + Resources.BH());
			reportEntry.A(Resources.Bh() + ResourceHelper.FormatText(Resources.Be()));
			reportEntry.B(reportEntry.A());
			reportEntry.A(new CommandContext.RuleHandler(this.ExportReport));
			reportEntry.A(Resources.BI(), null);
			menu.A().Add(reportEntry);
			CommandContext saveEntry = createEntry.Invoke(this.KeyPrefix + Resources.Bi());
			saveEntry.A(Resources.BJ() + ResourceHelper.FormatText(Resources.Be()));
			saveEntry.B(saveEntry.A());
			// Uses ItemKind.Single when the entry's D() list holds exactly one element, and
			// Multiple otherwise, including when it is empty.
			saveEntry.A(saveEntry.D().Count == 1 ? ItemKind.Single : ItemKind.Multiple);
			saveEntry.A(new CommandContext.RuleHandler(this.SaveDocument));
			saveEntry.A(Resources.Bj(), null);
			menu.A().Add(saveEntry);
		}
		/// <summary>
		/// Returns true when the dialog is confirmed, when it is cancelled, and when writing throws
		/// an IOException, which is reported through the dialog singleton.
		/// </summary>
		public bool SaveDocument(CommandContext context, ActionContext action) {
			try {
				string fileName = DocumentExportPlugin.BuildFileName(context.D());
				DialogResult result = Singleton<ConfirmDialog>.GetInstance().A(ref fileName, ResourceHelper.FormatText(Resources.BK()), Resources.Bk(), true);
				if (result == DialogResult.OK) {
					// Passing false overwrites any existing file, and Encoding.Default writes in
					// the system's ANSI code page.
					using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.Default)) {
						// Only the first element of the list is written as CSV.
						CsvWriter formatter = new CsvWriter(context.D()[0]);
						formatter.WriteCsv(writer);
					}
				}
				return true;
			} catch (IOException ex) {
				Singleton<ConfirmDialog>.GetInstance().A(ex, Resources.BL());
				return true;
			}
		}
		/// <summary>
		/// The name is lowercased with the invariant culture so the match against the resource key
		/// does not depend on the user's locale. A match rewires this same context to PrintDocument
		/// and returns it, and any other name yields null.
		/// </summary>
		public override CommandContext Resolve(CommandContext context, bool flag) {
			string lowered = context.a().ToLower(CultureInfo.InvariantCulture);
			string key = lowered;
			if (null != lowered && key == Resources.Bl()) {
				context.A(Resources.BM());
				context.B(Resources.Bm());
				context.A(Resources.BN(), null);
				context.A(new CommandContext.RuleHandler(this.PrintDocument));
			} else {
				return null;
			}
			return context;
		}
		public bool PrintDocument(CommandContext context, ActionContext action) {
			// With no installed printers it shows a warning and returns false before any rows are
			// collected.
			if (PrinterSettings.InstalledPrinters.Count == 0) {
				Singleton<ConfirmDialog>.GetInstance().A(Resources.Bn(), Resources.BO(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
            List<DataRow2> rows = DocumentExportPlugin.CollectRows(context);
			string fileName = DocumentExportPlugin.BuildFileName(context.D());
			ReportExporter exporter = new ReportPrinter();
            exporter.Print(rows, fileName, null);
			return true;
		}
		public bool ExportDocument(CommandContext context, ActionContext action) {
			return this.ExportItems(context, action, false);
		}
		public bool ExportWithHeader(CommandContext context, ActionContext action) {
			return this.ExportItems(context, action, true);
		}
		/// <summary>
		/// withHeader only chooses which prompt texts the dialog shows, and the generation call is
		/// the same either way. Rows are collected before the dialog, and a cancel returns false.
		/// </summary>
		public bool ExportItems(CommandContext context, ActionContext action, bool withHeader) {
            List<DataRow2> rows = DocumentExportPlugin.CollectRows(context);
            string fileName = DocumentExportPlugin.BuildFileName(context.D());
			DialogResult result;
			if (withHeader) {
				result = Singleton<ConfirmDialog>.GetInstance().A(ref fileName, ResourceHelper.FormatText(Resources.Bo()), Resources.BP(), true);
			} else {
				result = Singleton<ConfirmDialog>.GetInstance().A(ref fileName, ResourceHelper.FormatText(Resources.Bp()), Resources.BQ(), true);
			}
			if (result != DialogResult.OK) {
				return false;
			}
			ReportGenerator exporter = new ReportGenerator();
			// The chosen path is passed as both the second and the third argument.
			exporter.Generate(rows, fileName, fileName, null);
			return true;
		}
		public bool ExportReport(CommandContext context, ActionContext action) {
			string fileName = DocumentExportPlugin.BuildFileName(context.D());
			DialogResult result = Singleton<ConfirmDialog>.GetInstance().A(ref fileName, ResourceHelper.FormatText(Resources.Bq()), Resources.BR(), true);
			if (result == DialogResult.OK) {
				ReportExporter exporter = new ReportPrinter();
				// The second argument is rebuilt from the list, so it stays the default name even
				// if the user edited fileName in the dialog.
				exporter.Print(context.D(), DocumentExportPlugin.BuildFileName(context.D()), fileName);
			}
			return true;
		}
		private static List<DataRow2> CollectRows(CommandContext context) {
			IDictionary<DataRow2, IList<DataRow2>> groups = DocumentExportPlugin.GroupByParent(context.D());
            List<DataRow2> rows = new List<DataRow2>();
			// When the attribute converts to true, every collected row gets the resource flag set
			// to true.
			bool markRows = Helpers.ToBoolean(context.e().GetAttribute(Resources.Br()));
			foreach (KeyValuePair<DataRow2, IList<DataRow2>> group in groups) {
			    IList<DataRow2> items = group.Value;
				foreach (DataRow2 item in items) {
					DataRow2 row = item;
					// If this call returns a row, that row is added in place of the current item.
					DataRow2 replacement = context.A(true, false);
					if (null != replacement) {
						row = replacement;
					}
					if (markRows) {
						row.A(Resources.BS(), true);
					}
					rows.Add(row);
				}
			}
			return rows;
		}
        /// <summary>
        /// Groups items under item.D(), or under the item itself when that is null, keeping input
        /// order within each group. For example, a and b sharing D() == p, and c with null, give
        /// {p: [a, b], c: [c]}.
        /// </summary>
        private static Dictionary<DataRow2, IList<DataRow2>> GroupByParent(IList<DataRow2> items) {
			Dictionary<DataRow2, IList<DataRow2>> groups = new Dictionary<DataRow2, IList<DataRow2>>();
			foreach (DataRow2 item in items) {
				IList<DataRow2> group;
				DataRow2 key = item.D() ?? item;
				if (!groups.TryGetValue(key, out group)) {
					group = new List<DataRow2>();
					groups.Add(key, group);
				}
				group.Add(item);
			}
			return groups;
		}
		/// <summary>
		/// An empty list yields an empty string. Otherwise the column comes from the first element
		/// of D().E() when D() is set, or from a resource name when it is not.
		/// </summary>
		private static string BuildFileName(IList<DataRow2> items) {
			string name = string.Empty;
			if (items.Count > 0) {
				DataRow2 row = items[0];
				string column = null;
				if (null != row.D()) {
					column = row.D().E().First().A();
				} else {
					column = Resources.aA();
				}
				object value = row.A(column);
				if (value != null) {
					name = Executor.FormatValue(value, Resources.Bs());
				}
				// With several items the last item's value is appended after a separator. For
				// values 100 and 105 the name becomes the formatted "100", the separator, then
				// "105".
				if (items.Count > 1) {
					row = items[items.Count - 1];
					value = row.A(column);
					name = name + Resources.BT() + Executor.FormatValue(value, Resources.Bs());
				}
			}
			// Characters not allowed in file names are replaced with '_' so the result can be used
			// as the dialog's default file name.
			return Helpers.ReplaceInvalidFileNameChars(name, '_');
		}
	}
}
