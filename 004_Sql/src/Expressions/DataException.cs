/*
 * Exception that carries an integer position along with its message. Every constructor except the
 * parameterless and serialization ones passes through the three-argument constructor, which stores
 * the position. Serialization writes that position before the base exception data.
 */
using System;
using System.Runtime.Serialization;

namespace Expressions
{
    [Serializable]
    public class DataException: Exception
    {
        public DataException()
        {
        }

        /// <summary>
        /// Constructors without a position argument record -1 as the position.
        /// </summary>
        public DataException(string message) : this(null, message, -1)
        {
        }

        public DataException(string message, Exception innerException) : this(innerException, message, -1)
        {
        }

        public DataException(string message, Int32 position) : this(null, message, position)
        {
            Position = position;
        }

        public DataException(Exception innerException, string message, Int32 position) : base(message, innerException)
        {
            Position = position;
        }

        /// <summary>
        /// The message is formatted with the invariant culture. A call such as ("msg", 5) binds to
        /// the Int32 overload, not to this one.
        /// </summary>
        public DataException(string message, params object[] args) : this(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, args))
        {
        }

        protected DataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The parameterless constructor leaves this at 0, not -1.
        /// </summary>
        int position;

        public Int32 Position
        {
            get { return position; }
            set { position = value; }
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(StringTable.GetString882());
            }


            // Stores the position under a key from the string table, then adds the base
            // exception's data.
            info.AddValue(StringTable.GetString883(), Position);
            base.GetObjectData(info, context);
        }
    }
}
