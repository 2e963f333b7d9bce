using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.DeviceTree;
using App.Devices;
using App.Explorer;
using App.LinkGrid;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Renlaza.FXWF;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The 002 dialogs as the 003 handlers open them: by registered name through the UI service,
    /// seen through the 003 interfaces, filled, shown and accepted with their OK button.
    /// </summary>
    [Collection("App services")]
    public class DialogTests
    {
        public DialogTests()
        {
            Singleton<PathResolver>.SetFactory(() => new PathResolver());
            Singleton<StringLocalizer>.SetFactory(() => new StringLocalizer(CultureInfo.InvariantCulture));
            GuiAbstractionWF.Register();
        }

        private static T Open<T>(string name)
        {
            T dialog = (T)Singleton<b.ErrorReporter>.GetInstance().CreateWindow(name);
            ((Form)(object)dialog).Show();
            return dialog;
        }

        private static Control Field(object dialog, string name)
        {
            return (Control)dialog.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

        [Fact]
        public void JournalDialog_OkKeepsTheEntryDateAndNoDueDate()
        {
            IDated editor = (IDated)Singleton<b.ErrorReporter>.GetInstance().CreateWindow("JournalDialog");
            using ((Form)editor)
            {
                editor.Title = "pc1";
                editor.Created = new DateTime(2020, 5, 6, 7, 8, 9);
                editor.Expires = null;
                editor.Note = "note";
                ((Form)editor).Show();
                ((Button)Field(editor, "okButton")).PerformClick();

                Assert.Equal(DialogResult.OK, ((Form)editor).DialogResult);
                // The entry date comes back as the picker shows it: the date only.
                Assert.Equal(new DateTime(2020, 5, 6), editor.Created);
                Assert.Null(editor.Expires);
                Assert.Equal("note", editor.Note);
            }
        }

        [Fact]
        public void ScanGroupControlUserDialog_OkEncryptsTheNewPassword()
        {
            IToolbarEntry settings = (IToolbarEntry)Singleton<b.ErrorReporter>.GetInstance().CreateWindow("ScanGroupControlUserDialog");
            using ((Form)settings)
            {
                settings.Title = "admin";
                ((Form)settings).Show();
                Field(settings, "kPasswordTextBox").Text = "secret";
                ((Button)Field(settings, "kOkButton")).PerformClick();

                Assert.Equal(DialogResult.OK, ((Form)settings).DialogResult);
                Assert.Equal("admin", settings.Title);
                Assert.True(settings.IsVisible);
                Assert.Equal("secret", Helpers.DecryptText(settings.Tooltip, StringTable.ScanCredentialKey()));
            }
        }

        [Fact]
        public void DocumentsLinkDialog_OkReturnsThePathAsTheName()
        {
            INamedValue input = Open<INamedValue>("DocumentsLinkDialog");
            using ((Form)input)
            {
                Field(input, "pathTextBox").Text = @"\\server\share\manual.pdf";
                ((Button)Field(input, "okButton")).PerformClick();

                Assert.Equal(DialogResult.OK, ((Form)input).DialogResult);
                Assert.Equal(@"\\server\share\manual.pdf", input.Name);
            }
        }

        [Fact]
        public void LicensePackDialog_ShowsThePackAndOkStopsAtTheLookups()
        {
            LicensePack pack = new LicensePack { Id = Guid.NewGuid(), Amount = 4, PurchaseDate = new DateTime(2020, 1, 2), Comment = "note" };
            IOptionsHost dialog = (IOptionsHost)Singleton<b.ErrorReporter>.GetInstance().CreateWindow("LMLicensePackDialog");
            using ((Form)dialog)
            {
                dialog.Options = pack;
                ((Form)dialog).Show();
                Assert.Equal(4, ((NumericUpDown)Field(dialog, "quantityUpDown")).Value);
                Assert.True(((DateTimePicker)Field(dialog, "purchaseDatePicker")).Checked);
                Assert.Equal(new DateTime(2020, 1, 2), ((DateTimePicker)Field(dialog, "purchaseDatePicker")).Value);
                Assert.Equal("note", Field(dialog, "notesTextBox").Text);

                // OK reads the pack type first, from a lookup nothing in the recovered code fills
                // (and whose value member is a hidden name): it stops there, the pack unchanged.
                ((NumericUpDown)Field(dialog, "quantityUpDown")).Value = 5;
                Assert.NotNull(Record.Exception(() => ((Button)Field(dialog, "okButton")).PerformClick()));
                Assert.Equal(DialogResult.None, ((Form)dialog).DialogResult);
                Assert.Equal(4, pack.Amount);
            }
        }

        [Fact]
        public void SoftwareRulesDialog_OkGivesAlternateRulesOneBitEachAndTheLastTheRest()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                GuiAbstractionWF.Register();
                db.AddTables("<table name=\"RL_SOFTWARERULES\"><column name=\"PRODUCTID\" type=\"uniqueid\" nullable=\"false\"/><column name=\"SOFTWAREINDEX\" type=\"uniqueid\" nullable=\"false\"/>"
                    + "<column name=\"EXISTRULE\" type=\"integer\" nullable=\"false\"/><column name=\"NOTEXISTRULE\" type=\"integer\" nullable=\"false\"/></table>");
                Guid product = Guid.NewGuid();
                SoftwareRuleTable rules = new SoftwareRuleTable(db.Session);
                // Three alternate rules (as Add Alt leaves them) and one plain rule.
                foreach (int exist in new[] { 1, 65536, 1, 1 })
                    rules.Add(new SoftwareRule { ProductId = product, SoftwareIndex = Guid.NewGuid(), ExistRule = exist });
                IEntityRecord editor = (IEntityRecord)Singleton<b.ErrorReporter>.GetInstance().CreateWindow("LMSoftwareRulesDialog");
                Exception stop = null;
                ThreadExceptionEventHandler record = (sender, e) => stop = e.Exception;
                Application.ThreadException += record;
                // Where loading stops, the error handler a snap-in start left in this process
                // shows its error dialog: it is closed as a user would.
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += delegate
                {
                    foreach (Form form in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Form>(Application.OpenForms)))
                        if (form.Modal && !form.InvokeRequired)
                        {
                            form.DialogResult = DialogResult.Cancel;
                            form.Close();
                        }
                };
                closer.Start();
                try
                {
                    using ((Form)editor)
                    {
                        editor.Document = rules;
                        editor.Identifier = product;
                        ((Form)editor).Show();
                        // Loading stops at the software list: its query is a hidden whole statement.
                        Assert.IsType<DataException>(stop);
                        Assert.Equal(4, ((DataGridView)Field(editor, "mNewSRLDGV")).Rows.Count);
                        ((Button)Field(editor, "mOkButton")).PerformClick();

                        Assert.Equal(DialogResult.OK, ((Form)editor).DialogResult);
                        Assert.Equal(new[] { 1, 65536, 2, 4 | 65528 }, System.Linq.Enumerable.Select(rules, rule => rule.ExistRule));
                    }
                }
                finally
                {
                    closer.Dispose();
                    Application.ThreadException -= record;
                }
            }
        }

        [Fact]
        public void ScanGroupSshUserDialog_OkKeepsTheKeyAndEncryptsPasswordWithPassphrase()
        {
            string key = Path.GetTempFileName();
            File.WriteAllText(key + StringTable.GetString559(), "");
            IMenuEntry user = (IMenuEntry)Singleton<b.ErrorReporter>.GetInstance().CreateWindow("ScanGroupControlSshUserDialog");
            try
            {
                using ((Form)user)
                {
                    ((Form)user).Show();
                    Field(user, "usernameTextBox").Text = "root";
                    Field(user, "passwordTextBox").Text = "secret";
                    ((CheckBox)Field(user, "usePrivateKeyCheckBox")).Checked = true;
                    Field(user, "privateKeyTextBox").Text = key;
                    Field(user, "passphraseTextBox").Text = "phrase";
                    ((Button)Field(user, "okButton")).PerformClick();

                    Assert.Equal(DialogResult.OK, ((Form)user).DialogResult);
                    Assert.Equal("root" + StringTable.GetString557() + key, user.Caption);
                    Assert.Equal("secret" + StringTable.GetString557() + "phrase", Helpers.DecryptText(user.Hint, StringTable.ScanCredentialKey()));
                }
            }
            finally
            {
                File.Delete(key);
                File.Delete(key + StringTable.GetString559());
            }
        }

        [Fact]
        public void CredentialsDialog_SaveHandsTheAccountToTheHomePageCheck()
        {
            // As the home page opens it, with its own check of the account.
            CredentialsDialog dialog = new CredentialsDialog();
            dialog.SetValidator((Func<string, string, bool>)Delegate.CreateDelegate(typeof(Func<string, string, bool>),
                typeof(RootPage).GetMethod("ValidateCredentials", BindingFlags.NonPublic | BindingFlags.Static)));
            using (dialog)
            {
                dialog.Show();
                Field(dialog, "m_KryptonTextBox_UserName").Text = "domain" + StringTable.GetString42() + "web";
                Field(dialog, "m_KryptonTextBox_Password").Text = "secret";
                // The fields are swapped as shipped: the button labelled Save is btn_Cancel.
                ((Button)Field(dialog, "btn_Cancel")).PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal("domain" + StringTable.GetString42() + "web", dialog.GetUserName());
                Assert.Equal("secret", dialog.GetPassword());
            }
        }

        [Fact]
        public void ParametersDialog_OkStoresTheRemoteAccessSettingsTheHomePageReads()
        {
            AppServices.Start(null);
            GuiAbstractionWF.Register();
            using (ParametersDialog dialog = new ParametersDialog())
            {
                dialog.Show();
                ((CheckBox)Field(dialog, "enabledCheck")).Checked = true;
                ((TextBox)Field(dialog, "usersTextBox")).Lines = new[] { " alice ", "", "bob" };
                ((Button)Field(dialog, "okButton")).PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Services.AccessSettings settings = (Services.AccessSettings)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString718(), typeof(Services.AccessSettings));
                Assert.True(settings.Enabled);
                Assert.Equal(new[] { "alice", "bob" }, settings.Users);
            }
        }
    }
}
