using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services
{
    /// <summary>
    /// Who may use the web interface through remote access (kept as a user setting): remote
    /// access is on only when it is enabled and at least one user is named.
    /// </summary>
    public class AccessSettings
    {
        [XmlAttribute("enabled")] public bool Enabled;

        [XmlElement("user")] public List<string> Users = new List<string>();
    }
}
