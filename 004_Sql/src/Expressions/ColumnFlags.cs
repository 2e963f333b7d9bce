/*
 * ColumnFlags is a combinable bit set with three single-bit flags and NoFlags as zero.
 */
using System;

namespace Expressions {
    [Flags]
    public enum ColumnFlags {
        NoFlags = 0,
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4
    }
   }
