/*
 * Exception type whose formatting constructors build the message with string.Format under the
 * invariant culture, so the text stays the same whatever the current culture is.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
namespace DataAccess
{
  [Serializable]
  public class EnumValueException : Exception
  {
    public EnumValueException() { }
    public EnumValueException(string message) : base(message) { }
    public EnumValueException(string message, Exception innerException) : base(message, innerException) { }
    /// <summary>
    /// The inner exception comes first, which keeps this overload apart from the
    /// message-and-inner-exception constructor.
    /// </summary>
    public EnumValueException(Exception innerException, string formatMessage, params object[] args) : this(string.Format(CultureInfo.InvariantCulture, formatMessage, args), innerException) { }
    public EnumValueException(string formatMessage, params object[] args) : this(string.Format(CultureInfo.InvariantCulture, formatMessage, args)) { }
    protected EnumValueException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
