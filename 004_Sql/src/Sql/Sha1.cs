/*
 * Computes a SHA-1 digest in managed code. ComputeHash pads the input to whole 64-byte blocks: a
 * 0x80 byte, zeros, then the bit length as 8 big-endian bytes. It passes the padded buffer and its
 * block count to ProcessBlocks, which runs the 80-round compression on each block and returns the
 * 20-byte digest. ComputeFileHash reads a file into memory and hands it to ComputeHash, and
 * RoundFunction supplies each round's boolean function.
 */
using System;
using System.IO;

namespace Sql
{
    /// <summary>
    /// SHA-1 (secure hash algorithm)'nın management implementasyonu.
    ///  RFC 3174</summary>
    public static class Sha1
    {
        /// <summary>
        /// Başlangıç değerleri (H0 - H4)
        /// </summary>
        private const UInt32 H0 = 0x67452301;
        private const UInt32 H1 = 0xEFCDAB89;
        private const UInt32 H2 = 0x98BADCFE;
        private const UInt32 H3 = 0x10325476;
        private const UInt32 H4 = 0xC3D2E1F0;
        
        public static Byte[] ComputeHash(byte[] parIn)
        {
            if (parIn == null)
                throw new ArgumentNullException(StringTable.GetText511());

            // Count of full 64-byte blocks; one or two more are added below for the tail, padding
            // and length.
            Int32 parIt = parIn.Length >> 6;
            Int32 i;
            // A remainder under 56 leaves room for the 0x80 byte and 8 length bytes in one block;
            // otherwise a second block is needed. For example, 3 bytes give 1 block with 53
            // padding bytes (3+53+8 = 64), 60 bytes give 2 blocks with 60 padding bytes (60+60+8 =
            // 128), and 64 bytes give 2 blocks with 56 padding bytes (64+56+8 = 128).
            if ((parIn.Length & 0x3f) < 56)
            {
                parIt++;
                i = 56;
            }
            else
            {
                parIt += 2;
                i = 120;
            }

            Int64 j = parIn.Length << 3; // Length in bytes to length in bits
            Byte[] cBytes;

            Byte[] value = new Byte[i - (parIn.Length & 0x3f)];
            value[0] = 0x80;
            for (int k = 1; k < value.Length; k++) value[k] = 0x00;

            cBytes = new Byte[parIt * 64];

            /// Byte blokları belleğe yerleştiriyoruz
            Array.Copy(parIn, 0, cBytes, 0, parIn.Length);          /// data for encrypting
            Array.Copy(value, 0, cBytes, parIn.Length, value.Length);      /// start bit + tons of zero bits

            Byte[] cBytesVar = BitConverter.GetBytes(j);
            Byte[] byteLen;

            byteLen = new Byte[8];
            // Reversing BitConverter's bytes puts the bit length in big-endian order on a
            // little-endian host; it fills the buffer's last 8 bytes.
            for (int k = 0; k < 8; k++)
                byteLen[k] = cBytesVar[7 - k];
            Array.Copy(byteLen, 0, cBytes, parIn.Length + value.Length, 8);

            return ProcessBlocks(parIt, cBytes);
        }

        /// <summary>
        /// Dosyanın SHA-1 özetini hesaplar
        /// </summary>
        /// <param name="parfPath">Dosyanın yolu</param>
        public static Byte[] ComputeFileHash(String parfPath)
        {
            Byte[] Byte;

            FileStream fileStream = new FileStream(parfPath, FileMode.Open, FileAccess.Read);

            // 2147483647 is Int32.MaxValue. A file of that length or more is rejected before any
            // buffer is allocated, since the buffer length must fit an Int32.
            if (2147483647 > fileStream.Length)
            {
                // All Length bytes of the file are read and hashed.
                Byte = new Byte[(Int32)fileStream.Length];
                fileStream.Read(Byte, 0, (Int32)fileStream.Length);
            }
            else
                throw new Exception(StringTable.GetText512());

            fileStream.Close();

            return ComputeHash(Byte);
        }

