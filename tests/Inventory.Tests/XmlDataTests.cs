using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using App.Storage.Xml;
using DataAccess;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Element and attribute names are hidden accessors, written and read through the same ones.
    /// Dates, booleans, GUIDs and binary values are formatted by hidden format strings, so these
    /// rows hold numbers and text only.
    /// </summary>
    public class XmlDataTests
    {
        [Fact]
        public void Rows_AreWrittenAsXmlAndReadBack()
        {
            DataTable table = new DataTable("Device");
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            table.Rows.Add(1, "a\u0001b", 12.000m);
            table.Rows.Add(2, "skipped", 1m);
            table.Rows.Add(3, null, 2.5m);

            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
                XmlDataSerializer.WriteRows(writer, table, row => (int)row["Id"] != 2, null);

            List<string> read = new List<string>();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
                XmlDataSerializer.ReadRows(reader,
                    (index, total, flagged) => read.Add("row " + index + "/" + total + (flagged ? " flagged" : "")),
                    (name, value, keep) => read.Add(name + "=" + value),
                    () => read.Add("end"));

            Assert.Equal(new[] { "row 0/2", "id=1", "name=a?b", "price=12", "end", "row 1/2", "id=3", "price=2.5", "end" }, read);
        }

        [Fact]
        public void Sanitizing_KeepsCharactersOutsideTheBasicPlane()
        {
            Assert.Equal("a\U0001F600b?", XmlHelpers.SanitizeXmlString("a\U0001F600b\uD800"));
        }
    }
}
