/*
 * Renders a date function as SQL text for one dialect, using up to three operands: a column
 * reference and two time expressions. Each operand is kept in a field and registered in the
 * inherited child collection by its property setter. ToSql first checks the dialect and then the
 * value of Function to pick how the operands are joined. Row-wise evaluation through Matches is
 * not supported, so the expression can only be used in generated SQL. Clone copies each operand
 * and passes the copies to the full constructor.
 */
using System;
using System.Data;

namespace Sql
{
    /// <summary>
    /// Spezielle Funktionen im Datenbankabfragensystem.
    /// </summary>
    public class SqlDateExpression
        : SqlCondition
    {
        #region Member

        /// <summary>
        /// Spezieller Funktionstyp
        /// </summary>
        public LineStyle Function;

        #region Formelelemente

        /// <summary>
        /// Formelspalte.
        /// </summary>
        private ColumnRef colRef;

        /// <summary>
        /// Erster Zeitausdruck.
        /// </summary>
        private SqlDataSource timeExpression1;

        /// <summary>
        /// Zweiter Zeitausdruck.
        /// </summary>
        private SqlDataSource timeExpression2;

        #endregion Formelelemente

        #endregion Member

        /// <summary>
        /// Übergibt einen Parameter.
        /// </summary>
        /// <param name="function">Name</param>
        public SqlDateExpression(LineStyle function)
            : this(function, null, null, null)
        {
        }

        /// <summary>
        /// Übergibt einen Parameter.
        /// </summary>
        /// <param name="function">Name</param>
        /// <param name="colRef">Formelspalte</param>
        /// <param name="time1">Erster Zeitausdruck</param>
        /// <param name="time2">Zweiter Zeitausdruck</param>
        public SqlDateExpression(LineStyle function, ColumnRef colRef,
            SqlDataSource time1, SqlDataSource time2)
        {
            // Assigning through the properties rather than the fields registers each operand as a
            // child; the one-argument constructor passes null for all three.
            Function = function;
            ColRef = colRef;
            TimeExpression1 = time1;
            TimeExpression2 = time2;
        }

        /// <summary>
        /// Formelspalte
        /// </summary>
        public ColumnRef ColRef
        {
            get { return colRef; }
            set
            {
                // The old operand is removed before the new one is added and stored, so the child
                // collection matches the field after each replacement.
                RemoveChild(colRef);
                AddChild(value);
                colRef = value;
            }
        }

        /// <summary>
        /// Erster Zeitausdruck.
        /// </summary>
        public SqlDataSource TimeExpression1
        {
            get { return timeExpression1; }
            set
            {
                RemoveChild(timeExpression1);
                AddChild(value);
                timeExpression1 = value;
            }
        }

        /// <summary>
        /// Zweiter Zeitausdruck
        /// </summary>
        public SqlDataSource TimeExpression2
        {
            get { return timeExpression2; }
            set
            {
                RemoveChild(timeExpression2);
                AddChild(value);
                timeExpression2 = value;
            }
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
            // Only RenlazaProvider is handled; any other dialect throws DataException before
            // Function is looked at.
            switch (text.SqlDialect)
            {
                case ProviderKind.RenlazaProvider:
                    // Each case reads only the operands it prints, and those must be set
                    // beforehand: Thisday reads none, Today reads TimeExpression1, Intoday and
                    // Intodays read all three, and Today4 reads ColRef.
                    switch (Function)
                    {
                        case LineStyle.Thisday:
                            // The whole assembled string, operand SQL included, is passed through
                            // ApplyKeywordCase, not just the fixed text.
                            return text.ApplyKeywordCase(StringTable.GetText651());
                        case LineStyle.Today:
                            return text.ApplyKeywordCase(StringTable.GetText652() +
                                TimeExpression1.ToSql(text) +
                                StringTable.GetText11());
                        // Intoday and Intodays share one branch, so both produce the same text:
                        // ColRef, TimeExpression1 and TimeExpression2 joined by the same separator
                        // between the opening and closing text.
                        case LineStyle.Intoday:
                        case LineStyle.Intodays:
                            return text.ApplyKeywordCase(StringTable.GetText652() +
                                ColRef.ToSql(text) + StringTable.GetText17() +
                                TimeExpression1.ToSql(text) +
                                StringTable.GetText17() +
                                TimeExpression2.ToSql(text) +
                                StringTable.GetText11());
                        case LineStyle.Today4:
                            return text.ApplyKeywordCase(StringTable.GetText652() +
                                ColRef.ToSql(text) +
                                StringTable.GetText11());
                        // Any Function value without a case here throws instead of emitting SQL.
                        default:
                            throw new Expressions.DataException(StringTable.GetText653());
                    }
                default:
                    throw new Expressions.DataException(StringTable.GetText654());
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
            // Returns Unknown for every dialect, so this expression reports no data type.
            return XmlElementName.Unknown;
        }


        #region DataRow-basierte Funktionen

        /// <summary>
        /// Auswertung innerhalb einer Datenzeile -- wird bei Funktionen nicht unterstützt.
        /// </summary>
        /// <param name="row">Datenzeile</param>
        /// <returns>Ausgabe</returns>
        public override bool Matches(DataRow row)
        {
            // Always throws, so using this condition as an in-memory filter on a DataRow fails.
            throw new Expressions.DataException(StringTable.GetText150());
        }


        #endregion DataRow-basierte Funktionen

        /// <summary>
        /// Erzeugt eine Kopie des Audrucks.
        /// </summary>
        /// <returns>Erzeugte Kopie</returns>
        public override object Clone()
        {
            // Reads the fields directly and lets the constructor register the copies as children
            // of the new instance; CloneOrNull keeps missing operands null.
            return new SqlDateExpression(Function,
                (ColumnRef) Expressions.QueryFactory.CloneOrNull(colRef),
                (SqlDataSource) Expressions.QueryFactory.CloneOrNull(timeExpression1),
                (SqlDataSource) Expressions.QueryFactory.CloneOrNull(timeExpression2));
        }
    }
}
