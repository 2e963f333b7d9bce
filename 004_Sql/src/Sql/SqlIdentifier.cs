using System.Data;


namespace Sql
{
    /// <summary>
    /// Parameter des Datenbankabfragensystems.
    /// </summary>
    public class SqlIdentifier
        : SqlCondition
    {
        #region Member

        /// <summary>
        /// The parameter name is stored without the wrapping text. ToSql adds it on output.
        /// </summary>
        private string name;

        #endregion Member

        /// <summary>
        /// Übergibt einen Parameter.
        /// </summary>
        /// <param name="name">Name</param>
        public SqlIdentifier(string name)
        {
            // The name is not checked; a null name produces an empty name between the wrapping
            // texts.
            Name = name;
        }


        /// <summary>
        /// Parametername
        /// </summary>
        public string Name
        {
            // The getter returns the bare name.
            get { return name; }
            // The name can be changed after construction, and the new value is used by the next
            // ToSql.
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
            // Only the Standard dialect is supported. Every other dialect throws and includes the
            // name in the error.
            switch (text.SqlDialect)
            {
                // Standard is the only dialect that produces output.
                case ProviderKind.RenlazaProvider:
                    // The name is wrapped in the same text on both sides.
                    return StringTable.GetText398() + name + StringTable.GetText398();
                // Any other dialect reaches this branch.
                default:
                    // The exception carries the name for diagnosis.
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
            // A parameter has no type of its own, so its precedence is reported as unknown.
            return XmlElementName.Unknown;
        }


        #region DataRow-basierte Funktionen

        /// <summary>
        /// Auswertung innerhalb einer Datenzeile -- wird bei Parametern nicht unterstützt.
        /// </summary>
        /// <param name="row">Datenzeile</param>
        /// <returns>Ausgabe</returns>
        public override bool Matches(DataRow row)
        {
            // A parameter has no value in a DataRow, so evaluating it always throws.
            throw new Expressions.DataException(StringTable.GetText150());
        }


        #endregion DataRow-basierte Funktionen

        /// <summary>
        /// Erzeugt eine Kopie des Audrucks.
        /// </summary>
        /// <returns>Erzeugte Kopie</returns>
        public override object Clone()
        {
            // The copy contains only the name, which is an immutable string.
            return new SqlIdentifier(Name);
        }
    }
}
