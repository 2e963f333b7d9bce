/*
 * Exposes Document rows of the RX_DOCUMENTS table as a collection keyed by Guid, loaded and saved
 * through the mapping base.
 */
namespace App.Import
{
    using System;
    using DataAccess;
    using Mapping;

    /// <summary>
    /// Repositório de documentos.
    /// </summary>
    public class DocumentRepository : MappedCollection<Guid, Document>
    {
        public DocumentRepository(DbSession connection)
            : base(connection, "RX_DOCUMENTS")
        {
        }
    }
}
