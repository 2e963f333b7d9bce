namespace App.Storage.Xml
{
    /// <summary>
    /// Rijndael with a 16-byte block; the key length in bytes (16 to 32, a multiple of 4) sets
    /// the number of rounds, so the 20-byte SHA-1 hash the callers pass is used as it is.
    /// </summary>
    public class BlockCipher
    {
        private static readonly byte[] sbox = new byte[256];
        private static readonly byte[] invSbox = new byte[256];
        private byte[] roundKeys;
        private int rounds;

        static BlockCipher()
        {
            byte p = 1, q = 1;
            do
            {
                p = (byte)(p ^ (p << 1) ^ ((p & 0x80) != 0 ? 0x1B : 0));
                q ^= (byte)(q << 1);
                q ^= (byte)(q << 2);
                q ^= (byte)(q << 4);
                if ((q & 0x80) != 0) q ^= 0x09;
                int x = q ^ (q << 1) ^ (q << 2) ^ (q << 3) ^ (q << 4);
                sbox[p] = (byte)((x ^ (x >> 8)) ^ 0x63);
            } while (p != 1);
            sbox[0] = 0x63;
            for (int i = 0; i < 256; i++)
                invSbox[sbox[i]] = (byte)i;
        }

        private static byte Mul(byte a, int b)
        {
            int result = 0;
            for (; b != 0; b >>= 1)
            {
                if ((b & 1) != 0) result ^= a;
                a = (byte)((a << 1) ^ ((a & 0x80) != 0 ? 0x1B : 0));
            }
            return (byte)result;
        }

        public void A(byte[] key)
        {
            int nk = key.Length / 4;
            rounds = (nk > 4 ? nk : 4) + 6;
            roundKeys = new byte[16 * (rounds + 1)];
            System.Array.Copy(key, roundKeys, 4 * nk);
            byte rcon = 1;
            for (int i = nk; i < 4 * (rounds + 1); i++)
            {
                byte[] t = new byte[4];
                System.Array.Copy(roundKeys, 4 * (i - 1), t, 0, 4);
                if (i % nk == 0)
                {
                    t = new byte[] { (byte)(sbox[t[1]] ^ rcon), sbox[t[2]], sbox[t[3]], sbox[t[0]] };
                    rcon = Mul(rcon, 2);
                }
                else if (nk > 6 && i % nk == 4)
                {
                    t = new byte[] { sbox[t[0]], sbox[t[1]], sbox[t[2]], sbox[t[3]] };
                }
                for (int j = 0; j < 4; j++)
                    roundKeys[4 * i + j] = (byte)(roundKeys[4 * (i - nk) + j] ^ t[j]);
            }
        }

        /// <summary>
        /// Encrypts one 16-byte block.
        /// </summary>
        public void A(byte[] input, byte[] output)
        {
            byte[] s = (byte[])input.Clone();
            AddRoundKey(s, 0);
            for (int round = 1; round <= rounds; round++)
            {
                byte[] t = new byte[16];
                for (int i = 0; i < 16; i++)
                    t[i] = sbox[s[(i + 4 * (i % 4)) % 16]];
                if (round < rounds)
                {
                    for (int c = 0; c < 16; c += 4)
                    {
                        byte a0 = t[c], a1 = t[c + 1], a2 = t[c + 2], a3 = t[c + 3];
                        t[c] = (byte)(Mul(a0, 2) ^ Mul(a1, 3) ^ a2 ^ a3);
                        t[c + 1] = (byte)(a0 ^ Mul(a1, 2) ^ Mul(a2, 3) ^ a3);
                        t[c + 2] = (byte)(a0 ^ a1 ^ Mul(a2, 2) ^ Mul(a3, 3));
                        t[c + 3] = (byte)(Mul(a0, 3) ^ a1 ^ a2 ^ Mul(a3, 2));
                    }
                }
                s = t;
                AddRoundKey(s, round);
            }
            System.Array.Copy(s, output, 16);
        }

        /// <summary>
        /// Decrypts one 16-byte block.
        /// </summary>
        public void a(byte[] input, byte[] output)
        {
            byte[] s = (byte[])input.Clone();
            for (int round = rounds; round >= 1; round--)
            {
                AddRoundKey(s, round);
                if (round < rounds)
                {
                    for (int c = 0; c < 16; c += 4)
                    {
                        byte a0 = s[c], a1 = s[c + 1], a2 = s[c + 2], a3 = s[c + 3];
                        s[c] = (byte)(Mul(a0, 14) ^ Mul(a1, 11) ^ Mul(a2, 13) ^ Mul(a3, 9));
                        s[c + 1] = (byte)(Mul(a0, 9) ^ Mul(a1, 14) ^ Mul(a2, 11) ^ Mul(a3, 13));
                        s[c + 2] = (byte)(Mul(a0, 13) ^ Mul(a1, 9) ^ Mul(a2, 14) ^ Mul(a3, 11));
                        s[c + 3] = (byte)(Mul(a0, 11) ^ Mul(a1, 13) ^ Mul(a2, 9) ^ Mul(a3, 14));
                    }
                }
                byte[] t = new byte[16];
                for (int i = 0; i < 16; i++)
                    t[(i + 4 * (i % 4)) % 16] = invSbox[s[i]];
                s = t;
            }
            AddRoundKey(s, 0);
            System.Array.Copy(s, output, 16);
        }

        private void AddRoundKey(byte[] state, int round)
        {
            for (int i = 0; i < 16; i++)
                state[i] ^= roundKeys[16 * round + i];
        }
    }
}