        /// <summary>
        /// Mesajın SHA-1 özetini hesaplar.
        /// </summary>
        private static byte[] ProcessBlocks(Int32 parIt, Byte[] parItM)
        {
          // The four SHA-1 round constants; rounds 0–19, 20–39, 40–59 and 60–79 each use one,
          // chosen by l below.
          UInt32[] parTs = new UInt32[] { 0x5A827999, 0x6ED9EBA1, 0x8F1BBCDC, 0xCA62C1D6 };
          UInt32 parTemp, parA0, parB0, parC0, parD0, parE0, i;
          UInt32[] parH = new UInt32[5];

          UInt32[] parW = new UInt32[80];        /// Each to UInt32 - 512
          Byte[] iMe = new Byte[20];            /// New digest
          Byte[] equalsNum = new Byte[4];        /// To change byte
          Byte[] equalsFail = new Byte[4];       /// Will be shared with multiple values

          parH[0] = H0;
          parH[1] = H1;
          parH[2] = H2;
          parH[3] = H3;
          parH[4] = H4;

          /// Proccess the message in successsive 512-bit chunks:
          /// break parItM into 512-bit chunks
          for (int j = 0; j < parIt; j++) /// Look for each 64 byte
          {
            /// Initialize parW (80)
            for (int k = 0; k < 80; k++)
            {
              if (k < 16)
              {
                /// Part'lar UInt32[16]
                for (int l = 0; l < 4; l++)
                  equalsNum[l] = parItM[(j * 64) + (k * 4) + 3 - l];
                parW[k] = BitConverter.ToUInt32(equalsNum, 0);
              }
              else
              {
                // Words 16 to 79 are the XOR of four earlier words, rotated left by one bit.
                parTemp = parW[k - 3] ^ parW[k - 8] ^ parW[k - 14] ^ parW[k - 16];
                parW[k] = (parTemp >> 31) | (parTemp << 1);
              }
            }

            parA0 = parH[0];
            parB0 = parH[1];
            parC0 = parH[2];
            parD0 = parH[3];
            parE0 = parH[4];

            for (int k = 0; k < 80; k++)
            {
              int l;

              if (k < 20)
                l = 0;
              else if (k < 40)
                l = 1;
              else if (k < 60)
                l = 2;
              else
                l = 3;

              // Each round rotates A left by 5 and B left by 30; UInt32 additions wrap modulo
              // 2^32, as SHA-1 requires.
              parTemp = (parA0 << 5) | (parA0 >> 27);
              parTemp = parTemp + (RoundFunction(k, parB0, parC0, parD0)) + parE0 + parTs[l] + parW[k];
              parE0 = parD0;
              parD0 = parC0;
              parC0 = (parB0 << 30) | (parB0 >> 2);
              parB0 = parA0;
              parA0 = parTemp;
            }
            // Adding the working values back into the state chains each block into the next.
            parH[0] = parA0 + parH[0];
            parH[1] = parB0 + parH[1];
            parH[2] = parC0 + parH[2];
            parH[3] = parD0 + parH[3];
            parH[4] = parE0 + parH[4];
          }

          for (int k = 0; k < 5; k++)
          {              
            // Each state word is written as 4 big-endian bytes, giving 5 × 4 = 20 digest bytes.
            equalsFail = BitConverter.GetBytes(parH[k]);
            for (int l = 0; l < 4; l++)
              equalsNum[l] = equalsFail[3 - l];
            Array.Copy(equalsNum, 0, iMe, k * 4, 4);
          }
          return iMe;
        }

        /// <summary>
        /// Tur fonksiyonu
        /// </summary>
        private static UInt32 RoundFunction(int parIPv, UInt32 parB, UInt32 parC, UInt32 parD)
        {
          // Rounds 0–19 use the choose function, 40–59 majority, and all others (20–39 and 60–79)
          // parity.
          if (parIPv < 20)
            return ((parB & parC) ^ ((~parB) & parD));
          else if ((parIPv < 60) && (parIPv >= 40))
            return ((parB & parC) ^ (parB & parD) ^ (parC & parD));
          else
            return (parB ^ parC ^ parD);
        }
    }
}
