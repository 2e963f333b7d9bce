using System;
using Sql;

namespace App.Import
{
    /// <summary>
    /// The index of a stored row: an integer, a Guid, or empty. A struct, so a changed copy has to
    /// be stored back where it came from (as the record store does with its index cache).
    /// </summary>
    public struct KeyValue
    {
        private object value;

        /// <summary>
        /// Null and DBNull give an empty key; a Guid stays a Guid; any other value is an integer
        /// index.
        /// </summary>
        public KeyValue(object value)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                this.value = null;
            }
            else if (value is Guid)
            {
                this.value = value;
            }
            else
            {
                this.value = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// A fresh key of the kind the table uses: a new Guid, or an empty integer key that the
        /// record store numbers later.
        /// </summary>
        public static KeyValue Create(bool guidIndex)
        {
            return guidIndex ? new KeyValue(Guid.NewGuid()) : new KeyValue(null);
        }

        public static KeyValue Create(bool guidIndex, int index)
        {
            return guidIndex ? Create(true) : new KeyValue(index);
        }

        /// <summary>
        /// The key of the first (or only) row of a table: index 1, or the empty Guid.
        /// </summary>
        public static KeyValue CreateDefault(bool guidIndex)
        {
            return guidIndex ? new KeyValue(Guid.Empty) : new KeyValue(1);
        }

        public bool IsEmpty()
        {
            return value == null;
        }

        /// <summary>
        /// The value as written to a data row; an empty key gives DBNull.
        /// </summary>
        public object GetValue()
        {
            return value ?? DBNull.Value;
        }

        public ConstantValue ToConstant()
        {
            return new ConstantValue(value);
        }

        /// <summary>
        /// Moves an integer key to the next index (an empty one to 1) and a Guid key to a new Guid.
        /// </summary>
        public void Advance()
        {
            if (value is Guid)
            {
                value = Guid.NewGuid();
            }
            else
            {
                value = value == null ? 1 : checked((int)value + 1);
            }
        }

        /// <summary>
        /// Moves an integer key one index back, so that the next Advance gives it again.
        /// </summary>
        public void StepBack()
        {
            if (value is int)
            {
                value = checked((int)value - 1);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is KeyValue)
            {
                return object.Equals(value, ((KeyValue)obj).value);
            }
            return object.Equals(value, obj);
        }

        public override int GetHashCode()
        {
            return value == null ? 0 : value.GetHashCode();
        }
    }
}
