namespace App.Import
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using App.Bootstrap;
    using b;
    using B;
    using D;
    using Services;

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
        [Column("ID", true)]
        public Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// ID do elemento a que está associado.
        /// </summary>
        [Column("ASSOCIATEDID")]
        public Guid AssociatedId
        {
            get { return this.idAssociado; }
            set { this.idAssociado = value; }
        }

        /// <summary>
        /// Nome.
        /// </summary>
        [Column("NAME")]
        public string Name
        {
            get { return this.nomeDocumento; }
            set { this.nomeDocumento = value; }
        }

        /// <summary>
        /// Extensão.
        /// </summary>
        [Column("EXTENSION")]
        public string Extension
        {
            get { return this.extensao; }
            set { this.extensao = value; }
        }

        /// <summary>
        /// É link.
        /// </summary>
        [Column("ISLINK")]
        public bool IsLink
        {
            get { return this.isLink; }
            set { this.isLink = value; }
        }

        /// <summary>
        /// Caminho fonte.
        /// </summary>
        [Column("ORIGINALPATH")]
        public string OriginalPath
        {
            get { return this.caminhoFonte; }
            set { this.caminhoFonte = value; }
        }

        [Column("DATA")]
        public byte[] Data
        {
            get
            {
                // Reading Data before LoadData or the setter throws, which makes it clear whether
                // the blob was fetched or is just absent.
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

        public void LoadData(DataConnection da)
        {
            BinaryExpression operators = new BinaryExpression(FilterOperator.Equal, new ColumnReference(StringTable.o()), new ColumnValue(this.Id));
            using (DataReader reader =
                da.b(ExpressionBuilder.a(
                    StringTable.BY(),
                    operators)))
            {
                reader.a();
                // Assumes the reader's first row exists; LoadData marks the data loaded even when
                // the column is null.
                this.data = (byte[])((IDictionary<string, object>)reader)[StringTable.P()];
            }

            this.dataLoaded = true;
        }

        public void ClearData()
        {
            this.dataLoaded = false;
            // Uses the setter, which sets the loaded flag again, so after clearing, Data returns
            // null instead of throwing.
            this.Data = null;
        }

        public static Document Create(
            string path,
            bool isLink,
            Guid parentId)
        {
            using (ServiceLocator<ErrorLogger>.a().a())
            {
                Document document = new Document();
                document.Id = Guid.NewGuid();
                document.AssociatedId = parentId;
                if (isLink)
                {
                    document.OriginalPath = path;
                    document.Name = path;
                    document.IsLink = true;
                    document.Data = null;
                }
                else
                {
                    document.Name = Path.GetFileNameWithoutExtension(path);
                    document.Extension = Path.GetExtension(path).ToLower(CultureInfo.InvariantCulture);
                    document.IsLink = false;
                    document.OriginalPath = path;
                    try
                    {
                        // Files over 100 MB (104,857,600 bytes) need the user's confirmation;
                        // answering no returns null with nothing read.
                        if (new FileInfo(path).Length > 100 * 1024 * 1024 &&
                            ServiceLocator<ErrorLogger>.a().A(
                                AppBootstrap.FormatText(StringTable.By(), new object[0]),
                                AppBootstrap.FormatText(StringTable.BZ(), new object[0]),
                                bk.YesNo,
                                bL.Question)
                                != bK.Yes)
                        {
                            return null;
                        }

                        document.Data = File.ReadAllBytes(path);
                    }
                    catch (Exception ex)
                    {
                        ServiceLocator<ErrorLogger>.a().A(
                            AppBootstrap.FormatText(StringTable.Bz(), new object[] { ex.Message, path }),
                            AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                            bk.OK,
                            bL.Warning);
                        return null;
                    }
                }

                return document;
            }
        }

        public void Open()
        {
            if (this.IsLink)
            {
                try
                {
                    // Links are opened directly from the stored path; nothing is copied, so there
                    // is nothing to save back.
                    Process.Start(this.OriginalPath);
                }
                catch (Exception ex)
                {
                    ServiceLocator<ErrorLogger>.a().A(
                        AppBootstrap.FormatText(StringTable.Bz(), new object[] { ex.Message, this.OriginalPath }),
                        AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                        bk.OK,
                        bL.Warning);
                }

                return;
            }

            Document that = this;
            string temporarydocumentPath;
            IDisposable safeItem = ServiceLocator<ErrorLogger>.a().a();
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
            // Tries Name + suffix + Extension, then Name1, Name2 and so on until a free temp path
            // is found, so an earlier copy is never overwritten.
            do
            {
                temporarydocumentPath =
                    Path.Combine(
                        Path.GetTempPath(),
                        that.Name + (retryCounter == 0 ? StringTable.X() : retryCounter.ToString()) + that.Extension);
                retryCounter++;
            }
            while (File.Exists(temporarydocumentPath));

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
                // Write time recorded right after the copy is written; a later change of at least
                // one second counts as an edit by the viewer.
                DateTime lastWrited =
                    File.GetLastWriteTime(temporarydocumentPath);

                Process temporaryDocumentProc =
                    Process.Start(temporarydocumentPath);
                documentosTemporarios.Add(temporarydocumentPath);

                // Process.Start can return null when an already running process handles the file;
                // then no exit hook is set and nothing is offered for saving back.
                if (temporaryDocumentProc != null)
                {
                    // Gera um evento no exit do processo para copiar o documento.
                    temporaryDocumentProc.EnableRaisingEvents = true;
                    temporaryDocumentProc.Exited +=
                        DocumentExitHandler ?? (DocumentExitHandler = (s, e) =>
                        {
                            // Short pause after exit before checking the file, giving the viewer
                            // time to finish writing.
                            Thread.Sleep(100);

                            if (File.Exists(temporarydocumentPath))
                            {
                                if ((File.GetLastWriteTime(temporarydocumentPath) - lastWrited).TotalSeconds >= 1)
                                {
                                    if (ServiceLocator<ErrorLogger>.a()
                                        .A(
                                        AppBootstrap.FormatText(
                                            StringTable.gL(),
                                            new object[] { that.Name, temporarydocumentPath }),
                                        AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                                        bk.YesNo,
                                        bL.Question)
                                        == bK.Yes)
                                    {
                                        IDisposable processArea = ServiceLocator<ErrorLogger>.a().a();
                                        try
                                        {
                                            using (DataScope dataScope = new DataScope(AppBootstrap.CurrentSession()))
                                            {
                                                DocumentRepository repository = new DocumentRepository(dataScope.A());

                                                // Loads the documents associated with the same
                                                // parent before fetching this one by Id to replace
                                                // its data.
                                                repository.A(StringTable.cR(), this.AssociatedId, (Predicate<string>)null);
                                                Document loadedDocument = repository.A(this.Id);
                                                loadedDocument.Data = File.ReadAllBytes(temporarydocumentPath);
                                                repository.a(loadedDocument);
                                                repository.C();
                                                // Drops the blob from memory after saving so it is
                                                // not held on.
                                                loadedDocument.ClearData();

                                                dataScope.a();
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

                            // Waits before the cleanup that follows.
                            Thread.Sleep(900);

                            // Deleta o documento temporário.
                            foreach (string temp in
                                new List<string>(documentosTemporarios))
                            {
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
                ServiceLocator<ErrorLogger>.a().A(
                            AppBootstrap.FormatText(
                                StringTable.Bz(),
                                new object[] { ex.Message, temporarydocumentPath }),
                            AppBootstrap.FormatText(StringTable.bA(), new object[0]),
                            bk.OK,
                            bL.Warning);
            }

            // Grava o caminho do temporário.
            documentosTemporarios.Add(temporarydocumentPath);
        }
    }
}
