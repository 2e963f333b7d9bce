/*
 * Enumerates column data types, which XmlEnumConverter reads and writes by their lowercase XmlEnum
 * names, such as string or ipaddress.
 */
using System.Xml.Serialization;

namespace Expressions {
    /// <summary>
    /// The converter maps each member to its XmlEnum name and back, e.g. IntegerType to integer.
    /// </summary>
    [global::System.ComponentModel.TypeConverterAttribute(typeof(global::Renlaza.FX.XmlEnumConverter))]
    public enum ColumnDataType {
        [global::System.Xml.Serialization.XmlEnum(Name = "none")]
        NoneType = 0,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "string")]
        StringType = 1,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "shortstring")]
        ShortStringType = 2,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "text")]
        TextType = 3,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "number")]
        NumberType = 4,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "integer")]
        IntegerType = 5,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "date")]
        DateType = 6,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "uniqueid")]
        UniqueIdType = 7,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "binary")]
        BinaryType = 8,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "boolean")]
        BooleanType = 9,
        
        [global::System.Xml.Serialization.XmlEnum(Name = "ipaddress")]
        IpAddressType = 10,
        /// <summary>
        /// NullType has no XmlEnum name, so XmlEnumConverter writes it as its lower-cased member
        /// name, nulltype, and reads it by comparing with the member name NullType.
        /// </summary>
        NullType = 11,
    }
}
