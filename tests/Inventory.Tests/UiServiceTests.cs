using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Filtering;
using ComponentFactory.Krypton.Toolkit;
using DataAccess;
using Expressions;
using Renlaza.FXWF;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    [RegisteredName("Tests.NamedWindow")]
    public class NamedWindow : Form
    {
    }

    /// <summary>
    /// The 005 windows under the X display, with GuiAbstractionWF registered as the UI service.
    /// Texts read through hidden accessors are the accessors' own names.
    /// </summary>
    [Collection("App services")]
    public class UiServiceTests
    {
        public UiServiceTests()
        {
            Singleton<PathResolver>.SetFactory(() => new PathResolver());
            Singleton<StringLocalizer>.SetFactory(() => new StringLocalizer(CultureInfo.InvariantCulture));
            Singleton<StringLocalizer>.GetInstance();
            GuiAbstractionWF.Register();
        }

        [Fact]
        public void CreateWindow_FindsTheFormByItsRegisteredName()
        {
            using (Form window = (Form)Singleton<b.ErrorReporter>.GetInstance().A("Tests.NamedWindow"))
                Assert.IsType<NamedWindow>(window);
        }

        [Fact]
        public void FilterGrid_BuildsTheExpressionFromItsRows()
        {
            using (FilterGrid filter = new FilterGrid())
            {
                TreeItemCollection properties = new TreeItemCollection();
                properties.Add(new TreeItem("a", ColumnDataType.TextType, "A", null, null));
                properties.Add(new TreeItem("b", ColumnDataType.DateType, "B", null, null));
                filter.SetRootNode(properties);
                filter.IconList = new ImageList();
                filter.SetDataSource(null);
                DataTable rows = (DataTable)((DataGridView)typeof(FilterGrid).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(filter)).DataSource;

                // Columns: join, "(", property, operator, value, ")". A text property starts as
                // "contains" its default text; a second row closes more brackets than are open.
                DataRow first = rows.NewRow();
                first[2] = "a";
                first[1] = 1;
                rows.Rows.Add(first);
                DataRow second = rows.NewRow();
                second[0] = FilterJoin.Or;
                second[2] = "b";
                second[3] = App.Filtering.FilterOperator.IsEmpty;
                second[5] = 3;
                rows.Rows.Add(second);

                Assert.Equal(App.Filtering.FilterOperator.Contains, (App.Filtering.FilterOperator)first[3]);
                Assert.Equal("(a GetString272 'GetString265GetString259GetString265'GetString268b GetString269)", filter.GetSourceName());
            }
        }

        [Fact]
        public void PaletteSelector_RestoresTheSavedColourScheme()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Singleton<b.SettingsKeys>.Reset();
            Singleton<b.SettingsKeys>.SetFactory(() => new b.SettingsKeys(file));
            PaletteSelector first = new PaletteSelector();
            KeyValuePair<string, KryptonPalette> black = (KeyValuePair<string, KryptonPalette>)first.GetPalettes()[2];
            first.ApplyPalette(black);

            Singleton<b.SettingsKeys>.Reset();
            Assert.Equal(black.Key, new PaletteSelector().GetCurrentPalette().Key);

            // A scheme listed after the default one is restored too.
            KeyValuePair<string, KryptonPalette> sparkle = (KeyValuePair<string, KryptonPalette>)first.GetPalettes()[7];
            first.ApplyPalette(sparkle);
            Singleton<b.SettingsKeys>.Reset();
            Assert.Equal(sparkle.Key, new PaletteSelector().GetCurrentPalette().Key);
            File.Delete(file);
        }

        /// <summary>
        /// A key whose texts are all for cultures outside the localizer's culture chain is shown
        /// as the key itself.
        /// </summary>
        [Fact]
        public void Translate_KeyWithoutATextInTheCultureChainIsTheKey()
        {
            StringLocalizer localizer = new StringLocalizer(CultureInfo.InvariantCulture);
            ResourceGroup group = new ResourceGroup("K");
            group.Values.Add(new ResourceValue { Culture = "de", Text = "K de" });
            ((NamedItemCollection)typeof(StringLocalizer).GetField("strings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(localizer)).Add(group);
            Task<string> translated = Task.Run(() => localizer.Translate("«K»"));
            Assert.True(translated.Wait(5000));
            Assert.Equal("K", translated.Result);
        }

        [Fact]
        public void PrintPreviewForm_PreviewsTheReportAndKeepsThePageInRange()
        {
            using (PrintPreviewForm preview = new PrintPreviewForm())
            {
                preview.Show();
                // The report's page size is in millimetres, the preview's in points.
                PdfSharp.Forms.PagePreview page = (PdfSharp.Forms.PagePreview)typeof(PrintPreviewForm).GetField("pagePreview", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);
                Assert.Equal(preview.Document.PageSize().Width / 25.4 * 72, page.PageSize.Width, 6);
                Assert.Equal(preview.Document.ComputePageCount(), preview.PageCount);
                preview.PageNumber = preview.PageCount + 5;
                preview.UpdatePageDisplay();
                Assert.Equal(preview.PageCount, preview.PageNumber);
                preview.Close();
            }
        }
    }
}
