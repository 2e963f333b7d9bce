/*
 * An immutable two-value struct with value equality. Both fields are set once in the constructor,
 * and Equals, ==, != and GetHashCode compare each half through EqualityComparer<T>.Default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Reporting
{
    /// <summary>        
    /// İki değeri tutan yapı
    /// </summary>
    [DebuggerDisplay("First={m_t1}, Second={m_t2}")]
    public struct Pair<T0, T1> : IEquatable<Pair<T0, T1>>
    {
        #region Instance Fields
        private readonly T0 first;
        private readonly T1 second;
        #endregion

        #region Constructors
        public Pair(T0 parV1, T1 parV2)
        {
            first = parV1;
            second = parV2;
        }
        #endregion

        #region Properties
        public T0 First
        {
            get { return first; }
        }
        public T1 Second
        {
            get { return second; }
        }
        #endregion

        #region Methods
        public Boolean Equals(Pair<T0, T1> other)
        {
            // The default comparers accept null on either side, so two (null, 1) pairs are equal.
            // For example, (1, "a") equals (1, "a") but not (1, "b").
            return EqualityComparer<T0>.Default.Equals(first, other.first) && 
                EqualityComparer<T1>.Default.Equals(second, other.second);
        }

        public override Boolean Equals(Object obj)
        {
            // Null or a boxed value of any other type gives false.
            return obj is Pair<T0, T1> && Equals((Pair<T0, T1>)obj);
        }

        public override Int32 GetHashCode()
        {
            // XOR of the halves' hashes gives equal pairs equal hashes, as Equals requires.
            return EqualityComparer<T0>.Default.GetHashCode(first) ^
                   EqualityComparer<T1>.Default.GetHashCode(second);
        }

        public static Boolean operator ==(Pair<T0, T1> parLHSop, Pair<T0, T1> parRHSop)
        {
            return parLHSop.Equals(parRHSop);
        }

        public static Boolean operator !=(Pair<T0, T1> parLHSop, Pair<T0, T1> parRHSop)
        {
            return !parLHSop.Equals(parRHSop);
        }

        public override String ToString()
        {
            // Uses the invariant culture, so numbers print the same whatever the thread culture.
            return String.Format(CultureInfo.InvariantCulture, StringTable.GetText371(), first, second);
        }
        #endregion
    }
}
