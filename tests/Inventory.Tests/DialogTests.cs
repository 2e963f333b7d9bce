using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using App.DeviceTree;
using App.Explorer;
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
    }
}
