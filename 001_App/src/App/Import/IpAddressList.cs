using System.Collections.Generic;
using Mapping;

namespace App.Import
{
    /// <summary>
    /// A list of addresses, written as text separated by commas.
    /// </summary>
    public class IpAddressList : List<PrefixedIpAddress>
    {
        /// <summary>
        /// False, with a null list, when one of the addresses does not parse.
        /// </summary>
        public static bool TryParse(string text, out IpAddressList list)
        {
            list = new IpAddressList();
            foreach (string part in text.Split(','))
            {
                PrefixedIpAddress address;
                if (!PrefixedIpAddress.TryParse(part.Trim(), out address))
                {
                    list = null;
                    return false;
                }
                list.Add(address);
            }
            return true;
        }

        public override string ToString()
        {
            return string.Join(",", ConvertAll(address => address.ToString()).ToArray());
        }
    }
}
