/*
 * RelationRow maps the VTABLE, NAME, CONTAINER and LINKSTO columns of a row onto properties
 * through ColumnMap attributes. RelationView wraps a DataView of such rows as a string-keyed
 * collection, and ObjectType.GetRelations builds one filtered to a single object type. TableNames
 * holds fixed RD_ table names as static readonly strings.
 */
using Expressions;
using Mapping;
using System.Data;

namespace App.Catalog
{
    /// <summary>
    /// Plain holder: each of its four properties only reads and writes its backing field, so every
    /// value comes from the mapped row.
    /// </summary>
    public class RelationRow
    {
        private string m_TableName;
        private string m_Name;
        private string m_Container;
        private string m_LinksTo;
        [ColumnMap("VTABLE")]
        public string TableName { get { return m_TableName; } set { m_TableName = value; } }
        [ColumnMap("NAME", true)]
        public string Name { get { return m_Name; } set { m_Name = value; } }
        [ColumnMap("CONTAINER")]
        public string Container { get { return m_Container; } set { m_Container = value; } }
        [ColumnMap("LINKSTO")]
        public string LinksTo { get { return m_LinksTo; } set { m_LinksTo = value; } }
    }
    public static class TableNames
    {
        public static readonly string DeviceTable = "RD_DEVICE";
        public static readonly string DeviceInfoTable = "RD_DEVICEINFO";
        public static readonly string ScanTable = "RD_SCAN";
        public static readonly string ScanInfoTable = "RD_SCANINFO";
        public static readonly string UserTable = "RD_USER";
        public static readonly string UserLogonTable = "RD_USERLOGON";
        public static readonly string DeviceConsoleUserTable = "RD_DEVICE_CONSOLEUSER";
        public static readonly string ScriptedTable = "RD_SCRIPTED";
        public static readonly string ScriptedUserTable = "RD_SCRIPTEDUSER";
        public static readonly string UserDefinedTable = "RD_USERDEFINED";
        public static readonly string JournalTable = "RD_JOURNAL";
    }
    public class RelationView : DataViewCollection<string, RelationRow>
    {
        public RelationView(DataView c) : base(c) { }
    }
}
