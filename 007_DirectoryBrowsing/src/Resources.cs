/*
 * Supplies strings by index from a single byte table. The static constructor transforms the table
 * in place. Each accessor passes its cache slot, start offset and byte length to Lookup. Lookup
 * returns the cached string or has Decode read that slice as UTF-8 and store it. The slices follow
 * each other with no gaps, since every offset equals the previous offset plus the previous length.
 */
using System.Runtime.InteropServices;
using System.Text;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal partial class Resources
{
    /// <summary>
    /// Holds the transformed table once the static constructor has run. Each accessor reads its own
    /// slice from here.
    /// </summary>
    internal static byte[] EncodedBytes;
    /// <summary>
    /// One slot per accessor. A null slot means the string has not been read yet.
    /// </summary>
    internal static string[] StringCache;

    /// <summary>
    /// The range from offset to offset + length must lie inside EncodedBytes, otherwise GetString
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private static string Decode(int index, int offset, int length)
    {
        string value = Encoding.UTF8.GetString(EncodedBytes, offset, length);
        // The string is cached here, so Lookup's null check finds it on the next call.
        StringCache[index] = value;
        return value;
    }

    /// <summary>
    /// Decodes only on the first request for a slot. No lock is taken: two threads that miss at the
    /// same time each decode and store an equal string, and the later write replaces the earlier
    /// one.
    /// </summary>
    private static string Lookup(int index, int offset, int length)
    {
        return StringCache[index] ?? Decode(index, offset, length);
    }

    /// <summary>
    /// Each accessor's number matches its cache slot. StringValue00 covers bytes 0 to 10,
    /// StringValue01 starts at 0 + 11 = 11, and StringValue02 starts at 11 + 6 = 17.
    /// </summary>
    public static string StringValue00() { return Lookup(0, 0, 11); }
    public static string StringValue01() { return Lookup(1, 11, 6); }
    public static string StringValue02() { return Lookup(2, 17, 3); }
    public static string StringValue03() { return Lookup(3, 20, 11); }
    public static string StringValue04() { return Lookup(4, 31, 7); }
    public static string StringValue05() { return Lookup(5, 38, 32); }
    public static string StringValue06() { return Lookup(6, 70, 4); }
    public static string StringValue07() { return Lookup(7, 74, 16); }
    /// <summary>
    /// Starts at 74 + 16 = 90. With length 0, StringValue09 starts at the same offset, 90.
    /// </summary>
    public static string StringValue08() { return Lookup(8, 90, 0); }
    public static string StringValue09() { return Lookup(9, 90, 13); }
    public static string StringValue10() { return Lookup(10, 103, 12); }
    public static string StringValue11() { return Lookup(11, 115, 12); }
    public static string StringValue12() { return Lookup(12, 127, 1); }
    public static string StringValue13() { return Lookup(13, 128, 5); }
    public static string StringValue14() { return Lookup(14, 133, 1); }
    public static string StringValue15() { return Lookup(15, 134, 16); }
    public static string StringValue16() { return Lookup(16, 150, 1); }
    public static string StringValue17() { return Lookup(17, 151, 1); }
    public static string StringValue18() { return Lookup(18, 152, 5); }
    public static string StringValue19() { return Lookup(19, 157, 6); }
    public static string StringValue20() { return Lookup(20, 163, 2); }
    public static string StringValue21() { return Lookup(21, 165, 13); }
    public static string StringValue22() { return Lookup(22, 178, 20); }
    public static string StringValue23() { return Lookup(23, 198, 24); }
    public static string StringValue24() { return Lookup(24, 222, 13); }
    /// <summary>
    /// The length counts UTF-8 bytes, not characters. If a slice holds multi-byte characters, the
    /// resulting string is shorter than its length.
    /// </summary>
    public static string StringValue25() { return Lookup(25, 235, 49); }
    public static string StringValue26() { return Lookup(26, 284, 9); }
    public static string StringValue27() { return Lookup(27, 293, 11); }
    public static string StringValue28() { return Lookup(28, 304, 19); }
    public static string StringValue29() { return Lookup(29, 323, 5); }
    public static string StringValue30() { return Lookup(30, 328, 3); }
    public static string StringValue31() { return Lookup(31, 331, 27); }
    public static string StringValue32() { return Lookup(32, 358, 32); }
    public static string StringValue33() { return Lookup(33, 390, 1); }
    public static string StringValue34() { return Lookup(34, 391, 5); }
    public static string StringValue35() { return Lookup(35, 396, 3); }
    public static string StringValue36() { return Lookup(36, 399, 18); }
    public static string StringValue37() { return Lookup(37, 417, 10); }
    public static string StringValue38() { return Lookup(38, 427, 38); }
    public static string StringValue39() { return Lookup(39, 465, 7); }
    public static string StringValue40() { return Lookup(40, 472, 12); }
    public static string StringValue41() { return Lookup(41, 484, 4); }
    public static string StringValue42() { return Lookup(42, 488, 9); }
    public static string StringValue43() { return Lookup(43, 497, 10); }
    public static string StringValue44() { return Lookup(44, 507, 24); }
    public static string StringValue45() { return Lookup(45, 531, 18); }
    public static string StringValue46() { return Lookup(46, 549, 11); }
    public static string StringValue47() { return Lookup(47, 560, 26); }
    public static string StringValue48() { return Lookup(48, 586, 7); }
    public static string StringValue49() { return Lookup(49, 593, 11); }
    public static string StringValue50() { return Lookup(50, 604, 66); }
    public static string StringValue51() { return Lookup(51, 670, 10); }
    public static string StringValue52() { return Lookup(52, 680, 54); }
    public static string StringValue53() { return Lookup(53, 734, 1); }
    public static string StringValue54() { return Lookup(54, 735, 10); }
    public static string StringValue55() { return Lookup(55, 745, 13); }
    public static string StringValue56() { return Lookup(56, 758, 11); }
    public static string StringValue57() { return Lookup(57, 769, 8); }
    public static string StringValue58() { return Lookup(58, 777, 16); }
    public static string StringValue59() { return Lookup(59, 793, 81); }
    public static string StringValue60() { return Lookup(60, 874, 22); }
    public static string StringValue61() { return Lookup(61, 896, 30); }
    public static string StringValue62() { return Lookup(62, 926, 1); }
    public static string StringValue63() { return Lookup(63, 927, 1); }
    public static string StringValue64() { return Lookup(64, 928, 10); }
    public static string StringValue65() { return Lookup(65, 938, 5); }
    public static string StringValue66() { return Lookup(66, 943, 10); }
    public static string StringValue67() { return Lookup(67, 953, 30); }
    public static string StringValue68() { return Lookup(68, 983, 38); }
    public static string StringValue69() { return Lookup(69, 1021, 33); }
    public static string StringValue70() { return Lookup(70, 1054, 38); }
    public static string StringValue71() { return Lookup(71, 1092, 38); }
    public static string StringValue72() { return Lookup(72, 1130, 38); }
    public static string StringValue73() { return Lookup(73, 1168, 33); }
    public static string StringValue74() { return Lookup(74, 1201, 38); }
    public static string StringValue75() { return Lookup(75, 1239, 38); }
    public static string StringValue76() { return Lookup(76, 1277, 38); }
    public static string StringValue77() { return Lookup(77, 1315, 38); }
    public static string StringValue78() { return Lookup(78, 1353, 6); }
    public static string StringValue79() { return Lookup(79, 1359, 15); }
    public static string StringValue80() { return Lookup(80, 1374, 14); }
    public static string StringValue81() { return Lookup(81, 1388, 9); }
    public static string StringValue82() { return Lookup(82, 1397, 8); }
    public static string StringValue83() { return Lookup(83, 1405, 6); }
    public static string StringValue84() { return Lookup(84, 1411, 9); }
    public static string StringValue85() { return Lookup(85, 1420, 13); }
    public static string StringValue86() { return Lookup(86, 1433, 13); }
    public static string StringValue87() { return Lookup(87, 1446, 8); }
    public static string StringValue88() { return Lookup(88, 1454, 7); }
    public static string StringValue89() { return Lookup(89, 1461, 2); }
    public static string StringValue90() { return Lookup(90, 1463, 7); }
    public static string StringValue91() { return Lookup(91, 1470, 1); }
    public static string StringValue92() { return Lookup(92, 1471, 4); }
    public static string StringValue93() { return Lookup(93, 1475, 88); }
    public static string StringValue94() { return Lookup(94, 1563, 10); }
    public static string StringValue95() { return Lookup(95, 1573, 21); }
    public static string StringValue96() { return Lookup(96, 1594, 9); }
    public static string StringValue97() { return Lookup(97, 1603, 9); }
    public static string StringValue98() { return Lookup(98, 1612, 77); }
    /// <summary>
    /// The last slice ends at 1689 + 23 = 1712, which is the first byte past all slices.
    /// </summary>
    public static string StringValue99() { return Lookup(99, 1689, 23); }

    /// <summary>
    /// Runs once, before any static member of the class is first used. By the time Lookup or Decode
    /// runs, the cache array exists and the table is already transformed.
    /// </summary>
    static Resources()
    {
        // Has 100 slots, 0 to 99, matching the accessors. Any larger index would throw
        // IndexOutOfRangeException.
        StringCache = new string[100];
        // These are the stored bytes. They are not readable as UTF-8 text until the loop below has
        // run.
        EncodedBytes = new byte[]
        {
            206, 194, 219, 217, 194, 206, 213, 195, 195, 206, 197, 211, 195, 201, 197, 200, 223, 145, 146, 147, 252, 222, 207, 216, 241, 220, 222, 197, 196, 216, 216, 214, 229, 229, 252, 251, 225, 227, 207, 226, 236, 247, 242, 238, 234, 167, 166, 254, 170, 230, 186, 185, 247, 236, 188, 243, 253, 231, 176, 227, 243, 240, 253, 230, 158, 142, 154, 140, 138, 193, 179, 152, 139, 135, 163, 142, 136, 147, 133, 140, 148, 158, 138, 186, 145, 145, 136, 143, 157, 159, 128, 131, 153, 148, 145, 134, 185, 176, 248, 243, 170, 253, 177, 163, 173, 176, 175, 179, 178, 175, 161, 164, 190, 190, 170, 157, 151, 140, 140, 145, 147, 138, 153, 156, 151, 144, 145, 239, 88, 66, 79, 65, 90, 3, 238, 134, 112, 70, 67, 78, 84, 67, 87, 31, 26, 64, 8, 68, 252, 132, 20, 20, 18, 19, 16, 17, 22, 84, 81, 91, 126, 110, 122, 109, 107, 90, 127, 104, 112, 68, 117, 104, 98, 98, 42, 117, 126, 125, 90, 124, 112, 106, 104, 103, 119, 97, 120, 112, 120, 115, 118, 96, 9, 3, 70, 25, 10, 9, 174, 198, 42, 6, 12, 17, 70, 1, 13, 9, 31, 91, 22, 22, 10, 95, 26, 18, 7, 29, 20, 80, 180, 204, 182, 222, 2, 46, 36, 57, 110, 9, 37, 33, 39, 129, 251, 131, 237, 6, 39, 55, 53, 57, 57, 45, 126, 13, 57, 60, 54, 54, 34, 113, 63, 36, 116, 39, 207, 218, 221, 192, 220, 202, 200, 141, 214, 204, 128, 210, 206, 200, 211, 133, 210, 222, 212, 201, 158, 217, 213, 209, 215, 157, 114, 10, 209, 210, 218, 199, 255, 231, 237, 224, 234, 235, 229, 254, 242, 239, 225, 248, 246, 230, 240, 237, 202, 250, 234, 252, 240, 235, 188, 240, 251, 224, 227, 248, 248, 240, 174, 181, 145, 219, 149, 129, 135, 155, 137, 128, 151, 145, 140, 176, 147, 130, 150, 156, 168, 158, 139, 140, 146, 139, 170, 148, 151, 132, 216, 216, 214, 145, 149, 156, 166, 174, 172, 233, 237, 253, 157, 184, 167, 177, 185, 147, 163, 180, 177, 169, 174, 141, 177, 188, 169, 247, 245, 253, 160, 182, 164, 164, 164, 185, 177, 177, 10, 69, 93, 69, 66, 1, 1, 123, 67, 79, 85, 68, 109, 66, 93, 231, 145, 7, 123, 85, 91, 94, 78, 29, 116, 90, 92, 69, 83, 69, 10, 247, 177, 46, 107, 102, 106, 106, 110, 108, 113, 102, 37, 122, 71, 68, 51, 52, 88, 35, 42, 95, 51, 39, 89, 42, 81, 62, 32, 33, 38, 38, 57, 37, 90, 91, 89, 68, 94, 95, 92, 93, 82, 83, 80, 81, 86, 87, 85, 85, 7, 63, 61, 63, 63, 42, 48, 41, 52, 60, 60, 53, 51, 37, 55, 57, 5, 24, 13, 13, 2, 6, 31, 25, 43, 45, 54, 36, 40, 51, 43, 55, 35, 153, 243, 12, 46, 59, 61, 41, 55, 145, 235, 147, 253, 25, 59, 117, 223, 219, 204, 200, 218, 202, 140, 204, 212, 194, 201, 205, 199, 197, 200, 192, 148, 121, 3, 212, 223, 220, 212, 212, 220, 214, 138, 210, 217, 217, 218, 208, 233, 255, 225, 230, 224, 77, 39, 193, 235, 224, 229, 239, 245, 226, 70, 62, 88, 48, 220, 248, 234, 254, 254, 252, 225, 246, 176, 248, 229, 183, 229, 224, 143, 153, 129, 140, 138, 193, 194, 195, 32, 88, 150, 136, 149, 142, 134, 137, 159, 147, 153, 138, 157, 151, 149, 145, 150, 129, 149, 159, 163, 153, 145, 141, 186, 174, 171, 189, 171, 171, 236, 128, 143, 128, 224, 167, 167, 174, 168, 176, 168, 190, 226, 249, 189, 183, 181, 177, 182, 187, 185, 165, 179, 186, 233, 174, 26, 17, 80, 84, 2, 15, 79, 66, 78, 79, 65, 81, 85, 66, 30, 5, 65, 10, 69, 21, 30, 111, 93, 73, 90, 9, 16, 74, 4, 74, 71, 80, 100, 111, 105, 101, 121, 110, 117, 126, 87, 109, 101, 121, 118, 98, 103, 113, 127, 127, 56, 84, 83, 92, 60, 123, 115, 122, 124, 100, 100, 114, 60, 39, 67, 81, 72, 10, 6, 6, 0, 9, 10, 10, 20, 4, 11, 90, 31, 85, 64, 3, 5, 85, 94, 47, 29, 9, 26, 73, 80, 10, 71, 10, 8, 51, 5, 7, 12, 12, 28, 0, 28, 8, 12, 19, 18, 14, 5, 2, 23, 22, 33, 107, 98, 29, 108, 34, 29, 13, 2, 31, 25, 18, 23, 3, 29, 26, 228, 73, 40, 11, 205, 221, 205, 222, 202, 229, 207, 211, 197, 194, 192, 133, 255, 195, 219, 220, 206, 203, 213, 210, 220, 113, 27, 229, 222, 210, 198, 208, 170, 226, 251, 169, 239, 227, 254, 232, 227, 231, 249, 161, 231, 233, 164, 236, 244, 232, 236, 248, 240, 252, 249, 189, 253, 245, 176, 229, 254, 254, 231, 181, 153, 133, 137, 153, 195, 134, 130, 205, 131, 135, 132, 132, 130, 199, 144, 138, 218, 143, 144, 156, 222, 146, 157, 147, 147, 148, 149, 156, 147, 153, 128, 213, 169, 164, 166, 186, 161, 163, 169, 227, 0, 120, 2, 106, 139, 166, 170, 164, 189, 190, 181, 188, 176, 171, 252, 158, 189, 189, 163, 190, 186, 178, 22, 110, 121, 68, 78, 93, 89, 78, 94, 72, 126, 110, 73, 66, 84, 72, 87, 74, 92, 79, 100, 116, 115, 124, 96, 110, 92, 82, 64, 120, 88, 68, 79, 72, 68, 106, 101, 108, 93, 123, 126, 100, 108, 100, 65, 99, 105, 114, 112, 86, 110, 122, 118, 125, 95, 115, 115, 115, 119, 64, 127, 119, 98, 96, 117, 103, 15, 55, 37, 0, 13, 29, 3, 30, 13, 5, 20, 61, 43, 42, 39, 57, 41, 21, 25, 9, 23, 17, 15, 6, 64, 54, 71, 64, 48, 51, 68, 51, 103, 10, 9, 11, 127, 98, 120, 127, 33, 115, 109, 120, 119, 115, 114, 104, 108, 31, 106, 26, 106, 26, 24, 30, 20, 99, 103, 21, 43, 114, 7, 44, 217, 223, 205, 196, 252, 192, 195, 217, 135, 255, 211, 216, 213, 211, 193, 200, 137, 137, 228, 202, 214, 219, 211, 222, 196, 196, 158, 213, 218, 219, 207, 135, 204, 185, 206, 184, 200, 182, 186, 160, 176, 193, 195, 176, 171, 179, 230, 180, 249, 182, 218, 220, 172, 167, 177, 216, 211, 160, 167, 166, 162, 209, 160, 163, 221, 221, 169, 148, 149, 173, 216, 216, 164, 165, 208, 210, 214, 202, 208, 209, 206, 204, 213, 200, 207, 187, 206, 208, 202, 198, 180, 180, 219, 199, 196, 182, 250, 255, 142, 136, 253, 250, 143, 245, 251, 190, 187, 244, 243, 246, 247, 243, 226, 235, 237, 244, 156, 237, 152, 152, 255, 226, 225, 149, 231, 250, 150, 236, 108, 25, 5, 25, 30, 110, 28, 110, 27, 27, 98, 98, 19, 19, 19, 88, 31, 104, 65, 74, 74, 90, 81, 111, 93, 92, 68, 20, 106, 68, 77, 70, 126, 110, 101, 58, 60, 83, 101, 104, 100, 113, 97, 108, 99, 41, 96, 105, 118, 96, 46, 45, 95, 93, 40, 95, 80, 36, 61, 32, 39, 38, 81, 56, 91, 90, 12, 88, 67, 87, 42, 90, 91, 78, 80, 81, 37, 87, 80, 35, 57, 73, 62, 59, 59, 78, 1, 6, 74, 75, 69, 71, 48, 78, 66, 68, 103, 120, 124, 121, 15, 98, 125, 124, 6, 115, 109, 0, 127, 113, 6, 104, 106, 107, 27, 105, 106, 25, 24, 106, 98, 102, 17, 99, 43, 44, 109, 23, 235, 155, 157, 144, 153, 157, 129, 235, 148, 226, 152, 140, 151, 150, 231, 227, 151, 250, 140, 141, 140, 146, 140, 141, 243, 131, 243, 136, 134, 246, 140, 243, 185, 178, 245, 242, 203, 206, 206, 191, 176, 194, 195, 178, 171, 180, 180, 198, 171, 182, 169, 168, 221, 217, 177, 220, 165, 214, 210, 188, 166, 167, 164, 165, 169, 219, 221, 171, 175, 170, 220, 175, 159, 160, 172, 178, 175, 163, 184, 185, 179, 149, 168, 139, 145, 156, 175, 152, 128, 133, 149, 131, 197, 197, 160, 157, 184, 174, 169, 173, 167, 161, 171, 128, 173, 167, 165, 173, 135, 183, 165, 183, 174, 182, 189, 183, 170, 172, 179, 175, 166, 183, 191, 166, 184, 164, 187, 167, 94, 94, 88, 100, 106, 102, 111, 65, 75, 70, 78, 85, 117, 94, 87, 113, 72, 94, 93, 111, 87, 90, 75, 14, 0, 96, 73, 66, 122, 94, 71, 65, 92, 98, 109, 126, 61, 61, 99, 120, 118, 115, 117, 117, 60, 39, 104, 108, 113, 126, 56, 62, 59, 58, 59, 116, 97, 51, 126, 100, 122, 123, 41, 53, 5, 25, 72, 171, 197, 59, 4, 8, 66, 5, 9, 13, 18, 2, 22, 69, 14, 30, 0, 13, 94, 22, 15, 93, 30, 28, 30, 22, 19, 5, 84, 1, 34, 42, 38, 105, 123, 127, 124, 109, 33, 43, 33, 51, 39, 36, 48, 32, 40, 40, 118, 121, 16, 48, 40, 125, 51, 63, 60, 113, 37, 50, 56, 48, 201, 223, 205, 205, 142, 198, 216, 200, 207, 208, 128, 214, 207, 203, 200, 133, 216, 222, 152, 202, 214, 208, 203, 211, 156, 113, 11, 115, 29, 241, 221, 217, 254, 238, 250, 75, 53, 253, 244, 228, 236, 245, 229, 239, 242, 232, 246, 252, 233, 235, 244, 248, 237, 247, 178, 237, 252, 244, 194, 213, 201, 211, 209, 195, 163, 168, 173, 187, 182, 176, 191, 185, 176, 182, 163, 181, 36, 76, 160, 138, 218, 130, 151, 140, 222, 136, 157, 147, 134, 211, 132, 158, 214, 148, 155, 133, 179, 235, 188, 161, 171, 239, 168, 172, 182, 162, 224, 174, 160, 231, 176, 173, 191, 251, 187, 172, 172, 173, 185, 179, 166, 243, 180, 176, 162, 182, 182, 180, 89, 78, 8, 93, 65, 15, 88, 69, 71, 3, 78, 68, 81, 7, 64, 68, 78, 90, 90, 88, 77, 90, 3, 255, 137, 241, 155, 117, 87, 67, 85, 87, 107, 120, 109, 41, 77, 96, 98, 99, 103, 96, 116, 104, 105, 105, 198, 190
        };

        // Runs once, in place. Each byte is XORed with its position and with 170, then cast back
        // to byte. The cast keeps only the low 8 bits of the position, so position 300 acts like
        // 300 - 256 = 44. XOR undoes itself, so running the loop a second time would restore the
        // stored form. That is why it must run only once, here.
        for (int position = 0; position < EncodedBytes.Length; position++)
        {
            EncodedBytes[position] = (byte)(EncodedBytes[position] ^ position ^ 170);
        }
    }
}
