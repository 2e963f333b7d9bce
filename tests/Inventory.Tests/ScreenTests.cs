using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using App.Bootstrap;
using App.DeviceTree;
using App.Devices;
using App.LinkGrid;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Renlaza.FXWF;
using Reporting;
using ScanGroups;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The 002 screens opened as their callers open them (by registered name through the UI
    /// service, or made and filled where nothing in the code opens them), worked through their
    /// own handlers, with what the caller reads back checked.
    /// </summary>
    [Collection("App services")]
    public class ScreenTests
    {
        public ScreenTests()
        {
            AppServices.Start(null);
            Singleton<PathResolver>.SetFactory(() => new PathResolver());
            Singleton<StringLocalizer>.SetFactory(() => new StringLocalizer(CultureInfo.InvariantCulture));
            GuiAbstractionWF.Register();
        }

        private static T Member<T>(object screen, string name)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = screen.GetType().GetField(name, flags);
            return (T)(field != null ? field.GetValue(screen) : screen.GetType().GetProperty(name, flags).GetValue(screen));
        }

        [Fact]
        public void ScheduleSettingsForm_OkWritesTheDaysTheTimeAndTheChosenScanGroups()
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.AddTables("<table name=\"RS_SCANGROUPS\"><column name=\"ID\" type=\"uniqueid\"/><column name=\"NAME\" type=\"string\"/><column name=\"DESCRIPTION\" type=\"text\"/><column name=\"ARGUMENTS\" type=\"text\"/></table>");
                AppServices.Start(db.Manager);
                // The program's registry loads through a rendered query (hidden keywords stop it);
                // an unloaded one is filled here instead.
                Singleton<ScanGroupRegistry>.SetFactory(() => new ScanGroupRegistry());
                ScanJob2 office = new ScanJob2 { Name = "office" };
                ScanJob2 lab = new ScanJob2 { Name = "lab" };
                Singleton<ScanGroupRegistry>.GetInstance().Add(office);
                Singleton<ScanGroupRegistry>.GetInstance().Add(lab);
                ScheduleSettings schedule = new ScheduleSettings { TimeOfDay = new TimeSpan(7, 30, 0) };
                schedule.DaysOfWeek.Add(DayOfWeek.Monday);
                schedule.ScanGroupIds.Add(office.Id);

                using (ScheduleSettingsForm form = new ScheduleSettingsForm { Schedule = schedule })
                {
                    form.Show();
                    // The grid's columns bind through hidden property names, so its ticks are
                    // not shown; the rows behind it keep the ticks the schedule gave.
                    Assert.Equal(2, Member<DataGridView>(form, "dgSGroups").Rows.Count);
                    Assert.True(Member<RadioButton>(form, "chkOnlySelected").Checked);
                    Assert.True(Member<CheckBox>(form, "weekdayMonday").Checked);
                    Member<CheckBox>(form, "weekdayMonday").Checked = false;
                    Member<CheckBox>(form, "weekdayFriday").Checked = true;
                    Member<Button>(form, "btnOk").PerformClick();

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                Assert.Equal("Friday", string.Join(",", schedule.DaysOfWeek));
                Assert.Equal(new TimeSpan(7, 30, 0), schedule.TimeOfDay);
                Assert.Equal<Guid>(new[] { office.Id }, schedule.ScanGroupIds);
            }
        }

        [Fact]
        public void ScanResultDialog_ReloadShowsTheEventUntilOk()
        {
            // As 003 ExplorerHandler does: by name, as IItemSource, Source then Reload, which
            // shows the dialog when the result has no article to open.
            IItemSource view = (IItemSource)Singleton<b.ErrorReporter>.GetInstance().CreateWindow("ScanResultAndEventDialog");
            using ((Form)view)
            {
                view.Source = new ScanResultModel { EventName = "disk full", EventSeverity = "error", Actionname = "check", ProcessResult = "result", ProcessDetails = "details" };
                Timer ok = new Timer { Interval = 200 };
                string shown = null;
                ok.Tick += delegate
                {
                    ok.Stop();
                    shown = Member<Control>(view, "lActionname").Text + "/" + Member<Control>(view, "lModel").Text + "/" + Member<Control>(view, "txtdetails").Text.Replace(Environment.NewLine, " ");
                    Member<Button>(view, "btnClose").PerformClick();
                };
                ok.Start();
                view.Reload();

                Assert.Equal(DialogResult.OK, ((Form)view).DialogResult);
                Assert.Equal("disk full/error/result details ", shown);
            }
        }

        [Fact]
        public void EntryEditorForm_OkWritesTheEditedCommandIntoTheEntry()
        {
            ActionItem entry = new ActionItem { Label = "ping", Command = "/bin/ping", Arguments = "%ip%", Icon = "PING" };
            using (EntryEditorForm editor = new EntryEditorForm { Entry = entry })
            {
                editor.Show();
                Assert.Equal("ping", Member<Control>(editor, "nameTextBox").Text);
                Member<Control>(editor, "nameTextBox").Text = " trace ";
                Member<Control>(editor, "argumentsTextBox").Text = "-c 1 %ip%";
                Member<Button>(editor, "acceptButton").PerformClick();

                Assert.Equal(DialogResult.OK, editor.DialogResult);
            }
            Assert.Equal("trace", entry.Label);
            Assert.Equal("/bin/ping", entry.Command);
            Assert.Equal("-c 1 %ip%", entry.Arguments);
            Assert.Equal("PING", entry.Icon);
        }

        /// <summary>
        /// The licence product panel keeps its right part 200 pixels wide; in a narrower pane the
        /// layout still goes through.
        /// </summary>
        [Fact]
        public void LicenseProductPanel_LaysOutInAPaneNarrowerThanItsRightPart()
        {
            using (Form form = new Form { ClientSize = new Size(150, 300) })
            {
                LicenseProductPanel panel = new LicenseProductPanel { Dock = DockStyle.Fill };
                form.Controls.Add(panel);
                form.Show();
                panel.ApplyLayout();
                SplitContainer split = Member<SplitContainer>(panel, "splitContainer");
                Assert.Equal(split.Panel1MinSize, split.SplitterDistance);
            }
        }

        [Fact]
        public void VbSyntaxRichTextBox_ColoursStringsAndCommentsOfTheText()
        {
            using (Form form = new Form())
            {
                VbSyntaxRichTextBox script = new VbSyntaxRichTextBox();
                form.Controls.Add(script);
                form.Show();
                script.Text = "x = \"abc\" ' note";

                script.Select(5, 3);
                Assert.Equal(script.StringColor, script.SelectionColor);
                script.Select(11, 4);
                Assert.Equal(script.CommentColor, script.SelectionColor);
                script.Select(0, 1);
                Assert.Equal(Color.Black, script.SelectionColor);
            }
        }
    }
}
