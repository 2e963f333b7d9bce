/*
 * Enumerates log levels from None (0) to Debug (5); XmlEnumConverter reads and writes them by
 * their lowercase XmlEnum names.
 */
namespace Reporting {
    /// <summary>
    /// ConvertTo string yields e.g. warning for Warning, and ConvertFrom accepts that name or an
    /// int such as 2.
    /// </summary>
    [global::System.ComponentModel.TypeConverterAttribute(typeof(global::Renlaza.FX.XmlEnumConverter))]
    public enum LogLevel {
        [global::System.Xml.Serialization.XmlEnum("none")]
        None = 0,
        
        [global::System.Xml.Serialization.XmlEnum("error")]
        Error = 1,
        
        [global::System.Xml.Serialization.XmlEnum("warning")]
        Warning = 2,
        
        [global::System.Xml.Serialization.XmlEnum("information")]
        Information = 3,
        
        [global::System.Xml.Serialization.XmlEnum("verbose")]
        Verbose = 4,
        
        [global::System.Xml.Serialization.XmlEnum("debug")]
        Debug = 5,
    }
}
