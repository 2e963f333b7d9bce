/*
 * A debugging form for the SQL parser. SQL typed into sqlTextBox is parsed on every change,
 * optionally rewritten statement by statement through the session, and rendered back to SQL for
 * the chosen dialect into bottomDisplay, while middleDisplay shows the parse, rewrite and render
 * times. Execute, run from the button or the Enter key, parses the text again and runs each
 * statement against the session, binding row results to the grid. The SQL text, dialect and both
 * check box states live in a DeviceQuery setting that is read in the constructor and stored
 * through the data store when the form closes. Errors from either path appear in red in
 * bottomDisplay, with the parser's error position when it supplies one.
 */
using B;
using b;
using c;
using App.Bootstrap;
using DataAccess;
using Sql;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
// The form's names for the 004 SQL classes and the 005 panels.
using ParserService = DataAccess.DbSession;
using LayoutPanel = App.Filtering.BufferedTableLayoutPanel;
using OptionsPanel = App.Filtering.DoubleBufferedFlowPanel;
using SqlParser = Expressions.SqlStatementParser;
using SqlParseException = Expressions.DataException;
using SqlStatement = Sql.SqlNode;
using StatementList = Sql.StatementBlock;
using PlainSqlStatement = Sql.TextStatement;
using RowReturningStatement = Sql.SelectStatement;
using RenderOptions = Sql.SqlOptions;
using RenderFlags = Sql.ParseOptions;
using SqlDialect = Sql.ProviderKind;

namespace Configuration
{
	/// <summary>
	/// マネージドSQLのSQLパーサー自体のデバッグツール
	/// </summary>
	public class SqlParserTestForm : Form
	{
		private DeviceQuery config;

		private ParserService space;

		private IContainer components;

		private LayoutPanel sqlLayoutPanel;

		private OptionsPanel optionsPanel;

		private ComboBox keyStringTypeComboBox;

		private Button executeButton;

		private CheckBox isUseParameterCheckBox;

		private CheckBox isDoRebuildCheckBox;

		private Label sqlLabel;

		private LayoutPanel mainLayoutPanel;

		private TextBox bottomDisplay;

		private TextBox sqlTextBox;

		private Label middleDisplay;

		private DataGridView dataGridView;

		public SqlParserTestForm()
		{
			DataStore.Register();

			space = AppBootstrap.OpenSession( "SQL Parser Test" );

			// Must run before any control is touched below, because the controls are created and
			// their event handlers are wired here.
			InitializeComponent();

			this.config = (DeviceQuery)Singleton<DataStore>.GetInstance().GetSetting( "user:sqldesigner", typeof( DeviceQuery ) );

			keyStringTypeComboBox.Items.Clear();

			// 004's SqlOptions renders for a dialect (ProviderKind); the keyword-case choices the
			// form listed (Null, Upper, Lower, Escaped, Original, OriginalWithoutEscaped) are not
			// in it, so the combo lists the dialects.
			keyStringTypeComboBox.Items.Add( SqlDialect.RenlazaProvider );
			keyStringTypeComboBox.Items.Add( SqlDialect.MsJetProvider );
			keyStringTypeComboBox.Items.Add( SqlDialect.MsSqlProvider );
			keyStringTypeComboBox.Items.Add( SqlDialect.PostgreSqlProvider );
			keyStringTypeComboBox.Items.Add( SqlDialect.MySqlProvider );
			keyStringTypeComboBox.Items.Add( SqlDialect.OracleProvider );

			// The handlers are already wired, so setting the selected dialect and the text can
			// raise SelectedIndexChanged and TextChanged, which run Parse before the form is
			// shown.
			keyStringTypeComboBox.SelectedItem = config.SqlDialect;

			sqlTextBox.Text = config.Sql;
			isDoRebuildCheckBox.Checked = config.Validate;
			isUseParameterCheckBox.Checked = config.UseParameter;
		}

		/// <summary>
		/// Each call builds a new parser, so Parse and Execute never share parse state; the root
		/// node may be null, which Parse checks.
		/// </summary>
		private SqlStatement ParseStatement( string text )
		{
			SqlParser parser = new SqlParser();
			parser.Parse( text );
			return parser.SqlRootNode;
		}

