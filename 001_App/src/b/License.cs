using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace b
{
    /// <summary>
    /// Stand-in for a stored licence. The licence text format and its signature check are not in
    /// the recovered code, so no licence text is accepted: the constructor refuses every stream,
    /// and the callers skip the row, as they do for any licence that does not parse. The licence
    /// limits then fall back to the unlicensed ones.
    /// </summary>
    public class License
    {
        private Guid upgradeCode;
        private string productCode;
        private string kind;
        private DateTime? expirationDate;
        private string productName;
        private string customerName;

        public License(Stream licenceText)
        {
            throw new InvalidDataException();
        }

        public Guid GetUpgradeCode()
        {
            return upgradeCode;
        }

        public string GetProductCode()
        {
            return productCode;
        }

        public string GetKind()
        {
            return kind;
        }

        public DateTime? GetExpirationDate()
        {
            return expirationDate;
        }

        public string GetProductName()
        {
            return productName;
        }

        public string GetCustomerName()
        {
            return customerName;
        }

        /// <summary>
        /// The signature check is not in the recovered code: no signature is accepted.
        /// </summary>
        public bool VerifyFileSignature()
        {
            return false;
        }

        /// <summary>
        /// The licence text format is not in the recovered code (and no licence is ever read).
        /// </summary>
        public void WriteLicenceNode(XmlWriter writer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The licences read from the database.
    /// </summary>
    public class LicenseList : List<License>
    {
        /// <summary>
        /// Reads the licence file; each licence goes through the License constructor, which
        /// refuses it, so reading a file ends in InvalidDataException.
        /// </summary>
        public bool ReadFromFile(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                Add(new License(stream));
            }
            return true;
        }
    }
}
