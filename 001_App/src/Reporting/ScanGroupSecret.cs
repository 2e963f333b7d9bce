using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using b;
using Sql;

namespace Reporting
{
    /// <summary>
    /// The secrets of a scan group (the product key under the user flag, the install path under
    /// the machine flag), kept out of the database: each is encrypted for the current user with
    /// the data protection API and stored as a file in the application's data folder.
    /// </summary>
    public static class ScanGroupSecret
    {
        public static void SaveSecret(Guid scanGroupId, bool machine, string secret)
        {
            if (secret == null)
            {
                DeleteSecret(scanGroupId, machine);
                return;
            }
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(secret), scanGroupId.ToByteArray(), DataProtectionScope.CurrentUser);
            File.WriteAllBytes(GetFile(scanGroupId, machine), data);
        }

        /// <summary>
        /// Null when no secret is stored.
        /// </summary>
        public static string LoadSecret(Guid scanGroupId, bool machine)
        {
            string file = GetFile(scanGroupId, machine);
            if (!File.Exists(file))
            {
                return null;
            }
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(File.ReadAllBytes(file), scanGroupId.ToByteArray(), DataProtectionScope.CurrentUser));
        }

        public static void DeleteSecret(Guid scanGroupId, bool machine)
        {
            string file = GetFile(scanGroupId, machine);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        private static string GetFile(Guid scanGroupId, bool machine)
        {
            return Singleton<DataStore>.GetInstance().GetPath(DataStore.MessageKind.DataFile, scanGroupId.ToString("N") + (machine ? ".machine" : ".user"));
        }
    }
}
