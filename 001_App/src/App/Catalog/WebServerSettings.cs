/*
 * Holds web server settings read and written as XML attributes. The password lives in memory only
 * as EncryptedPassword, and the serialized password attribute passes through the property, which
 * decrypts on read and encrypts on write.
 */
using App.Storage.Xml;
using System.Reflection;
using System.Xml.Serialization;

namespace App.Catalog
{
    [Obfuscation(Feature = "ReuseNames")]
    public class WebServerSettings
    {
        [XmlAttribute("enabled")] public bool Enabled;
        [XmlAttribute("port")] public int Port = 8080;
        [XmlAttribute("virtualpath")] public string VirtualPath;
        [XmlAttribute("listenaddress")] public string ListenAddress;
        [XmlAttribute("password")]
        public string Password
        {
            get { return Helpers.DecryptText(EncryptedPassword ?? StringTable.X(), StringTable.ge()); }
            // Assigning null, or getting an empty encryption result, stores null.
            set { EncryptedPassword = value != null ? Helpers.EncryptText(value, StringTable.ge()) : null; if (string.IsNullOrEmpty(EncryptedPassword)) EncryptedPassword = null; }
        }
        [XmlIgnore]
        public string EncryptedPassword;
    }
}
