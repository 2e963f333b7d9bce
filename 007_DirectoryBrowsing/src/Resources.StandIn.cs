/// <summary>
/// Stand-in for the snap-in's hidden string table (Resources.cs): the accessors that the recovered
/// table lacks, each returning its own name. Nothing is decoded.
/// </summary>
internal partial class Resources
{
    public static string A() { return "A"; }
    public static string a() { return "a"; }
    public static string AboutValue() { return "AboutValue"; }
    public static string ActionKeySeparator() { return "ActionKeySeparator"; }
    public static string AlternateProtocolOpenCommand() { return "AlternateProtocolOpenCommand"; }
    public static string ar() { return "ar"; }
    public static string aS() { return "aS"; }
    public static string @as() { return "as"; }
    public static string AssetInfoTable() { return "AssetInfoTable"; }
    public static string aT() { return "aT"; }
    public static string at() { return "at"; }
    public static string aU() { return "aU"; }
    public static string au() { return "au"; }
    public static string aV() { return "aV"; }
    public static string BusyIconFormat() { return "BusyIconFormat"; }
    public static string ChildrenTag() { return "ChildrenTag"; }
    public static string ConsoleItemTag() { return "ConsoleItemTag"; }
    public static string CreateDatabaseCaption() { return "CreateDatabaseCaption"; }
    public static string CreateDatabaseQuestion() { return "CreateDatabaseQuestion"; }
    public static string DelegateExecuteClsid() { return "DelegateExecuteClsid"; }
    public static string DelegateExecuteValueName() { return "DelegateExecuteValueName"; }
    public static string DeleteCommand() { return "DeleteCommand"; }
    public static string DisplayNameTag() { return "DisplayNameTag"; }
    public static string E() { return "E"; }
    public static string e() { return "e"; }
    public static string EmptyStatusText() { return "EmptyStatusText"; }
    public static string ErrorCaption() { return "ErrorCaption"; }
    public static string ExternalErrorKey() { return "ExternalErrorKey"; }
    public static string F() { return "F"; }
    public static string FingerprintTag() { return "FingerprintTag"; }
    public static string GuidPrefix() { return "GuidPrefix"; }
    public static string GuidSuffix() { return "GuidSuffix"; }
    public static string HttpProtocol() { return "HttpProtocol"; }
    public static string HttpsProtocol() { return "HttpsProtocol"; }
    public static string I() { return "I"; }
    public static string i() { return "i"; }
    public static string LastItemErrorFormat() { return "LastItemErrorFormat"; }
    public static string LicenseCaption() { return "LicenseCaption"; }
    public static string ListingTextAttribute() { return "ListingTextAttribute"; }
    public static string MissingIcon() { return "MissingIcon"; }
    public static string NameAttribute() { return "NameAttribute"; }
    public static string NameStringValue() { return "NameStringValue"; }
    public static string NextItemErrorFormat() { return "NextItemErrorFormat"; }
    public static string NoDataModelMessage() { return "NoDataModelMessage"; }
    public static string NoNewerUpdate() { return "NoNewerUpdate"; }
    public static string OpenIcon() { return "OpenIcon"; }
    public static string OrphanedTag() { return "OrphanedTag"; }
    public static string ProtocolKeyPrefix() { return "ProtocolKeyPrefix"; }
    public static string ProtocolKeySuffix() { return "ProtocolKeySuffix"; }
    public static string ProtocolOpenCommand() { return "ProtocolOpenCommand"; }
    public static string ReloadingNamespaceText() { return "ReloadingNamespaceText"; }
    public static string RenameToDeleteCommandMessage() { return "RenameToDeleteCommandMessage"; }
    public static string ResolvedAddressTag() { return "ResolvedAddressTag"; }
    public static string RloginProtocol() { return "RloginProtocol"; }
    public static string RootIcon() { return "RootIcon"; }
    public static string RshProtocol() { return "RshProtocol"; }
    public static string s() { return "s"; }
    public static string SnapInsKey() { return "SnapInsKey"; }
    public static string SoftwareTable() { return "SoftwareTable"; }
    public static string SplashLogo() { return "SplashLogo"; }
    public static string StandAloneKey() { return "StandAloneKey"; }
    public static string TelnetProtocol() { return "TelnetProtocol"; }
    public static string Tn3270Protocol() { return "Tn3270Protocol"; }
    public static string UninstallSnapInsKey() { return "UninstallSnapInsKey"; }
    public static string UpdateCaption() { return "UpdateCaption"; }
    public static string UpdatePackageName() { return "UpdatePackageName"; }
    public static string ViewSourceLowerProtocol() { return "ViewSourceLowerProtocol"; }
    public static string ViewSourceProtocol() { return "ViewSourceProtocol"; }
}
