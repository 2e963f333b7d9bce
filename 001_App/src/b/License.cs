using System;
using System.Collections.Generic;
using System.IO;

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
    }

    /// <summary>
    /// The licences read from the database.
    /// </summary>
    public class LicenseList : List<License>
    {
    }
}
