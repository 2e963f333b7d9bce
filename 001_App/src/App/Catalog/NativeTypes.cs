/*
 * Declares shared interop types: a Unicode string structure and a handle information structure,
 * both with sequential layout for marshalling. It also declares two static name-to-int
 * dictionaries and a callback delegate that receives a ScanResult2.
 */
using Reporting;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace App.Catalog
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct UnicodeString
    {
        internal ushort Length;
        internal ushort MaximumLength;
        [MarshalAs(UnmanagedType.LPWStr)]
        internal string Buffer;
    }

    internal class NameIndexCaches
    {
        /// <summary>
        /// Both dictionaries start null, so code must assign them before any lookup.
        /// </summary>
        internal static Dictionary<string, int> PrimaryIndexes;
        internal static Dictionary<string, int> SecondaryIndexes;
    }

    public delegate void ResultCallback(ScanResult2 result);

    internal struct NativeHandleInfo
    {
        internal int Size;
        internal IntPtr BaseAddress;
        internal IntPtr Handle;
        internal int Kind;
        internal IntPtr Owner;
        internal IntPtr Context;
    }
}
