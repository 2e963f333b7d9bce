using System;
using System.Globalization;

namespace App.Storage.Xml
{
    public class SchemaException : Exception
    {
        public SchemaException(string message, Exception innerException) : base(message, innerException) { }

        public SchemaException(string format, params object[] args) : base(string.Format(CultureInfo.InvariantCulture, format, args)) { }
    }
}
