/*
 * Declares SQL-side enums: provider kinds and database providers that XmlEnumConverter maps to
 * lowercase XmlEnum names, combinable parse options, XML element names, value and join kinds, bool
 * handling, line styles and query modes.
 */
using System;

namespace Sql
{
    [System.ComponentModel.TypeConverterAttribute(typeof(Renlaza.FX.XmlEnumConverter))]
    public enum ProviderKind {
        [System.Xml.Serialization.XmlEnum("renlaza")]
        RenlazaProvider = 0,
        [System.Xml.Serialization.XmlEnum("msjet")]
        MsJetProvider = 1,
        [System.Xml.Serialization.XmlEnum("mssql")]
        MsSqlProvider = 2,
        [System.Xml.Serialization.XmlEnum("postgresql")]
        PostgreSqlProvider = 3,
        [System.Xml.Serialization.XmlEnum("mysql")]
        MySqlProvider = 4,
        [System.Xml.Serialization.XmlEnum("oracle")]
        OracleProvider = 5,
        /// <summary>
        /// None and Sqlite have no XmlEnum name, so the converter writes them as none and sqlite.
        /// </summary>
        None = 6,
        Sqlite = 7,
    }

    /// <summary>
    /// ParseOptions is a bit set, so Extended | Legacy is 5. Default and iv are aliases of None,
    /// and Compact is an alias of CompactSyntax.
    /// </summary>
    [Flags]
    public enum ParseOptions {
        None = 0,
        Extended = 1,
        Default = None,
        iv = None,
        CompactSyntax = 2,
        Compact = CompactSyntax,
        Legacy = 4,
        AccessType = 8,
        NoParameters = 16,
    }

    public enum XmlElementName {
        Element0 = 0,
        Element1 = 1,
        Element2 = 2,
        Element3 = 3,
        Element4 = 4,
        Element5 = 5,
        Element6 = 6,
        Element7 = 7,
        Element8 = 8,
        /// <summary>
        /// The values jump from 8 to 20 here.
        /// </summary>
        Primary = 20,
        Function = 21,
        Unknown = 22,
        JD = 23,
        Multiply = 24,
        Add = 25,
        Comparison = 26,
        JF = 27,
        Jf = 28,
        JG = 29,
        Join = 30,
        JC = 31,
    }

    public enum XmlValueKind {
        Text = 0,
        Number = 1,
        Date = 2,
        Binary = 3,
        None = 4,
        Inner = 5,
        LeftOuter = 6,
        RightOuter = 7,
    }

    public enum BoolOption {
        Standard = 0,
        Legacy = 1,
    }

    [System.ComponentModel.TypeConverterAttribute(typeof(Renlaza.FX.XmlEnumConverter))]
    public enum DatabaseProvider {
        [System.Xml.Serialization.XmlEnum("vistadb")]
        VistaDbProvider = 0,
        /// <summary>
        /// Here mssql names MsSqlCeProvider and mssqlce names MsSqlCompactProvider; in ProviderKind
        /// the same mssql text maps to MsSqlProvider, since each enum is converted on its own.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("mssql")]
        MsSqlCeProvider = 1,
        [System.Xml.Serialization.XmlEnum("mssqlce")]
        MsSqlCompactProvider = 2,
        [System.Xml.Serialization.XmlEnum("oledb")]
        OleDbProvider = 3,
        [System.Xml.Serialization.XmlEnum("mysql")]
        MySqlDatabaseProvider = 4,
        [System.Xml.Serialization.XmlEnum("npgsql")]
        NpgsqlProvider = 5,
        [System.Xml.Serialization.XmlEnum("oracle")]
        OracleDatabaseProvider = 6,
    }

    public enum LineStyle {
        None = 0,
        Solid = 1,
        Dashed = 2,
        Dotted = 3,
        DashDotted = 4,
        Empty = 5,
        Value = 6,
        Column = 7,
        Range = 8,
        /// <summary>
        /// Thisday, Today, Today4 and Intoday share 5, 6, 7 and 8 with Empty, Value, Column and
        /// Range; Intodays is the only new value, 9.
        /// </summary>
        Thisday = Empty,
        Today = Value,
        Intoday = Range,
        Intodays = 9,
        Today4 = Column,
    }

    public enum QueryMode {
        ModeNone = 0,
        ModeFirst = 1,
        ModeSecond = 2,
    }
}