		private void Parse( object sender, EventArgs e )
		{
			middleDisplay.Text = string.Empty;
			bottomDisplay.Text = string.Empty;

			try {
				Stopwatch parsing = new Stopwatch();
				Stopwatch rebuilding = new Stopwatch();
				Stopwatch generating = new Stopwatch();

				parsing.Start();
				SqlStatement stt = ParseStatement( sqlTextBox.Text );
				parsing.Stop();

				// A null root leaves both displays empty, since they were cleared above.
				if ( stt == null ) return;

				if ( isDoRebuildCheckBox.Checked ) {
					// The root is cast to a statement list, and each rewritten statement replaces
					// its own slot so that ToSql below renders the rewritten tree. Starting and
					// stopping the watch inside the loop adds up the rewrite time over all
					// statements.
					StatementList set = (StatementList)stt;
					for ( int i = 0 ; i < set.Count ; i++ ) {
						rebuilding.Start();
						set[i] = this.space.RewriteStatement( set[i] );
						rebuilding.Stop();
					}
				}

				// Resets the red colours that a previous failure may have set.
				bottomDisplay.ForeColor = SystemColors.WindowText;
				bottomDisplay.BackColor = SystemColors.ButtonFace;

				RenderOptions info = new RenderOptions( (SqlDialect)keyStringTypeComboBox.SelectedItem, RenderFlags.Default );
				info.UseParameter = isUseParameterCheckBox.Checked;

				generating.Start();
				bottomDisplay.Text = stt.ToSql( info );
				generating.Stop();

				// Reached only after a successful render, so text that fails to parse is never
				// stored in the setting.
				config.Sql = sqlTextBox.Text;

				// The last value is the sum of the three stages, for example 1.2 + 0.3 + 0.5 = 2.0
				// ms.
				this.middleDisplay.Text = string.Format( StringTable.StringValue110(), parsing.Elapsed.TotalMilliseconds, rebuilding.Elapsed.TotalMilliseconds, generating.Elapsed.TotalMilliseconds, parsing.Elapsed.TotalMilliseconds + rebuilding.Elapsed.TotalMilliseconds + generating.Elapsed.TotalMilliseconds );
			} catch ( Exception ex ) {
				bottomDisplay.ForeColor = Color.Red;
				bottomDisplay.BackColor = SystemColors.ButtonFace;

				// Parser errors carry a position, which is appended to the message; any other
				// exception gets a full report.
				if ( ex is SqlParseException ) {
					bottomDisplay.Text = ex.Message + StringTable.StringValue028() + ((SqlParseException)ex).Position.ToString();

				} else {
					bottomDisplay.Text = ExceptionReport.BuildReport( ex );
				}
			}
		}

		private void Execute( object sender, EventArgs e )
		{
			try {
				SqlStatement stt = ParseStatement( sqlTextBox.Text );
				// Overwritten by each row-returning statement, so the message shows the row count
				// of the last such statement, or 1 if no statement returned rows.
				int count = 1;
				Stopwatch sw = new Stopwatch();
				sw.Start();
				foreach ( SqlStatement stat in (StatementList)stt ) {
					// Works on a copy, so stripping the leading '!' changes the copy and not the
					// node in the list being enumerated.
					SqlStatement st = (SqlStatement)stat.Clone();

					bool isSelect = st is RowReturningStatement;
					if ( st is PlainSqlStatement ) {
						PlainSqlStatement ptStat = (PlainSqlStatement)st;
						// A plain-text statement that starts with '!' is run as a query, for
						// example "!exec p" runs "exec p" and fills the grid.
						if ( ptStat.PlainStatement.StartsWith( "!" ) ) {
							ptStat.PlainStatement = ptStat.PlainStatement.Substring( 1 ); // stand for select

							isSelect = true;
						}
					}
					if ( isSelect ) {
						DataTable tbl;
						// The busy cursor is shown only while the query runs and is disposed on
						// leaving the block, even if the query throws.
						using ( Singleton<ErrorReporter>.GetInstance().CreateBusyCursor() ) {
							tbl = this.space.QueryTable( st );
							count = tbl.Rows.Count;
						}
						// Each row-returning statement replaces the grid's source, so only the
						// last result stays visible.
						dataGridView.DataSource = tbl;
						foreach ( DataGridViewColumn col in dataGridView.Columns ) {
							// DateTime columns are shown down to milliseconds.
							if ( tbl.Columns[col.DataPropertyName].DataType == typeof( DateTime ) ) {
								col.DefaultCellStyle.Format = "yyyy/MM/dd HH:mm:ss.fff";
							}
						}
					} else {
						this.space.ExecuteNonQuery( st );
					}
				}
				sw.Stop();

				// The time covers every statement, grid binding included.
				middleDisplay.Text = string.Format( StringTable.StringValue113(), count, sw.Elapsed.TotalMilliseconds );
			} catch ( Exception ex ) {
				bottomDisplay.ForeColor = Color.Red;
				bottomDisplay.BackColor = SystemColors.ButtonFace;

				if ( ex is SqlParseException ) {
					bottomDisplay.Text = ex.Message + StringTable.StringValue028() + ((SqlParseException)ex).Position.ToString();
				} else {
					bottomDisplay.Text = ExceptionReport.BuildReport( ex );
				}
			}
		}

