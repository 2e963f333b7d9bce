namespace App.Import
{
    using System.Xml.Serialization;

    /// <summary>
    /// Designer de consultas.
    /// </summary>
    [XmlRoot(ElementName = "querydesigner")]
    public class QueryDesigner
    {
        /// <summary>
        /// Visão SQL.
        /// </summary>
        private string sqlview;

        /// <summary>
        /// Texto da visão SQL.
        /// </summary>
        private string sqlViewText;

        /// <summary>
        /// Visão SQL.
        /// </summary>
        [XmlElement("sqlview")]
        public string SqlView
        {
            // Only SqlView is serialized; SqlViewText is marked XmlIgnore and is lost on a round
            // trip.
            get { return this.sqlview; }
            set { this.sqlview = value; }
        }

        /// <summary>
        /// Texto da visão SQL.
        /// </summary>
        [XmlIgnore]
        public string SqlViewText
        {
            get { return this.sqlViewText; }
            set { this.sqlViewText = value; }
        }
    }
}
