using System.Data;

namespace Sql
{
    /// <summary>
    /// Parameter des Datenbankabfragensystems.
    /// </summary>
    public class SqlNamedExpression
        : SqlDataSource
    {
        #region Member

        /// <summary>
        /// The value is stored without the wrapping text.
        /// </summary>
        private string name;

        #endregion Member

        /// <summary>
        /// Übergibt einen Parameter.
        /// </summary>
        /// <param name="name">Name</param>
        public SqlNamedExpression(string name)
        {
            // The name is passed on to the property.
            Name = name;
        }


        /// <summary>
        /// Parametername
        /// </summary>
        public string Name
        {
            // The getter returns the stored name.
            get { return name; }
            // The value is used by the next ToSql.
            set { name = value; }
        }

        #region Funktionen

        /// <summary>
        /// Erzeugt den ausgabefähigen SQL-String.</summary> 
        /// <param name="text">SQL-Optionen</param>
        /// <returns> 
        /// ausgabefähiger SQL-String
        /// </returns> 
        public override string ToSql(SqlOptions text)
        {
            // The output matches SqlIdentifier, but this class is a data source rather than a
            // condition.
            switch (text.SqlDialect)
            {
                // Standard is the only supported dialect.
                case ProviderKind.RenlazaProvider:
                    // The name is wrapped in the same text on both sides.
                    return StringTable.GetText398() + name + StringTable.GetText398();
                // Every other dialect throws.
                default:
                    // The exception includes the name.
                    throw new Expressions.DataException(StringTable.GetText650(),
                        name);
            }
        }
        #endregion Funktionen

        /// <summary>
        /// Interne Operation zur Datentypen-Ermittlung.
        /// </summary>
        /// <param name="text">Dialekt</param>
        /// <returns>Datententyp</returns>
        protected override XmlElementName GetPrecedence(SqlOptions text)
        {
            // Without a known value, the type stays unknown.
            return XmlElementName.Unknown;
        }


        #region DataRow-basierte Funktionen

        /// <summary>
        /// Auswertung innerhalb einer Datenzeile -- wird bei Parametern nicht unterstützt.
        /// </summary>
        /// <param name="row">Datenzeile</param>
        /// <returns>Ausgabe</returns>
        public override ConstantValue Resolve(DataRow row)
        {
            // A named value cannot be resolved from a DataRow, so Resolve always throws.
            throw new Expressions.DataException(StringTable.GetText150());
        }


        #endregion DataRow-basierte Funktionen

        /// <summary>
        /// Erzeugt eine Kopie des Audrucks.
        /// </summary>
        /// <returns>Erzeugte Kopie</returns>
        public override object Clone()
        {
            // The name is the only state, so the copy takes only the name.
            return new SqlNamedExpression(Name);
        }
    }
}
