/*
 * Represents an IPv4 or IPv6 address paired with a prefix length and supports subnet arithmetic on
 * it. TryParse, and Parse and Resolve built on it, turn "address/prefix" text into instances.
 * ApplyMask, Broadcast, Next and GetBounds each compute a new instance from the address bytes.
 * Formatting, equality, hashing and ordering all take both the address and the prefix into
 * account. The prefix can only be set through the private setter, so instances made with a public
 * constructor carry prefix 0, which formatting treats as "no prefix".
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace Mapping
{
	public class PrefixedIpAddress : System.ICloneable, System.IComparable, IXmlSerializable
	{
		/// <summary>
		/// Holds the address itself; every operation reads its bytes, family and scope rather than
		/// keeping copies.
		/// </summary>
		private System.Net.IPAddress address;
		private byte prefixLength;
		/// <summary>
		/// A 4-byte array builds an IPv4 address and ignores scopeId; any other length goes to the
		/// IPv6 constructor, which rejects arrays that are not 16 bytes.
		/// </summary>
		public PrefixedIpAddress(byte[] bytes, long scopeId)
		{
			if (bytes == null)
			{
				throw new global::System.ArgumentNullException("address");
			}
			if (bytes.Length == 4)
			{
				this.address = new System.Net.IPAddress(bytes);
				return;
			}
			this.address = new System.Net.IPAddress(bytes, scopeId);
		}
		public PrefixedIpAddress(byte[] bytes): this(bytes, 0L)
		{
		}
		public PrefixedIpAddress()
		{
			this.address = new System.Net.IPAddress(0L);
		}
		public byte[] AddressBytes()
		{
			return this.address.GetAddressBytes();
		}
		public global::System.Net.Sockets.AddressFamily AddressFamily()
		{
			return this.address.AddressFamily;
		}
		public long ScopeId()
		{
			return this.address.ScopeId;
		}
		public byte PrefixLength()
		{
			return this.prefixLength;
		}
		private void SetPrefixLength(byte value)
		{
			this.prefixLength = value;
		}
		/// <summary>
		/// A null text throws on LastIndexOf instead of returning false. The prefix after the last
		/// '/' only has to fit in a byte; it is not checked against the address width.
		/// </summary>
		public static bool TryParse(string text, out PrefixedIpAddress result)
		{
			result = null;
			byte prefix = 0;
			int slash = text.LastIndexOf('/');
			if (slash >= 0)
			{
				string prefixText = text.Substring(slash + 1);
				if (!System.Byte.TryParse(prefixText, out prefix))
				{
					return false;
				}
				text = text.Substring(0, slash);
			}
			global::System.Net.IPAddress parsed;
			// Text without ':' is treated as IPv4 and must be exactly four dotted byte values, so
			// shorthand forms like "10.1" are rejected here even though IPAddress.TryParse would
			// accept them.
			if (text.IndexOf(':') < 0)
			{
				string[] parts = text.Split(new char[]
				{
					'.'
				});
				if (parts.Length != 4)
				{
					return false;
				}
				byte[] array = new byte[4];
				int index = 0;
				string[] array2 = parts;
				for (int i = 0; i < array2.Length; i++)
				{
					string part = array2[i];
					System.Byte value;
					if (!System.Byte.TryParse(part, out value))
					{
						return false;
					}
					array[index++] = value;
				}
				parsed = new global::System.Net.IPAddress(array);
			}
			else
			{
				// A numeric zone such as "fe80::1%3" is left in place so IPAddress.TryParse turns
				// it into ScopeId 3; a non-numeric zone is cut off before parsing.
				int percent = text.IndexOf('%');
				if (percent > 0)
				{
					string scopeText = text.Substring(percent + 1);
					int scope;
					if (!global::System.Int32.TryParse(scopeText, out scope))
					{
						text = text.Substring(0, percent);
					}
				}
				if (!global::System.Net.IPAddress.TryParse(text, out parsed))
				{
					return false;
				}
			}
			// Only IPv6 results pass the scope on; the prefix is applied afterwards to either
			// kind.
			if (parsed.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetworkV6)
			{
				result = new PrefixedIpAddress(parsed.GetAddressBytes(), parsed.ScopeId);
			}
			else
			{
				result = new PrefixedIpAddress(parsed.GetAddressBytes());
			}
			result.SetPrefixLength(prefix);
			return true;
		}
		public static PrefixedIpAddress Parse(string text)
		{
			PrefixedIpAddress result;
			if (!TryParse(text, out result))
			{
				throw new System.FormatException(global::System.String.Format(StringTable.GetString966(), text));
			}
			return result;
		}
		/// <summary>
		/// Each resolved address is round-tripped through its text form, so every result has prefix
		/// 0 and IPv6 results keep their numeric scope.
		/// </summary>
		public static System.Collections.Generic.IList<PrefixedIpAddress> Resolve(string hostName)
		{
			System.Net.IPHostEntry iPHostEntry = System.Net.Dns.GetHostByName(hostName);
			global::System.Collections.Generic.List<PrefixedIpAddress> list = new global::System.Collections.Generic.List<PrefixedIpAddress>();
			System.Net.IPAddress[] addressList = iPHostEntry.AddressList;
			for (int i = 0; i < addressList.Length; i++)
			{
				System.Net.IPAddress iPAddress = addressList[i];
				list.Add(PrefixedIpAddress.Parse(iPAddress.ToString()));
			}
			return list;
		}
		public global::Mapping.PrefixedIpAddress ApplyMask(global::Mapping.PrefixedIpAddress mask)
		{
			byte[] array = this.AddressBytes();
			byte[] array2 = mask.AddressBytes();
			if (array.Length == array2.Length)
			{
				byte b = 0;
				bool flag = false;
				int num = 0;
				while (num < array.Length)
				{
					byte b2 = array2[num];
					for (int bit = 0; bit < 8; bit++)
					{
						// Checks bits from most to least significant; once a 0 has been seen, any
						// later 1 makes the mask non-contiguous.
						if ((b2 & (1 << (7 - bit))) > 0)
						{
							if (flag)
							{
								return null;
							}
							b += 1;
						}
						else
						{
							flag = true;
						}
					}
					array[num] &= array2[num];
					num++;
				}
				PrefixedIpAddress masked = new Mapping.PrefixedIpAddress(array);
				masked.SetPrefixLength(b);
				return masked;
			}
			return null;
		}
		public global::Mapping.PrefixedIpAddress Broadcast()
		{
			byte[] array = this.AddressBytes();
			for (int i = 0; i < array.Length; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					if ((int)this.PrefixLength() <= i * 8 + j)
					{
						array[i] |= (byte)(1 << (7 - j));
					}
				}
			}
			return new Mapping.PrefixedIpAddress(array);
		}
		public global::Mapping.PrefixedIpAddress Next()
		{
			byte[] array = this.AddressBytes();
			int num = 1;
			for (int i = (int)array.GetLength(0) - 1; i >= 0; i--)
			{
				int num2 = (int)array[i];
				num2 += num;
				num = num2 >> 8;
				num2 &= 255;
				array[i] = (byte)num2;
			}
			if (this.AddressFamily() == global::System.Net.Sockets.AddressFamily.InterNetworkV6)
			{
				return new Mapping.PrefixedIpAddress(array, this.ScopeId());
			}
			return new Mapping.PrefixedIpAddress(array);
		}
		public global::Mapping.PrefixedIpAddress[] GetBounds(global::Mapping.PrefixedIpAddress mask)
		{
			if (this.AddressFamily() == global::System.Net.Sockets.AddressFamily.InterNetwork)
			{
				byte[] array = this.AddressBytes();
				byte[] array2 = mask.AddressBytes();
				byte[] array3 = new byte[array.Length];
				byte[] array4 = new byte[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array3[i] = (byte)(array[i] & array2[i]);
					array4[i] = (byte)(array[i] | (array2[i] ^ 255));
				}
				array3[3] |= 1;
				array4[3] &= 254;
				global::Mapping.PrefixedIpAddress[] bounds = new Mapping.PrefixedIpAddress[2];
				bounds[0] = new Mapping.PrefixedIpAddress(array3);
				bounds[1] = new Mapping.PrefixedIpAddress(array4);
				return bounds;
			}
			throw new global::System.NotImplementedException(StringTable.GetString967());
		}
		public string ToExpandedString()
		{
			global::System.Net.IPAddress iPAddress = this.address;
			byte[] addressBytes = iPAddress.GetAddressBytes();
			string text;
			if (this.address.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetwork)
			{
				text = global::System.String.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString968(), new object[]
				{
					addressBytes[0],
					addressBytes[1],
					addressBytes[2],
					addressBytes[3]
				});
			}
			else
			{
				// Each IPv6 group is a big-endian byte pair. For example, bytes 0x20 and 0x01 give
				// 8193; the format string decides how each group is rendered.
				text = global::System.String.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString969(), new object[]
				{
					(int)addressBytes[0] * 256 + (int)addressBytes[1],
					(int)addressBytes[2] * 256 + (int)addressBytes[3],
					(int)addressBytes[4] * 256 + (int)addressBytes[5],
					(int)addressBytes[6] * 256 + (int)addressBytes[7],
					(int)addressBytes[8] * 256 + (int)addressBytes[9],
					(int)addressBytes[10] * 256 + (int)addressBytes[11],
					(int)addressBytes[12] * 256 + (int)addressBytes[13],
					(int)addressBytes[14] * 256 + (int)addressBytes[15]
				});
				// The scope is appended after '%' as an unsigned number, and only when it is
				// nonzero.
				if (iPAddress.ScopeId != 0L)
				{
					text = text + global::System.String.Concat(new object[]
					{
						'%',
						(uint)iPAddress.ScopeId
					});
				}
			}
			// The separator and prefix are appended only for a nonzero prefix, the same rule
			// ToString uses.
			if (this.PrefixLength() == 0)
			{
				return text;
			}
			return text + StringTable.GetText30() + this.PrefixLength().ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}
		public override string ToString()
		{
			if (this.PrefixLength() == 0)
			{
				return this.address.ToString();
			}
			return this.address.ToString() + StringTable.GetText30() + this.PrefixLength().ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}
		public override int GetHashCode()
		{
			// Mixes in the prefix so that instances which are Equal, having the same address and
			// prefix, also hash the same.
			return this.address.GetHashCode() ^ (int)this.PrefixLength();
		}
		public override bool Equals(object obj)
		{
			global::Mapping.PrefixedIpAddress other = obj as global::Mapping.PrefixedIpAddress;
			return other != null && (int)other.PrefixLength() == (int)this.PrefixLength() && this.address.Equals(other.address);
		}
		/// <summary>
		/// A null argument sorts before this instance. IPv4 sorts before IPv6. Equal families
		/// compare bytes lexicographically. Ties are then broken by scope for IPv6, or by prefix
		/// otherwise.
		/// </summary>
		public int CompareTo(object obj)
		{
			global::Mapping.PrefixedIpAddress other = obj as global::Mapping.PrefixedIpAddress;
			if (other == null)
			{
				return 1;
			}
			if (other.address.AddressFamily != this.address.AddressFamily)
			{
				if (this.address.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetwork)
				{
					return -1;
				}
				if (this.address.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetworkV6)
				{
					return 1;
				}
			}
			byte[] addressBytes = other.address.GetAddressBytes();
			byte[] addressBytes2 = this.address.GetAddressBytes();
			int num = 0;
			while (num < addressBytes2.Length)
			{
				int comparison = addressBytes2[num].CompareTo(addressBytes[num]);
				if (comparison != 0)
				{
					return comparison;
				}
				num++;
			}
			if (this.address.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetworkV6)
			{
				return this.address.ScopeId.CompareTo(other.address.ScopeId);
			}
			return this.PrefixLength().CompareTo(other.PrefixLength());
		}
		/// <summary>
		/// Reference-null checks avoid recursing into this operator. Two nulls are equal; one null
		/// is unequal.
		/// </summary>
		public static bool operator ==(global::Mapping.PrefixedIpAddress e, global::Mapping.PrefixedIpAddress f)
		{
			return ((object)e == null && (object)f == null) || ((object)e != null && (object)f != null && e.Equals(f));
		}
		public static bool operator !=(global::Mapping.PrefixedIpAddress e, global::Mapping.PrefixedIpAddress f)
		{
			return !(e == f);
		}
		/// <summary>
		/// A null left operand throws; a null right operand is handled by CompareTo, which returns
		/// 1.
		/// </summary>
		public static bool operator <(global::Mapping.PrefixedIpAddress e, global::Mapping.PrefixedIpAddress f)
		{
			if (e == null)
			{
				throw new global::System.ArgumentNullException(StringTable.GetString970());
			}
			return e.CompareTo(f) < 0;
		}
		public static bool operator >(global::Mapping.PrefixedIpAddress e, global::Mapping.PrefixedIpAddress f)
		{
			if (e == null)
			{
				throw new global::System.ArgumentNullException(StringTable.GetString970());
			}
			return e.CompareTo(f) > 0;
		}
		/// <summary>
		/// Copies the bytes, the IPv6 scope and the prefix, so the copy is Equal to the source.
		/// </summary>
		public object Clone()
		{
			global::Mapping.PrefixedIpAddress copy;
			if (this.address.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetworkV6)
			{
				copy = new Mapping.PrefixedIpAddress(this.address.GetAddressBytes(), this.address.ScopeId);
			}
			else
			{
				copy = new Mapping.PrefixedIpAddress(this.address.GetAddressBytes());
			}
			copy.SetPrefixLength(this.PrefixLength());
			return copy;
		}
		public global::System.Xml.Schema.XmlSchema GetSchema()
		{
			throw new global::System.Exception(StringTable.GetText150());
		}
		public void ReadXml(global::System.Xml.XmlReader e)
		{
			throw new global::System.Exception(StringTable.GetText150());
		}
		/// <summary>
		/// Writes the same text ToString produces, which Parse accepts back.
		/// </summary>
		public void WriteXml(global::System.Xml.XmlWriter e)
		{
			if (e == null)
			{
				throw new global::System.ArgumentNullException(StringTable.GetString971());
			}
			e.WriteString(this.ToString());
		}
	}
}
