/*
 * Sends a Wake-on-LAN magic packet over UDP and parses a textual MAC address into the six bytes
 * that SendMagicPacket's second argument expects.
 */
using System;
using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;

namespace App.Catalog
{
    public static class WakeOnLan
    {
        public static void SendMagicPacket(Mapping.PrefixedIpAddress address, byte[] linkLayerAdress)
        {
            using (UdpClient c = new UdpClient())
            {
                // For a UDP client, Connect only fixes the destination, the given address on port
                // 9; nothing goes out until Send.
                c.Connect(new IPAddress(address.AddressBytes()), 9);
                // The payload is 102 bytes: six 0xFF bytes, then the address repeated 16 times at
                // offsets 6, 12 and so on up to 96, so the last copy fills bytes 96 to 101. Only
                // the first six bytes of linkLayerAdress are read.
                byte[] payload = new byte[16 * 6 + 6];
                for (int i = 0; i < 6; i++) payload[i] = (byte)0xFF;
                for (int i = 1; i <= 16; i++) for (int j = 0; j < 6; j++) payload[i * 6 + j] = linkLayerAdress[j];
                c.Send(payload, payload.Length);
            }
        }
        public static byte[] ParseMacAddress(string address)
        {
            byte[] macBytes = new byte[6];
            // Every ':' and '-' is removed, and exactly 12 hex digits of either case must remain,
            // or the call throws. For example, the pair "1F" gives 1, then 1 << 4 plus 15, which
            // is 31.
            string fixedAddress = address.Replace(":", "").Replace("-", "");
            if (fixedAddress.Length != 12) throw new Exception(string.Format("Wrong WOL adress: '{0}'", address));
            for (int i = 0; i < 6; i++)
            {
                byte currentByte = 0;
                for (int j = 0; j < 2; j++)
                {
                    currentByte <<= 4;
                    char c = char.ToLower(fixedAddress[(i * 2) + j]);
                    if (c >= '0' && c <= '9') currentByte += (byte)(c - '0');
                    else if (c >= 'a' && c <= 'f') currentByte += (byte)(c - 'a' + 10);
                    else throw new Exception(string.Format("Wrong WOL adress: '{0}'", address));
                }
                macBytes[i] = currentByte;
            }
            return macBytes;
        }
    }
}
