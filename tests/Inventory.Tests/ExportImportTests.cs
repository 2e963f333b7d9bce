using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.Import;
using App.Storage.Xml;
using Expressions;
using ICSharpCode.SharpZipLib.BZip2;
using Npgsql;
using Reporting;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Backup export and import, and the rule import. The tables they read first (the object list,
    /// the master database's rules) have hidden names, so they are not in the schema; the rewriter
    /// then refreshes the schema from the server through a hidden query, which the server rejects.
    /// </summary>
    [Collection("App services")]
    public class ExportImportTests
    {
        private static ProgressReporter Progress()
        {
            return new ProgressReporter((percent, top, bottom) => false);
        }

        private static void AssertStopsAtTheSchemaRefresh(Action job)
        {
            SchemaException error = Assert.Throws<SchemaException>(job);
            Assert.Equal("GetText230", Assert.IsType<PostgresException>(error.InnerException).Statement.SQL);
        }

        /// <summary>
        /// The export opens a session of its own, starts the BZip2 writer thread on a file beside
        /// the target and stops at its first query; the partial file is removed and the old backup
        /// is left as it was.
        /// </summary>
        [Fact]
        public void Export_LeavesTheOldBackupWhenItStops()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                string path = Path.Combine(AppServices.Folder, "backup.xml.bz2");
                File.WriteAllText(path, "old");
                AssertStopsAtTheSchemaRefresh(() => new DatabaseExporter().Export(path, true, Progress()));
                // Without a progress reporter it runs up to the same stop.
                AssertStopsAtTheSchemaRefresh(() => new DatabaseExporter().Export(path, true, null));
                Assert.Equal("old", File.ReadAllText(path));
                Assert.False(File.Exists(path + "bB"));
            }
        }

        /// <summary>
        /// The export's pipe between the XML writer and the compressing thread: an error set by
        /// either side wakes the other side blocked on it, which then throws that error.
        /// </summary>
        [Fact]
        public void ExportPipe_AnErrorWakesTheBlockedSide()
        {
            BufferedPipeStream toReader = new BufferedPipeStream(4);
            Task<int> reader = Task.Run(() => toReader.Read(new byte[4], 0, 4));
            Thread.Sleep(200);
            toReader.SetError(new IOException("writer"));
            toReader.CloseWriting(false);
            Assert.Equal("writer", Assert.Throws<AggregateException>(() => reader.Wait(5000)).InnerException.Message);

            BufferedPipeStream toWriter = new BufferedPipeStream(4);
            toWriter.Write(new byte[4], 0, 4);
            Task writer = Task.Run(() => toWriter.Write(new byte[4], 0, 4));
            Thread.Sleep(200);
            toWriter.SetError(new IOException("reader"));
            Assert.Equal("reader", Assert.Throws<AggregateException>(() => writer.Wait(5000)).InnerException.Message);

            // A writer that has written everything and waits for the reader to finish.
            BufferedPipeStream toClosing = new BufferedPipeStream(4);
            toClosing.Write(new byte[4], 0, 4);
            Task closing = Task.Run(() => toClosing.CloseWriting(true));
            Thread.Sleep(200);
            toClosing.SetError(new IOException("reader"));
            Assert.True(closing.Wait(5000));
        }

        /// <summary>
        /// The import counts the stored objects before it opens the file, so it stops before the
        /// file is read, and the refusal of a file from a newer build is not reached.
        /// </summary>
        [Fact]
        public void Import_StopsAtTheStoredObjectCountBeforeReadingTheFile()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                AssertStopsAtTheSchemaRefresh(() => new ConfigImporter().Import(Path.Combine(AppServices.Folder, "none.xml"), default(LoadState), null, true));
            }
        }

        /// <summary>
        /// An imported report definition is read under its own name, which its saved user layout
        /// is looked up by.
        /// </summary>
        [Fact]
        public void ReportDefinition_FromARowKeepsTheRowsName()
        {
            AppServices.Start(null);
            System.Data.DataTable table = new System.Data.DataTable();
            foreach (string column in new[] { "y", "v", "BT", "Bt" })
                table.Columns.Add(column);
            table.Rows.Add("Devices", null, null, "<BL/>");
            Assert.Equal("Devices", ReportDefinition.CreateFromRow(table.Rows[0]).Name);
        }

        /// <summary>
        /// The file's tables start at lines opening with a two-character marker, a hidden string that
        /// the stand-in (its own name) cannot match, so the file is read through both passes and no
        /// table is found. A file with another header is refused.
        /// </summary>
        [Fact]
        public void ImportFile_ReadsTheBZip2FileAndRefusesAnotherHeader()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                DatabaseImporter importer = new DatabaseImporter(db.Session);
                importer.ImportFile(Compressed("FileHeader\t1\nTableMarker\t0\nPROPERTYNAME\n\n"), Progress());

                Assert.Equal("InvalidFileMessage", Assert.Throws<FormattedException2>(() => importer.ImportFile(Compressed("RULES\t1\n"), Progress())).Message);
                AssertStopsAtTheSchemaRefresh(() => importer.ImportAll(Progress()));
            }
        }

        private static string Compressed(string text)
        {
            string path = Path.Combine(AppServices.Folder, Guid.NewGuid().ToString("N") + ".bz2");
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (Stream file = new BZip2OutputStream(File.Create(path)))
                file.Write(bytes, 0, bytes.Length);
            return path;
        }
    }
}
