/*
 * Exception type whose message can be built from a composite format string and arguments,
 * formatted with the invariant culture.
 */
using App.Import;
using Timer = System.Timers.Timer;
using Th = System.Threading;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;

namespace App.Import {
[System.Serializable] public class FormattedException2: System.Exception {
    public FormattedException2() {
    }
    public FormattedException2(string message) : base(message) {
    }
    public FormattedException2(string message,System.Exception innerException) : base(message,innerException) {
    }
    /// <summary>
    /// Formats first and then chains to the message constructor, so ("Row {0} failed", 5) gives
    /// "Row 5 failed" on any locale; a call with only a string, or a string and an Exception, binds
    /// to the overloads above instead.
    /// </summary>
    public FormattedException2(string format,params object[] args) : this( string.Format( System.Globalization.CultureInfo.InvariantCulture,format,args ) ) {
    }
    /// <summary>
    /// Restores the base exception state when a serialized instance is read back.
    /// </summary>
    protected FormattedException2(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context) : base(info,context) {
    }
}}
