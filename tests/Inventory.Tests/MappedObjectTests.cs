using System.Collections.Generic;
using System.Data;
using DataAccess;
using Expressions;
using Mapping;
using Npgsql;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    public class MappedObjectTests
    {
        public class Device
        {
            [ColumnMap("Id", true)] public int Id;
            [ColumnMap("Name")] public string Name { get; set; }
        }

        private class DeviceView : DataViewCollection<int, Device>
        {
            public DeviceView(DataView rows, DbSession session) : base(rows, session) { }
        }

        private class DeviceList : MappedCollection<int, Device>
        {
            public DeviceList(DbSession session) : base(session, "Device") { }
        }

        /// <summary>
        /// Loaded from PostgreSQL through the rewritten column descriptions; the save renders an
        /// UPDATE with hidden operators, which the server rejects.
        /// </summary>
        [Fact]
        public void DataViewCollection_LoadsChangesAndSavesThroughTheTable()
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.Session.ExecuteNonQuery(new TextStatement("INSERT INTO \"Device\" VALUES (1, 'a'), (2, 'b')"));
                SqlStatementParser parser = new SqlStatementParser();
                parser.Parse("SELECT id, name FROM device");
                ColumnDefinitionCollection columns;
                db.Session.RewriteStatementWithFilter(parser.SqlRootNode[0], out columns);
                DataTable table = DbSession.ReadDataTable(db.Session.QueryReaderCore(new TextStatement("SELECT \"Id\", \"Name\" FROM \"Device\" ORDER BY 1"), columns), db.Session);

                DeviceView devices = new DeviceView(table.DefaultView, db.Session);
                Assert.Equal("b", devices.FindByKey(2).Name);
                devices.FindByKey(2).Name = "c";
                devices.Add(new Device { Id = 3, Name = "d" });
                devices.Remove(devices.FindByKey(1));

                PostgresException error = Assert.Throws<PostgresException>(() => devices.Save());
                Assert.Equal("delete from \"Device\" where \"Id\"GetText7gettext1101GetText7", error.Data["GetText20"]);
                Assert.Equal(new object[] { 2, "c" }, table.Rows[1].ItemArray);
                Assert.Equal(new[] { DataRowState.Deleted, DataRowState.Modified, DataRowState.Added }, new[] { table.Rows[0].RowState, table.Rows[1].RowState, table.Rows[2].RowState });
            }
        }

        [Fact]
        public void MappedCollection_LoadsFromASourceAndSavesItsChanges()
        {
            using (TestDatabase db = new TestDatabase())
            {
                DeviceList devices = new DeviceList(db.Session);
                Dictionary<string, object>[] source = { new Dictionary<string, object> { { "Id", 1 }, { "Name", "a" } }, new Dictionary<string, object> { { "Id", 2 }, { "Name", "b" } } };
                devices.LoadFrom(source, (entry, column) => ((Dictionary<string, object>)entry)[column], null);
                Assert.Equal("b", devices.GetItem(2).Name);

                devices.GetItem(2).Name = "c";
                devices.MarkModified(devices.GetItem(2));
                Assert.Equal("update \"Device\" set \"Name\" = 'c' where \"Id\"GetText7gettext1102GetText7", Rejected(devices));
                devices.Add(new Device { Id = 3, Name = "d" });
                devices.RemoveAt(0);
                Assert.Equal("delete from \"Device\" where \"Id\"GetText7gettext1101GetText7", Rejected(devices));
            }
        }

        [Fact]
        public void MappedCollection_AnItemRemovedAndAddedAgainBeforeSavingIsInserted()
        {
            using (TestDatabase db = new TestDatabase())
            {
                DeviceList devices = new DeviceList(db.Session);
                Device device = new Device { Id = 3, Name = "d" };
                devices.Add(device);
                devices.Remove(device);
                devices.Add(device);
                Assert.Equal("insert into \"Device\" (\"Name\"GetText17\"Id\") values ('d'GetText173)", Rejected(devices));
            }
        }

        private static string Rejected(DeviceList devices)
        {
            return (string)Assert.Throws<PostgresException>(() => devices.SaveChanges()).Data["GetText20"];
        }
    }
}
