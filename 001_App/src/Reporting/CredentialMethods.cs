/*
 * Holds the credential method names as shared read-only strings between no-translate markers; the
 * letter case differs between entries, such as SSHLINUX and Registry.
 */
namespace Reporting
{
    public static class CredentialMethods
    {
        //no-translate-begin
        public static readonly string UserEditable = "UserEditable";
        public static readonly string Registry = "Registry";

        public static readonly string SshLinux = "SSHLINUX";

        public static readonly string None = "None";

        public static readonly string WMI = "WMI";

        public static readonly string SNMP = "SNMP";
        public static readonly string SshMac = "SSHMAC";
        //no-translate-end
    }
}
