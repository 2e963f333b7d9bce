using System;
using System.Collections.Generic;
using System.IO;
using App.Bootstrap;
using Reporting;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The three report writers over a node tree. A node's columns and rows come from its report
    /// definition, loaded from the database (see OptionTreeTests), so these nodes have none.
    /// </summary>
    [Collection("App services")]
    public class ReportJobTests
    {
        /// <summary>
        /// The HTML report makes its resource folder, then opens its main page under a relative
        /// folder that is a hidden string; the archive form is chosen by a hidden extension. The
        /// PDF report builds its page header and footer and stops when the PDF is written (the
        /// title entry's key is hidden, see ReportTests). The CSV of a node without rows is empty.
        /// </summary>
        [Fact]
        public void Reports_AreWrittenFromANodeTreeUpToTheirHiddenNames()
        {
            AppServices.Start(null);
            DataNode root = new DataNode();
            DataNode devices = new DataNode();
            devices.SetParent(root);
            IList<INode> nodes = new List<INode> { devices };

            Assert.Throws<DirectoryNotFoundException>(() => new ReportGenerator().Print(nodes, "Devices", Path.Combine(AppServices.Folder, "report.html")));
            Assert.True(Directory.Exists(Path.Combine(AppServices.Folder, "report")));

            Assert.Contains("PDF name", Assert.ThrowsAny<ArgumentException>(() => new ReportPrinter().PrintToStream(nodes, "Devices", 10, new MemoryStream())).Message);

            using (StreamWriter csv = new StreamWriter(new MemoryStream()))
            {
                new CsvWriter(devices).WriteCsv(csv);
                csv.Flush();
                Assert.Equal(0, csv.BaseStream.Length);
            }
        }
    }
}
