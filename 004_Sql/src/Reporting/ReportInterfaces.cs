/*
 * Declares report interfaces for serializing through XmlObjectWriter and ObjectReader, exposing
 * PdfSharp bounds, filtering items in each direction and receiving text.
 */
namespace Reporting {
    public interface IVisitor {
        void Serialize(XmlObjectWriter writer);
        void Deserialize(ObjectReader reader);
    }

    public interface IBounded {
        PdfSharp.Drawing.XRect Bounds { get; }
    }

    public interface IRowFilter {
        bool Accept(XmlObjectWriter writer, object item);
        bool Accept(ObjectReader reader, object item);
    }

    public interface IReportSink {
        void SetText(object text);
    }
}
