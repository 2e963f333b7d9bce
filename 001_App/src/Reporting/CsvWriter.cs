namespace Reporting
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using App.Bootstrap;
    using App.Storage.Xml;
    using Expressions;

    /// <summary>
    /// Propriedades da listagem.
    /// </summary>
    public class CsvWriter
    {
        /// <summary>
        /// Tabela.
        /// </summary>
        private INode table;

        /// <summary>
        /// Separador das colunas.
        /// </summary>
        private string columnSeparator;

        /// <summary>
        /// Construtor da classe.
        /// </summary>
        /// <param name="table">Tabela.</param>
        public CsvWriter(INode table)
        {
            this.table = table;
            this.SetSeparator(",");
        }

        /// <summary>
        /// Separador das colunas.
        /// </summary>
        public string GetSeparator()
        {
            return this.columnSeparator;
        }

        /// <summary>
        /// Separador das colunas.
        /// </summary>
        public void SetSeparator(string value)
        {
            this.columnSeparator = value;
        }

        /// <summary>
        /// Exporta os dados para CSV.
        /// </summary>
        /// <param name="stream">Writer para escrita dos dados.</param>
        public void WriteCsv(StreamWriter stream)
        {
            foreach (INode row in this.table)
            {
                StringBuilder line = new StringBuilder();

                bool firstColumn = true;

                foreach (SortColumn column in this.table.Report().Fields)
                {
                    if (!firstColumn)
                    {
                        // Appends the configured column separator.
                        line.Append(this.columnSeparator);
                    }

                    object value = row.GetValue(column.Key());
                    string strValue = StringTable.X();

                    // Values passing this check are formatted with the invariant culture so
                    // numbers keep the same form on any machine.
                    if (Helpers.IsNumericValue(value))
                    {
                        strValue = Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
                    else if (value is string)
                    {
                        strValue = (string)value;
                    }
                    else if (value is DateTime)
                    {
                        DateTime dateTime = (DateTime)value;
                        // Dates at exactly midnight use one format and any other time another, so
                        // date-only values are written without a time.
                        strValue = dateTime.ToString(
                            dateTime.Hour == 0 && dateTime.Minute == 0 && dateTime.Second == 0 ? 
                            StringTable.Fb() : 
                            StringTable.FB());
                    }
                    else if (value != null)
                    {
                        strValue = value.ToString();
                    }

                    // Fields that contain either checked string or the column separator are quoted, and occurrences of the
                    // second string are replaced before writing.
                    bool containsComma = strValue.Contains(StringTable.FC()) || strValue.Contains(StringTable.eu())
                        || (!string.IsNullOrEmpty(this.columnSeparator) && strValue.Contains(this.columnSeparator));
                    if (containsComma)
                    {
                        line.Append('"');
                        strValue = strValue.Replace(StringTable.eu(), StringTable.Fc());
                    }

                    line.Append(StringLocalizer.StripMarkers(strValue));

                    if (containsComma)
                    {
                        line.Append('"');
                    }

                    firstColumn = false;
                }

                stream.WriteLine(line.ToString());
            }
        }
    }
}
