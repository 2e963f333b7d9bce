/*
 * Holds a device query as settings that XmlSerializer reads from and writes to XML attributes: the
 * SQL text, its dialect, and two flags. Each property only wraps its field. Setters do no checks,
 * so any value is stored exactly as given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using c;
using SqlDialect = Sql.ProviderKind;

namespace Configuration
{
    [System.Reflection.Obfuscation(Feature = "ReuseNames")]
    public class DeviceQuery
    {
        /// <summary>
        /// XmlSerializer calls this parameterless constructor before it sets the attributes that
        /// are present, so these values stay in place for any attribute missing from the XML.
        /// </summary>
        public DeviceQuery()
        {
            this.Sql = "select device_name from devices";
            this.SqlDialect = SqlDialect.MsSqlProvider;
            this.Validate = true;
            this.UseParameter = true;
        }
        string sql;
        [XmlAttribute(AttributeName="sql")]
        public string Sql
        {
            get
            {
                return this.sql;
            }
            set
            {
                this.sql = value;
            }
        }
        SqlDialect sqlDialect;
        /// <summary>
        /// An enum property, so XmlSerializer writes and reads it by member name in the
        /// "sqldialect" attribute.
        /// </summary>
        [XmlAttribute(AttributeName="sqldialect")]
        public SqlDialect SqlDialect
        {
            get
            {
                return this.sqlDialect;
            }
            set
            {
                this.sqlDialect = value;
            }
        }
        bool validate;
        [XmlAttribute(AttributeName="validate")]
        public bool Validate
        {
            get
            {
                return this.validate;
            }
            set
            {
                this.validate = value;
            }
        }
        bool useParameter;
        private Dictionary<string, string> parameters = new Dictionary<string, string>();
        [XmlAttribute(AttributeName = "useparameter")]
        public bool UseParameter
        {
            get
            {
                return this.useParameter;
            }
            set
            {
                this.useParameter = value;
            }
        }
    }
}
