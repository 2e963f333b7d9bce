// Stand-in for the hidden string table that the library reads as Res: the table is not
// available. Nothing is decoded: every entry holds its own name. The entries are constants,
// because the template reader switches on them.
namespace App.Import
{
    internal static class Res
    {
        public const string ContextAssemblyName = "ContextAssemblyName";
        public const string ContextCultureInfo = "ContextCultureInfo";
        public const string ContextDirectoryPath = "ContextDirectoryPath";
        public const string DecimalDisplayFormat = "DecimalDisplayFormat";
        public const string DefaultString = "DefaultString";
        public const string DesignationDynamicAboveValue = "DesignationDynamicAboveValue";
        public const string DesignationDynamicBelowValue = "DesignationDynamicBelowValue";
        public const string DesignationValue = "DesignationValue";
        public const string EasyViewNameColumn = "EasyViewNameColumn";
        public const string GXmlRootName = "GXmlRootName";
        public const string Group = "Group";
        public const string GroupNameAttribute = "GroupNameAttribute";
        public const string HasColon = "HasColon";
        public const string InstallationDirectoryKeyName = "InstallationDirectoryKeyName";
        public const string InstallationDirectoryValueName = "InstallationDirectoryValueName";
        public const string InvalidPropertiesNameFM = "InvalidPropertiesNameFM";
        public const string InvalidPropertiesNameFM1 = "InvalidPropertiesNameFM1";
        public const string InvalidPropertyNameFM1 = "InvalidPropertyNameFM1";
        public const string IsApplicationChangingAttrColumn = "IsApplicationChangingAttrColumn";
        public const string IsGroupCompleted = "IsGroupCompleted";
        public const string IsGroupDisplayed = "IsGroupDisplayed";
        public const string KeyColumnName = "KeyColumnName";
        public const string ListDisplayNameSeparator = "ListDisplayNameSeparator";
        public const string MsAccessBooleanFalse = "MsAccessBooleanFalse";
        public const string MsAccessBooleanTrue = "MsAccessBooleanTrue";
        public const string NameCannotBeNull = "NameCannotBeNull";
        public const string OptionAttributeValueNotFoundCase = "OptionAttributeValueNotFoundCase";
        public const string OptionDetail = "OptionDetail";
        public const string OptionEditable = "OptionEditable";
        public const string OptionHidden = "OptionHidden";
        public const string OptionHideOnCreateCase = "OptionHideOnCreateCase";
        public const string OptionHideOnCreateUpdateCase = "OptionHideOnCreateUpdateCase";
        public const string OptionHideOnUpdateCase = "OptionHideOnUpdateCase";
        public const string OptionInvisible = "OptionInvisible";
        public const string OptionReadOnly = "OptionReadOnly";
        public const string OptionVisibility = "OptionVisibility";
        public const string OptionVisible = "OptionVisible";
        public const string OptionsAttributeName = "OptionsAttributeName";
        public const string PluginPatternSearch = "PluginPatternSearch";
        public const string PluginScriptName = "PluginScriptName";
        public const string PropertyInvalidNameOrEmpty = "PropertyInvalidNameOrEmpty";
        public const string ReferenceAccessor = "ReferenceAccessor";
        public const string ShortTableNameColumn = "ShortTableNameColumn";
        public const string VersionColumn = "VersionColumn";
        public const string XmlTemplateNode = "XmlTemplateNode";
        public const string ZeroDate = "ZeroDate";
    }
}
