using System;
using System.Windows.Forms;
using DataAccess;
using Sql;

namespace Renlaza.Inventory
{
	/// <summary>
	/// Lets the user edit a database connection: provider, SQL dialect, data source, catalog, user,
	/// password and integrated security. OK writes the fields into the configuration, connects with
	/// it and hands the session to the validating function; the dialog closes with OK only when
	/// the connection opens and the function accepts it, and otherwise stays open (a connection
	/// error is shown). The labels are the names of the settings.
	/// </summary>
	public class ConnectionDialog : Form
	{
		private ConnectionSettings configuration;
		private Predicate<DbSession> validating;
		private readonly ComboBox provider = new ComboBox();
		private readonly ComboBox dialect = new ComboBox();
		private readonly TextBox dataSource = new TextBox();
		private readonly TextBox catalog = new TextBox();
		private readonly TextBox userId = new TextBox();
		private readonly TextBox password = new TextBox();
		private readonly CheckBox integratedSecurity = new CheckBox();

		public ConnectionDialog()
		{
			Text = nameof(ConnectionDialog);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			provider.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (object value in Enum.GetValues(typeof(DatabaseProvider)))
				provider.Items.Add(value);
			dialect.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (object value in Enum.GetValues(typeof(ProviderKind)))
				dialect.Items.Add(value);
			password.UseSystemPasswordChar = true;
			integratedSecurity.Text = nameof(ConnectionSettings.IntegratedSecurity);
			TableLayoutPanel layout = new TableLayoutPanel();
			layout.ColumnCount = 2;
			layout.Dock = DockStyle.Fill;
			layout.AutoSize = true;
			AddRow(layout, nameof(ConnectionSettings.ProviderType), provider);
			AddRow(layout, nameof(ConnectionSettings.SqlDialect), dialect);
			AddRow(layout, nameof(ConnectionSettings.DataSource), dataSource);
			AddRow(layout, nameof(ConnectionSettings.Catalog), catalog);
			AddRow(layout, nameof(ConnectionSettings.UserId), userId);
			AddRow(layout, nameof(ConnectionSettings.Password), password);
			AddRow(layout, string.Empty, integratedSecurity);
			Button ok = new Button();
			ok.Text = DialogResult.OK.ToString();
			ok.Click += OnOk;
			Button cancel = new Button();
			cancel.Text = DialogResult.Cancel.ToString();
			cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.AutoSize = true;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(layout);
			Controls.Add(buttons);
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		private static void AddRow(TableLayoutPanel layout, string caption, Control field)
		{
			Label label = new Label();
			label.Text = caption;
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			field.Width = 240;
			layout.Controls.Add(label);
			layout.Controls.Add(field);
		}

		public void SetConnectionConfiguration(ConnectionSettings value)
		{
			configuration = value ?? new ConnectionSettings();
			provider.SelectedItem = configuration.ProviderType;
			dialect.SelectedItem = configuration.SqlDialect;
			dataSource.Text = configuration.DataSource;
			catalog.Text = configuration.Catalog;
			userId.Text = configuration.UserId;
			password.Text = configuration.Password;
			integratedSecurity.Checked = configuration.IntegratedSecurity;
		}

		public void SetValidating(Predicate<DbSession> value)
		{
			validating = value;
		}

		private void OnOk(object sender, EventArgs e)
		{
			if (configuration == null)
				configuration = new ConnectionSettings();
			configuration.ProviderType = (DatabaseProvider)provider.SelectedItem;
			configuration.SqlDialect = (ProviderKind)dialect.SelectedItem;
			configuration.DataSource = dataSource.Text;
			configuration.Catalog = catalog.Text;
			configuration.UserId = userId.Text;
			configuration.Password = password.Text;
			configuration.IntegratedSecurity = integratedSecurity.Checked;
			try
			{
				using (DatabaseManager manager = new DatabaseManager(configuration))
				{
					if (validating != null && !validating(manager.Primary))
						return;
				}
			}
			catch (Exception error)
			{
				MessageBox.Show(this, error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
