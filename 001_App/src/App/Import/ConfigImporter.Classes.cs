using System;
using System.Collections.Generic;
using System.Xml;
using DataAccess;

namespace App.Import
{
    public partial class ConfigImporter
    {
        /// <summary>
        /// Reads the class tree section (the system tables, as DatabaseExporter writes them) row by
        /// row through ElementHandler, and returns the map from each class id in the file to the id
        /// it was written under.
        /// </summary>
        private IDictionary<Guid, Guid> ImportClasses(XmlReader reader, LoadState mode, ScopedHandle scope)
        {
            PairContext context = new PairContext();
            context.guidMap = new Dictionary<Guid, Guid>();
            context.guidNames = new Dictionary<Guid, string>();
            context.importer = this;
            context.mode = mode;
            context.target = scope;
            ElementHandler handler = new ElementHandler();
            handler.owner = context;
            XmlDataSerializer.ReadRow(reader, StringTable.bM(), new XmlDataSerializer.ElementStartHandler(handler.SetElementName), new XmlDataSerializer.RowStartHandler(handler.StartAttributes), new XmlDataSerializer.ValueHandler(handler.AddAttribute), new XmlDataSerializer.RowEndHandler(handler.FlushElement), new XmlDataSerializer.ElementEndHandler(handler.ClearElement));
            return context.guidMap;
        }
    }
}
