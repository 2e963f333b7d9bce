namespace App.Import
{
    using System;
    using B;
    using Repositories;

    /// <summary>
    /// Repositório de documentos.
    /// </summary>
    public class DocumentRepository : KeyedRegistry<Guid, Document>
    {
        /// <summary>
        /// Documents are keyed by Guid and stored in the RX_DOCUMENTS table.
        /// </summary>
        public DocumentRepository(DataConnection connection)
            : base(connection, "RX_DOCUMENTS")
        {
        }
    }
}
