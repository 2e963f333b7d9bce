/*
 * Holds one stored document row, either a link to an external path or embedded file bytes, and
 * moves those bytes between disk, database and an opened application. Create builds an unsaved
 * instance from a path, and Data can be read only after it is assigned or LoadData fetches it by
 * Id. Open launches a link directly; otherwise it loads the bytes, writes them to a new temporary
 * file and starts that file, and when the process exits it offers to save an edited file back
 * through DocumentRepository. Temporary paths go into a static list shared by all instances, and
 * each exit handler sweeps that list to delete the files.
 */
namespace App.Import
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using App.Bootstrap;
    using App.Storage.Xml;
    using DataAccess;
    using Expressions;
    using Sql;

    /// <summary>
    /// Documento.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Documentos temporários criados.
        /// </summary>
        private static List<string> documentosTemporarios =
            new List<string>();

        /// <summary>
        /// Set by the Data setter and by LoadData. While it is false the Data getter throws, so
        /// callers must load or assign bytes before reading them.
        /// </summary>
        private bool dataLoaded;

        private byte[] data;

        private Guid id;

        private Guid idAssociado;

        private string nomeDocumento;

        private string extensao;

        private bool isLink;

        private string caminhoFonte;

        /// <summary>
        /// Id do documento.
        /// </summary>
        [ColumnMap("ID", true)]
        public Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// ID do elemento a que está associado.
        /// </summary>
        [ColumnMap("ASSOCIATEDID")]
        public Guid AssociatedId
        {
            get { return this.idAssociado; }
            set { this.idAssociado = value; }
        }

        /// <summary>
        /// Nome.
        /// </summary>
        [ColumnMap("NAME")]
        public string Name
        {
            get { return this.nomeDocumento; }
            set { this.nomeDocumento = value; }
        }

        /// <summary>
        /// Extensão.
        /// </summary>
        [ColumnMap("EXTENSION")]
        public string Extension
        {
            get { return this.extensao; }
            set { this.extensao = value; }
        }

        /// <summary>
        /// É link.
        /// </summary>
        [ColumnMap("ISLINK")]
        public bool IsLink
        {
            get { return this.isLink; }
            set { this.isLink = value; }
        }

        /// <summary>
        /// Caminho fonte.
        /// </summary>
        [ColumnMap("ORIGINALPATH")]
        public string OriginalPath
        {
            get { return this.caminhoFonte; }
            set { this.caminhoFonte = value; }
        }

        /// <summary>
        /// Assigning any value, including null, marks the bytes as loaded. Create does this for
        /// links, so reading Data afterwards returns null instead of throwing.
        /// </summary>
        [ColumnMap("DATA")]
        public byte[] Data
        {
            get
            {
                if (!this.dataLoaded)
                {
                    throw new Exception(StringTable.Bx());
                }

                return this.data;
            }

            set
            {
                this.data = value;
                this.dataLoaded = true;
            }
        }

        /// <summary>
        /// Builds a select with an equality filter on Id and reads the first row of the result. It
        /// stores the byte column directly in the field, bypassing the setter, and then marks the
        /// data loaded.
        /// </summary>
        public void LoadData(DbSession da)
        {
            BinaryExpression operators = new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.o()), new ConstantValue(this.Id));
            using (IRowValues reader =
                da.QueryReader(QueryFactory.CreateSelect(
                    StringTable.BY(),
                    operators)))
            {
                reader.Advance();
                this.data = (byte[])((IDictionary<string, object>)reader)[StringTable.P()];
            }

            this.dataLoaded = true;
        }

        public void ClearData()
        {
            this.dataLoaded = false;
            this.Data = null;
        }

        /// <summary>
        /// Returns null when a large file is declined or any read fails. Otherwise it returns a new
        /// document with a fresh Id, which is not yet saved anywhere.
        /// </summary>
        public static Document Create(
            string path,
            bool isLink,
            Guid parentId)
        {
            using (Singleton<LoggerBase>.GetInstance().BeginScope())
            {
                Document document = new Document();
                document.Id = Guid.NewGuid();
                document.AssociatedId = parentId;
                // A link keeps the full path as both Name and OriginalPath and leaves Extension
                // unset.
                if (isLink)
                {
                    document.OriginalPath = path;
                    document.Name = path;
                    document.IsLink = true;
                    document.Data = null;
                }
                else
                {
                    // For example, a path ending in Report.PDF gives Name Report and Extension
                    // .pdf, with the extension lower-cased using the invariant culture.
                    document.Name = Path.GetFileNameWithoutExtension(path);
                    document.Extension = Path.GetExtension(path).ToLower(CultureInfo.InvariantCulture);
                    document.IsLink = false;
                    document.OriginalPath = path;
                    try
                    {
                        // The threshold is 100 × 1024 × 1024 = 104,857,600 bytes. Only larger
                        // files open a prompt, and any result other than Completed abandons the
                        // import. A missing file makes FileInfo.Length throw, which lands in the
                        // catch below.
                        if (new FileInfo(path).Length > 100 * 1024 * 1024 &&
                            Singleton<LoggerBase>.GetInstance().OpenSession(
                                AppBootstrap.FormatText(StringTable.By(), new object[0]),
                                AppBootstrap.FormatText(StringTable.BZ(), new object[0]),
                                ShareMode.Delete,
                                LoadPriority.Low)
                                != ProcessState.Completed)
                        {
                            return null;
                        }

                        document.Data = File.ReadAllBytes(path);
                    }
                    catch (Exception ex)
                    {
                        // Any failure from the size check or the read is reported with the
                        // exception message and the path, and no document is returned.
                        Singleton<LoggerBase>.GetInstance().OpenSession(
                            AppBootstrap.FormatText(StringTable.Bz(), new object[] { ex.Message, path }),
                            AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                            ShareMode.None,
                            LoadPriority.Normal);
                        return null;
                    }
                }

                return document;
            }
        }

        /// <summary>
        /// Links are handed straight to Process.Start. Other documents are copied to a temporary
        /// file first, because their bytes come from the database through LoadData.
        /// </summary>
        public void Open()
        {
            if (this.IsLink)
            {
                try
                {
                    Process.Start(this.OriginalPath);
                }
                catch (Exception ex)
                {
                    Singleton<LoggerBase>.GetInstance().OpenSession(
                        AppBootstrap.FormatText(StringTable.Bz(), new object[] { ex.Message, this.OriginalPath }),
                        AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                        ShareMode.None,
                        LoadPriority.Normal);
                }

                return;
            }

            Document that = this;
            string temporarydocumentPath;
            // The scope is disposed in finally even if LoadData throws, and such a failure
            // propagates out of Open.
            IDisposable safeItem = Singleton<LoggerBase>.GetInstance().BeginScope();
            try
            {
                // Carrega os dados do documento.
                that.LoadData(AppBootstrap.CurrentSession());
            }
            finally
            {
                if (safeItem != null)
                {
                    safeItem.Dispose();
                }
            }

            // Constroi o caminho do documento temporário.
            int retryCounter = 0;
            // Picks the first free name in the temp folder. With Name Report and Extension .pdf,
            // the first try uses StringTable.X() as the suffix, then Report1.pdf, Report2.pdf and
            // so on, because the counter is incremented after each candidate is built.
            do
            {
                temporarydocumentPath =
                    Path.Combine(
                        Path.GetTempPath(),
                        that.Name + (retryCounter == 0 ? StringTable.X() : retryCounter.ToString()) + that.Extension);
                retryCounter++;
            }
            while (File.Exists(temporarydocumentPath));

            // FileShare.None locks the file only while it is being written. The stream is disposed
            // before the process starts, so the launched application can open the file.
            FileStream temporaryDocumentStream = new FileStream(
                temporarydocumentPath,
                FileMode.Create,
                FileAccess.ReadWrite,
                FileShare.None);

            try
            {
                temporaryDocumentStream.Write(that.Data, 0, that.Data.Length);
            }
            finally
            {
                if (temporaryDocumentStream != null)
                {
                    ((IDisposable)temporaryDocumentStream).Dispose();
                }
            }

            try
            {
                EventHandler DocumentExitHandler = null;
                // This timestamp is read after the write. It is the baseline the exit handler
                // compares against to decide whether the file was edited.
                DateTime lastWrited =
                    File.GetLastWriteTime(temporarydocumentPath);

                // Process.Start can return null when no new process is started. The path is still
                // recorded, so a later exit handler can delete the file, but no save-back is
                // offered for it.
                Process temporaryDocumentProc =
                    Process.Start(temporarydocumentPath);
                documentosTemporarios.Add(temporarydocumentPath);

                if (temporaryDocumentProc != null)
                {
                    // Gera um evento no exit do processo para copiar o documento.
                    temporaryDocumentProc.EnableRaisingEvents = true;
                    temporaryDocumentProc.Exited +=
                        DocumentExitHandler ?? (DocumentExitHandler = (s, e) =>
                        {
                            Thread.Sleep(100);

                            if (File.Exists(temporarydocumentPath))
                            {
                                // A change counts only when the last write time has moved at least
                                // one second past the baseline, so an unchanged file is never
                                // saved back.
                                if ((File.GetLastWriteTime(temporarydocumentPath) - lastWrited).TotalSeconds >= 1)
                                {
                                    // The file's bytes are written back only when the user prompt
                                    // returns Completed.
                                    if (Singleton<LoggerBase>.GetInstance()
                                        .OpenSession(
                                        AppBootstrap.FormatText(
                                            StringTable.gL(),
                                            new object[] { that.Name, temporarydocumentPath }),
                                        AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                                        ShareMode.Delete,
                                        LoadPriority.Low)
                                        == ProcessState.Completed)
                                    {
                                        IDisposable processArea = Singleton<LoggerBase>.GetInstance().BeginScope();
                                        try
                                        {
                                            using (ScopedHandle dataScope = new ScopedHandle(AppBootstrap.CurrentSession()))
                                            {
                                                DocumentRepository repository = new DocumentRepository(dataScope.GetInner());

                                                // A new repository reloads the documents for this
                                                // AssociatedId, takes the entry with this Id,
                                                // replaces its bytes from the temporary file and
                                                // saves. This assumes the row still exists.
                                                repository.LoadWhere(StringTable.cR(), this.AssociatedId, (Predicate<string>)null);
                                                Document loadedDocument = repository.GetItem(this.Id);
                                                loadedDocument.Data = File.ReadAllBytes(temporarydocumentPath);
                                                repository.MarkModified(loadedDocument);
                                                repository.SaveChanges();
                                                loadedDocument.ClearData();

                                                dataScope.Release();
                                            }
                                        }
                                        finally
                                        {
                                            if (processArea != null)
                                            {
                                                processArea.Dispose();
                                            }
                                        }
                                    }
                                }
                            }

                            // After a further 900 ms wait, every recorded temporary path is swept,
                            // not only this one, so files left locked by earlier openings get
                            // another chance to be deleted.
                            Thread.Sleep(900);

                            // Deleta o documento temporário.
                            foreach (string temp in
                                new List<string>(documentosTemporarios))
                            {
                                // The loop runs over a copy because entries are removed from the
                                // shared list. A path whose delete throws stays listed and is
                                // retried by the next exit handler, while a path that no longer
                                // exists is simply dropped.
                                if (File.Exists(temp))
                                {
                                    try
                                    {
                                        File.Delete(temp);
                                        documentosTemporarios.Remove(temp);
                                    }
                                    catch
                                    {
                                        // So retry:.
                                    }
                                }
                                else
                                {
                                    documentosTemporarios.Remove(temp);
                                }
                            }
                        });
                }
            }
            catch (Exception ex)
            {
                // Failures while starting the process or attaching the handler are reported with
                // the message and the temporary path, and the temporary file stays on disk.
                Singleton<LoggerBase>.GetInstance().OpenSession(
                            AppBootstrap.FormatText(
                                StringTable.Bz(),
                                new object[] { ex.Message, temporarydocumentPath }),
                            AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                            ShareMode.None,
                            LoadPriority.Normal);
            }

            // Grava o caminho do temporário.
            documentosTemporarios.Add(temporarydocumentPath);
        }
    }
}
