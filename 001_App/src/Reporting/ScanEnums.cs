/*
 * Holds enumerations and delegates for scan results and import states. XmlEnum attributes fix the
 * text each value has in XML, and Color attributes pair values with a display label and, for most,
 * a colour name.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using App.Storage.Xml;

namespace Reporting
{
    /// <summary>
    /// Success is not marked by sign: Ok is 0, while OkNoWmi, OkSnmp, OkSsh and OkInvalid are
    /// negative like the failures. Values run from 0 down to -36 and skip -4 to -9, -14 and -15.
    /// </summary>
    [TypeConverter(typeof(Renlaza.FX.XmlEnumConverterWithIntegerFallback))]
    public enum ScanResult : long
    {
        [XmlEnum("Ok")] Ok = 0L,
        [XmlEnum("OkNoWmi")] OkNoWmi = -1L,
        [XmlEnum("OkSnmp")] OkSnmp = -2L,
        /// <summary>
        /// The XML text "OkSSH" differs in case from the member name OkSsh.
        /// </summary>
        [XmlEnum("OkSSH")] OkSsh = -3L,
        [XmlEnum("OkInvalid")] OkInvalid = -10L,
        [XmlEnum("Aborted")] Aborted = -11L,
        [XmlEnum("Timeout")] Timeout = -12L,
        [XmlEnum("NoSnmp")] NoSnmp = -13L,
        [XmlEnum("NoAnswer")] NoAnswer = -16L,
        [XmlEnum("NoRegistry")] NoRegistry = -17L,
        [XmlEnum("LocalVersion")] LocalVersion = -18L,
        [XmlEnum("InternalError")] InternalError = -19L,
        [XmlEnum("ScriptError")] ScriptError = -20L,
        [XmlEnum("Assert")] Assert = -21L,
        [XmlEnum("InvalidArgument")] InvalidArgument = -22L,
        [XmlEnum("InvalidState")] InvalidState = -23L,
        [XmlEnum("WmiFailure")] WmiFailure = -24L,
        [XmlEnum("WsaStartupFailure")] WsaStartupFailure = -25L,
        [XmlEnum("UserException")] UserException = -26L,
        [XmlEnum("InvalidOid")] InvalidOid = -27L,
        [XmlEnum("NotSupported")] NotSupported = -28L,
        [XmlEnum("RegistryFail")] RegistryFail = -29L,
        [XmlEnum("DnsResolveFail")] DnsResolveFail = -30L,
        [XmlEnum("UnsupportedAsType")] UnsupportedAsType = -31L,
        [XmlEnum("CallerAborted")] CallerAborted = -32L,
        [XmlEnum("TooManyNestedCalls")] TooManyNestedCalls = -33L,
        [XmlEnum("SnmpError")] SnmpError = -34L,
        [XmlEnum("UnmanagedException")] UnmanagedException = -35L,
        [XmlEnum("SshError")] SshError = -36L
    }

    public delegate bool ResultFilter(ScanResult2 result);

    /// <summary>
    /// Declaration order is not numeric order here: Enabled is 1 and Excluded is 2.
    /// </summary>
    [TypeConverter(typeof(Renlaza.FX.XmlEnumConverter))]
    public enum ActivationState
    {
        [XmlEnum("disabled")]
        [Color("«Disabled»", ForeColorName = "gray")]
        Disabled = 0,
        [XmlEnum("excluded")]
        [Color("«Excluded»", ForeColorName = "red")]
        Excluded = 2,
        [XmlEnum("enabled")]
        [Color("«Enabled»", ForeColorName = "green")]
        Enabled = 1
    }

    public enum ProcessingStage
    {
        Initial = 0,
        Loading = 1,
        Validating = 2,
        Applying = 3,
        Completed = 4
    }

    /// <summary>
    /// This attribute lets the delegate be marshalled as a stdcall function pointer for native
    /// code, with its strings passed as UTF-16.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    public delegate bool ItemCallback(string name, int level, string text, string data);

    /// <summary>
    /// NotSet has no Color attribute, and Placeholder's label is empty.
    /// </summary>
    public enum InsertState
    {
        NotSet = 0,
        [Color("")]
        Placeholder = 1,
        [Color("«Waiting for insert»", ForeColorName = "Goldenrod")]
        WaitingForInsert = 2,
        [Color("«Inserting»")]
        Inserting = 3,
        [Color("«Inserted»", ForeColorName = "Green")]
        Inserted = 4,
        [Color("«Ignored»", ForeColorName = "Gray")]
        Ignored = 5,
        [Color("«Declined»", ForeColorName = "Red")]
        Declined = 6,
        [Color("«Failed»", ForeColorName = "Red")]
        Failed = 7,
        [Color("«Discarded»", ForeColorName = "Brown")]
        Discarded = 8
    }

    /// <summary>
    /// Values step by ten. Directory is written as "CollectionDirectory" in XML, while each other
    /// member's XML text matches its name.
    /// </summary>
    [TypeConverter(typeof(Renlaza.FX.XmlEnumConverter))]
    public enum CollectionSourceType
    {
        [XmlEnum("CollectionDirectory")]
        [Color("«Directory»")]
        Directory = 10,
        [Color("«Active Directory»")]
        [XmlEnum("ADQuery")]
        ADQuery = 20,
        [Color("«IP range»")]
        [XmlEnum("IpRange")]
        IpRange = 30,
        [XmlEnum("Host")]
        [Color("«Host»")]
        Host = 40
    }
}