		private void OnKeyPress( object sender, KeyPressEventArgs e )
		{
			// Enter in the SQL box runs the statements, while ordinary typing only reparses
			// through TextChanged.
			if ( e.KeyChar == '\r' ) {
				Execute( sender, e );
			}
		}

		private void OnKeyStringTypeChanged( object sender, EventArgs e )
		{
			Parse( sender, e );
			// Parse reads the dialect from the combo box itself, so recording it in the setting
			// afterwards does not change what is rendered.
			config.SqlDialect = (SqlDialect)keyStringTypeComboBox.SelectedItem;
		}

		protected override void OnClosed( EventArgs e )
		{
			// The setting is written only here, so changes made during the session are kept only
			// once the form closes.
			Singleton<DataStore>.GetInstance().SetSetting( StringTable.StringValue114(), config );
			base.OnClosed( e );
		}

		private void OnCheckChanged( object sender, EventArgs e )
		{
			// Each check box records its state first and then reparses, so the display reflects
			// the new option at once.
			config.Validate = isDoRebuildCheckBox.Checked;
			Parse( sender, e );
		}

		private void OnCheckChanged2( object sender, EventArgs e )
		{
			config.UseParameter = isUseParameterCheckBox.Checked;
			Parse( sender, e );
		}

		/// <summary>
		/// 『1234567890』→『1234567890(SQL文字数10)』として文字列を短縮する
		/// </summary>
		private void CellFormatting( object sender, DataGridViewCellFormattingEventArgs e )
		{
			if ( e.Value is string ) {
				string str = (string)e.Value;
				// A 60-character string becomes its first 10 characters, then "...", then "60",
				// then the suffix; strings of 50 characters or fewer are shown as they are.
				if ( str.Length > 50 ) {
					e.Value = str.Substring( 0, 10 ) + "..." + str.Length.ToString() + StringTable.StringValue116();
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( SqlParserTestForm ) );
			sqlLayoutPanel = new LayoutPanel();
			sqlLabel = new Label();
			optionsPanel = new OptionsPanel();
			keyStringTypeComboBox = new ComboBox();
			executeButton = new Button();
			isUseParameterCheckBox = new CheckBox();
			isDoRebuildCheckBox = new CheckBox();
			sqlTextBox = new TextBox();
			middleDisplay = new Label();
			mainLayoutPanel = new LayoutPanel();
			bottomDisplay = new TextBox();
			dataGridView = new DataGridView();
			sqlLayoutPanel.SuspendLayout();
			optionsPanel.SuspendLayout();
			mainLayoutPanel.SuspendLayout();
			((ISupportInitialize)dataGridView).BeginInit();
			this.SuspendLayout();
			// 
			// sqlLayoutPanel
			// 
			resources.ApplyResources( sqlLayoutPanel, StringTable.StringValue117() );
			sqlLayoutPanel.Controls.Add( sqlTextBox, 0, 0 );
			sqlLayoutPanel.Controls.Add( sqlLabel, 0, 0 );
			sqlLayoutPanel.Controls.Add( optionsPanel, 2, 0 );
			sqlLayoutPanel.Name = StringTable.StringValue117();
			// 
			// sqlLabel
			// 
			resources.ApplyResources( sqlLabel, StringTable.StringValue118() );
			sqlLabel.Name = StringTable.StringValue118();
			// 
			// optionsPanel
			// 
			resources.ApplyResources( optionsPanel, StringTable.StringValue119() );
			optionsPanel.Controls.Add( keyStringTypeComboBox );
			optionsPanel.Controls.Add( executeButton );
			optionsPanel.Controls.Add( isUseParameterCheckBox );
			optionsPanel.Controls.Add( isDoRebuildCheckBox );
			optionsPanel.Name = StringTable.StringValue119();
			// 
			// keyStringTypeComboBox
			// 
			keyStringTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			keyStringTypeComboBox.FormattingEnabled = true;
			resources.ApplyResources( keyStringTypeComboBox, StringTable.StringValue120() );
			keyStringTypeComboBox.Name = StringTable.StringValue120();
			keyStringTypeComboBox.SelectedIndexChanged += new EventHandler( OnKeyStringTypeChanged );
			// 
			// executeButton
			// 
			resources.ApplyResources( executeButton, StringTable.StringValue121() );
			executeButton.Name = StringTable.StringValue121();
			executeButton.UseVisualStyleBackColor = true;
			executeButton.Click += new EventHandler( Execute );
			// 
			// isUseParameterCheckBox
			// 
			resources.ApplyResources( isUseParameterCheckBox, StringTable.StringValue122() );
			isUseParameterCheckBox.Name = StringTable.StringValue122();
			isUseParameterCheckBox.UseVisualStyleBackColor = true;
			isUseParameterCheckBox.CheckedChanged += new EventHandler( OnCheckChanged2 );
			// 
			// isDoRebuildCheckBox
			// 
			resources.ApplyResources( isDoRebuildCheckBox, StringTable.StringValue123() );
			isDoRebuildCheckBox.Name = StringTable.StringValue123();
			isDoRebuildCheckBox.UseVisualStyleBackColor = true;
			isDoRebuildCheckBox.CheckedChanged += new EventHandler( OnCheckChanged );
			// 
			// sqlTextBox
			// 
			resources.ApplyResources( sqlTextBox, StringTable.StringValue124() );
			sqlTextBox.Name = StringTable.StringValue124();
			sqlTextBox.TextChanged += new EventHandler( Parse );
			sqlTextBox.KeyPress += new KeyPressEventHandler( OnKeyPress );
			// 
			// middleDisplay
			// 
			resources.ApplyResources( middleDisplay, StringTable.StringValue125() );
			middleDisplay.Name = StringTable.StringValue125();
			// 
			// mainLayoutPanel
			// 
			resources.ApplyResources( mainLayoutPanel, StringTable.StringValue126() );
			mainLayoutPanel.Controls.Add( middleDisplay, 0, 1 );
			mainLayoutPanel.Controls.Add( sqlLayoutPanel, 0, 0 );
			mainLayoutPanel.Controls.Add( bottomDisplay, 0, 2 );
			mainLayoutPanel.Controls.Add( dataGridView, 0, 3 );
			mainLayoutPanel.Name = StringTable.StringValue126();
			// 
			// bottomDisplay
			// 
			resources.ApplyResources( bottomDisplay, StringTable.StringValue127() );
			bottomDisplay.Name = StringTable.StringValue127();
			bottomDisplay.ReadOnly = true;
			// 
			// dataGridView
			// 
			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			resources.ApplyResources( dataGridView, StringTable.StringValue128() );
			dataGridView.Name = StringTable.StringValue128();
			dataGridView.RowHeadersVisible = false;
			dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler( CellFormatting );
			// 
			// SqlParserTestForm
			// 
			resources.ApplyResources( this, StringTable.StringValue129() );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add( mainLayoutPanel );
			this.Name = StringTable.StringValue130();
			sqlLayoutPanel.ResumeLayout( false );
			sqlLayoutPanel.PerformLayout();
			optionsPanel.ResumeLayout( false );
			optionsPanel.PerformLayout();
			mainLayoutPanel.ResumeLayout( false );
			mainLayoutPanel.PerformLayout();
			((ISupportInitialize)dataGridView).EndInit();
			this.ResumeLayout( false );
		}
	}
}
