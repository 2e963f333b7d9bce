/*
 * Lazily turns slices of one shared UTF-8 byte buffer into strings and keeps each result, one
 * cache slot per entry. Each numbered getter fixes a slot index, a byte offset and a byte length;
 * on its first call the slot is null, so it asks DecodeString to decode that slice, store the
 * string in the slot and return it. Later calls return the stored string without reading the bytes
 * again. The two static arrays are the only shared state, and both must be assigned before any
 * getter runs. The StructLayout attribute affects instance layout and marshaling, which static
 * fields take no part in.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal partial class StringTable
{
    /// <summary>
    /// Holds every entry's UTF-8 bytes back to back with no separators or length prefixes, so an
    /// entry's bounds exist only as the offset and length written into its getter. The last getter
    /// reads bytes 8262 through 8279, so this array needs at least 8280 bytes. If it is null when a
    /// slot is still empty, Encoding.GetString throws ArgumentNullException and nothing is cached.
    /// </summary>
    internal static byte[] EncodedData;
    /// <summary>
    /// One slot per getter, indexed 0 to 375, so the array needs at least 376 elements. A null slot
    /// means that entry has not been decoded yet; any non-null value, including an empty string,
    /// counts as decoded. If this field itself is null, every getter throws NullReferenceException
    /// on its first array read, before any decoding starts.
    /// </summary>
    internal static string[] CachedStrings;
    /// <summary>
    /// Decodes the byte range [offset, offset + length) of EncodedData, stores the result in
    /// CachedStrings[index] and returns it. The getters pass their own slot number as index, so the
    /// value written is the one the getter checks on its next call. It never checks whether the
    /// slot is already filled; that check is left to the getter's ?? operator.
    /// </summary>
    static string DecodeString(int index, int offset, int length)
    {
        // The length counts bytes, not characters: a character that takes two to four bytes in
        // UTF-8 makes the string shorter than the length given, so a 13-byte entry may yield fewer
        // than 13 chars. Invalid byte sequences decode to U+FFFD instead of throwing. A range past
        // the end of the array throws ArgumentOutOfRangeException, and in that case the slot stays
        // null.
        string text = System.Text.Encoding.UTF8.GetString(EncodedData, offset, length);
        // Storing before returning is what ends repeated decoding: once the slot is non-null, the
        // getter's ?? returns it directly. If two threads find the same slot empty at the same
        // time, both decode the same bytes and both write equal strings. The last write stays in
        // the slot, and each caller gets an equal value.
        CachedStrings[index] = text;
        // Returns the same instance just placed in the slot, so the first caller and later callers
        // get equal text. Later callers receive the instance the slot holds at that moment.
        return text;
    }
    /// <summary>
    /// The ?? operator skips DecodeString whenever the slot is non-null. For example, the first
    /// call decodes bytes 0 to 12 of EncodedData (offset 0, length 13) into slot 0, and every later
    /// call returns that string at the cost of one array read.
    /// </summary>
    public static string GetText0() { return CachedStrings[0] ?? DecodeString(0, 0, 13); }
    /// <summary>
    /// Entries are packed end to end, so this offset is the previous entry's offset plus its
    /// length: 0 + 13 = 13. This entry covers bytes 13 to 16. Changing any entry's length means
    /// moving every later offset by the same difference, or the later getters will decode bytes
    /// that straddle two entries.
    /// </summary>
    public static string GetText1() { return CachedStrings[1] ?? DecodeString(1, 13, 4); }
    /// <summary>
    /// Offset 17 is 13 + 4, the end of entry 1; this entry covers bytes 17 to 22, and entry 3
    /// begins at 23 = 17 + 6.
    /// </summary>
    public static string GetText2() { return CachedStrings[2] ?? DecodeString(2, 17, 6); }
    public static string GetText3() { return CachedStrings[3] ?? DecodeString(3, 23, 6); }
    public static string GetText4() { return CachedStrings[4] ?? DecodeString(4, 29, 3); }
    public static string GetText5() { return CachedStrings[5] ?? DecodeString(5, 32, 4); }
    public static string GetText6() { return CachedStrings[6] ?? DecodeString(6, 36, 17); }
    /// <summary>
    /// A length of 0 makes GetString return an empty string, which is non-null, so the slot counts
    /// as filled after the first call and later calls do not decode again. Because no bytes are
    /// used, entry 8 starts at the same offset, 53.
    /// </summary>
    public static string GetText7() { return CachedStrings[7] ?? DecodeString(7, 53, 0); }
    /// <summary>
    /// It shares offset 53 with entry 7 because entry 7 has length 0; these six bytes, 53 to 58,
    /// belong to this entry alone.
    /// </summary>
    public static string GetText8() { return CachedStrings[8] ?? DecodeString(8, 53, 6); }
    public static string GetText9() { return CachedStrings[9] ?? DecodeString(9, 59, 2); }
    /// <summary>
    /// A one-byte entry gives a one-character string only when that byte is below 0x80; a lone byte
    /// at 0x80 or above is not valid UTF-8 on its own and decodes to U+FFFD.
    /// </summary>
    public static string GetText10() { return CachedStrings[10] ?? DecodeString(10, 61, 1); }
    public static string GetText11() { return CachedStrings[11] ?? DecodeString(11, 62, 1); }
    public static string GetText12() { return CachedStrings[12] ?? DecodeString(12, 63, 8); }
    /// <summary>
    /// Offset 71 = 63 + 8, following entry 12; the 26 bytes run from 71 to 96, so entry 14 starts
    /// at 97.
    /// </summary>
    public static string GetText13() { return CachedStrings[13] ?? DecodeString(13, 71, 26); }
    public static string GetText14() { return CachedStrings[14] ?? DecodeString(14, 97, 1); }
    public static string GetText15() { return CachedStrings[15] ?? DecodeString(15, 98, 5); }
    public static string GetText16() { return CachedStrings[16] ?? DecodeString(16, 103, 1); }
    public static string GetText17() { return CachedStrings[17] ?? DecodeString(17, 104, 1); }
    public static string GetText18() { return CachedStrings[18] ?? DecodeString(18, 105, 1); }
    public static string GetText19() { return CachedStrings[19] ?? DecodeString(19, 106, 11); }
    public static string GetText20() { return CachedStrings[20] ?? DecodeString(20, 117, 9); }
    public static string GetText21() { return CachedStrings[21] ?? DecodeString(21, 126, 5); }
    public static string GetText22() { return CachedStrings[22] ?? DecodeString(22, 131, 25); }
    public static string GetText23() { return CachedStrings[23] ?? DecodeString(23, 156, 8); }
    public static string GetText24() { return CachedStrings[24] ?? DecodeString(24, 164, 5); }
    public static string GetText25() { return CachedStrings[25] ?? DecodeString(25, 169, 6); }
    public static string GetText26() { return CachedStrings[26] ?? DecodeString(26, 175, 35); }
    /// <summary>
    /// One of the longer spans so far: 76 bytes from offset 210, ending at 285, which is why entry
    /// 28 begins at 286 = 210 + 76.
    /// </summary>
    public static string GetText27() { return CachedStrings[27] ?? DecodeString(27, 210, 76); }
    /// <summary>
    /// 84 bytes starting at 286 end at 369; entries 29 and 30 are one byte each at 370 and 371, and
    /// entry 31 starts at 372.
    /// </summary>
    public static string GetText28() { return CachedStrings[28] ?? DecodeString(28, 286, 84); }
    public static string GetText29() { return CachedStrings[29] ?? DecodeString(29, 370, 1); }
    public static string GetText30() { return CachedStrings[30] ?? DecodeString(30, 371, 1); }
    public static string GetText31() { return CachedStrings[31] ?? DecodeString(31, 372, 42); }
    public static string GetText32() { return CachedStrings[32] ?? DecodeString(32, 414, 19); }
    public static string GetText33() { return CachedStrings[33] ?? DecodeString(33, 433, 21); }
    public static string GetText34() { return CachedStrings[34] ?? DecodeString(34, 454, 28); }
    /// <summary>
    /// Offset 482 = 454 + 28, following entry 34; 54 bytes bring the running end to 536, where
    /// entry 36 begins.
    /// </summary>
    public static string GetText35() { return CachedStrings[35] ?? DecodeString(35, 482, 54); }
    public static string GetText36() { return CachedStrings[36] ?? DecodeString(36, 536, 3); }
    public static string GetText37() { return CachedStrings[37] ?? DecodeString(37, 539, 40); }
    public static string GetText38() { return CachedStrings[38] ?? DecodeString(38, 579, 39); }
    public static string GetText39() { return CachedStrings[39] ?? DecodeString(39, 618, 31); }
    public static string GetText40() { return CachedStrings[40] ?? DecodeString(40, 649, 15); }
    public static string GetText41() { return CachedStrings[41] ?? DecodeString(41, 664, 33); }
    public static string GetText42() { return CachedStrings[42] ?? DecodeString(42, 697, 4); }
    public static string GetText43() { return CachedStrings[43] ?? DecodeString(43, 701, 1); }
    public static string GetText44() { return CachedStrings[44] ?? DecodeString(44, 702, 27); }
    public static string GetText45() { return CachedStrings[45] ?? DecodeString(45, 729, 7); }
    public static string GetText46() { return CachedStrings[46] ?? DecodeString(46, 736, 36); }
    public static string GetText47() { return CachedStrings[47] ?? DecodeString(47, 772, 35); }
    public static string GetText48() { return CachedStrings[48] ?? DecodeString(48, 807, 7); }
    public static string GetText49() { return CachedStrings[49] ?? DecodeString(49, 814, 13); }
    public static string GetText50() { return CachedStrings[50] ?? DecodeString(50, 827, 14); }
    public static string GetText51() { return CachedStrings[51] ?? DecodeString(51, 841, 32); }
    /// <summary>
    /// 65 bytes from offset 873 end at 937; entry 53 picks up at 938 = 873 + 65, keeping the table
    /// packed.
    /// </summary>
    public static string GetText52() { return CachedStrings[52] ?? DecodeString(52, 873, 65); }
    public static string GetText53() { return CachedStrings[53] ?? DecodeString(53, 938, 5); }
    public static string GetText54() { return CachedStrings[54] ?? DecodeString(54, 943, 4); }
    public static string GetText55() { return CachedStrings[55] ?? DecodeString(55, 947, 7); }
    public static string GetText56() { return CachedStrings[56] ?? DecodeString(56, 954, 4); }
    public static string GetText57() { return CachedStrings[57] ?? DecodeString(57, 958, 9); }
    public static string GetText58() { return CachedStrings[58] ?? DecodeString(58, 967, 19); }
    public static string GetText59() { return CachedStrings[59] ?? DecodeString(59, 986, 8); }
    public static string GetText60() { return CachedStrings[60] ?? DecodeString(60, 994, 11); }
    public static string GetText61() { return CachedStrings[61] ?? DecodeString(61, 1005, 28); }
    public static string GetText62() { return CachedStrings[62] ?? DecodeString(62, 1033, 2); }
    public static string GetText63() { return CachedStrings[63] ?? DecodeString(63, 1035, 5); }
    public static string GetText64() { return CachedStrings[64] ?? DecodeString(64, 1040, 25); }
    public static string GetText65() { return CachedStrings[65] ?? DecodeString(65, 1065, 22); }
    public static string GetText66() { return CachedStrings[66] ?? DecodeString(66, 1087, 4); }
    public static string GetText67() { return CachedStrings[67] ?? DecodeString(67, 1091, 42); }
    public static string GetText68() { return CachedStrings[68] ?? DecodeString(68, 1133, 41); }
    public static string GetText69() { return CachedStrings[69] ?? DecodeString(69, 1174, 15); }
    public static string GetText70() { return CachedStrings[70] ?? DecodeString(70, 1189, 21); }
    public static string GetText71() { return CachedStrings[71] ?? DecodeString(71, 1210, 15); }
    public static string GetText72() { return CachedStrings[72] ?? DecodeString(72, 1225, 1); }
    public static string GetText73() { return CachedStrings[73] ?? DecodeString(73, 1226, 12); }
    public static string GetText74() { return CachedStrings[74] ?? DecodeString(74, 1238, 17); }
    public static string GetText75() { return CachedStrings[75] ?? DecodeString(75, 1255, 12); }
    public static string GetText76() { return CachedStrings[76] ?? DecodeString(76, 1267, 16); }
    public static string GetText77() { return CachedStrings[77] ?? DecodeString(77, 1283, 4); }
    public static string GetText78() { return CachedStrings[78] ?? DecodeString(78, 1287, 1); }
    public static string GetText79() { return CachedStrings[79] ?? DecodeString(79, 1288, 33); }
    public static string GetText80() { return CachedStrings[80] ?? DecodeString(80, 1321, 7); }
    public static string GetText81() { return CachedStrings[81] ?? DecodeString(81, 1328, 30); }
    public static string GetText82() { return CachedStrings[82] ?? DecodeString(82, 1358, 24); }
    public static string GetText83() { return CachedStrings[83] ?? DecodeString(83, 1382, 19); }
    public static string GetText84() { return CachedStrings[84] ?? DecodeString(84, 1401, 9); }
    public static string GetText85() { return CachedStrings[85] ?? DecodeString(85, 1410, 1); }
    public static string GetText86() { return CachedStrings[86] ?? DecodeString(86, 1411, 29); }
    public static string GetText87() { return CachedStrings[87] ?? DecodeString(87, 1440, 25); }
    public static string GetText88() { return CachedStrings[88] ?? DecodeString(88, 1465, 19); }
    /// <summary>
    /// The 67-byte span from 1484 ends at 1550, so entry 90 starts at 1551; slot 89 is filled only
    /// the first time this getter runs.
    /// </summary>
    public static string GetText89() { return CachedStrings[89] ?? DecodeString(89, 1484, 67); }
    public static string GetText90() { return CachedStrings[90] ?? DecodeString(90, 1551, 34); }
    public static string GetText91() { return CachedStrings[91] ?? DecodeString(91, 1585, 16); }
    public static string GetText92() { return CachedStrings[92] ?? DecodeString(92, 1601, 45); }
    public static string GetText93() { return CachedStrings[93] ?? DecodeString(93, 1646, 26); }
    public static string GetText94() { return CachedStrings[94] ?? DecodeString(94, 1672, 25); }
    public static string GetText95() { return CachedStrings[95] ?? DecodeString(95, 1697, 35); }
    public static string GetText96() { return CachedStrings[96] ?? DecodeString(96, 1732, 16); }
    public static string GetText97() { return CachedStrings[97] ?? DecodeString(97, 1748, 15); }
    public static string GetText98() { return CachedStrings[98] ?? DecodeString(98, 1763, 6); }
    public static string GetText99() { return CachedStrings[99] ?? DecodeString(99, 1769, 15); }
    public static string GetText100() { return CachedStrings[100] ?? DecodeString(100, 1784, 18); }
    public static string GetText101() { return CachedStrings[101] ?? DecodeString(101, 1802, 17); }
    public static string GetText102() { return CachedStrings[102] ?? DecodeString(102, 1819, 8); }
    public static string GetText103() { return CachedStrings[103] ?? DecodeString(103, 1827, 19); }
    public static string GetText104() { return CachedStrings[104] ?? DecodeString(104, 1846, 50); }
    public static string GetText105() { return CachedStrings[105] ?? DecodeString(105, 1896, 2); }
    public static string GetText106() { return CachedStrings[106] ?? DecodeString(106, 1898, 6); }
    public static string GetText107() { return CachedStrings[107] ?? DecodeString(107, 1904, 8); }
    public static string GetText108() { return CachedStrings[108] ?? DecodeString(108, 1912, 3); }
    public static string GetText109() { return CachedStrings[109] ?? DecodeString(109, 1915, 1); }
    public static string GetText110() { return CachedStrings[110] ?? DecodeString(110, 1916, 1); }
    public static string GetText111() { return CachedStrings[111] ?? DecodeString(111, 1917, 1); }
    public static string GetText112() { return CachedStrings[112] ?? DecodeString(112, 1918, 1); }
    public static string GetText113() { return CachedStrings[113] ?? DecodeString(113, 1919, 27); }
    public static string GetText114() { return CachedStrings[114] ?? DecodeString(114, 1946, 33); }
    public static string GetText115() { return CachedStrings[115] ?? DecodeString(115, 1979, 34); }
    /// <summary>
    /// 77 bytes from 2013 reach 2089; entry 117 begins at 2090 = 2013 + 77.
    /// </summary>
    public static string GetText116() { return CachedStrings[116] ?? DecodeString(116, 2013, 77); }
    public static string GetText117() { return CachedStrings[117] ?? DecodeString(117, 2090, 13); }
    public static string GetText118() { return CachedStrings[118] ?? DecodeString(118, 2103, 47); }
    public static string GetText119() { return CachedStrings[119] ?? DecodeString(119, 2150, 15); }
    public static string GetText120() { return CachedStrings[120] ?? DecodeString(120, 2165, 16); }
    public static string GetText121() { return CachedStrings[121] ?? DecodeString(121, 2181, 55); }
    public static string GetText122() { return CachedStrings[122] ?? DecodeString(122, 2236, 64); }
    public static string GetText123() { return CachedStrings[123] ?? DecodeString(123, 2300, 4); }
    public static string GetText124() { return CachedStrings[124] ?? DecodeString(124, 2304, 13); }
    public static string GetText125() { return CachedStrings[125] ?? DecodeString(125, 2317, 47); }
    public static string GetText126() { return CachedStrings[126] ?? DecodeString(126, 2364, 12); }
    public static string GetText127() { return CachedStrings[127] ?? DecodeString(127, 2376, 12); }
    public static string GetText128() { return CachedStrings[128] ?? DecodeString(128, 2388, 11); }
    public static string GetText129() { return CachedStrings[129] ?? DecodeString(129, 2399, 23); }
    public static string GetText130() { return CachedStrings[130] ?? DecodeString(130, 2422, 14); }
    public static string GetText131() { return CachedStrings[131] ?? DecodeString(131, 2436, 23); }
    public static string GetText132() { return CachedStrings[132] ?? DecodeString(132, 2459, 42); }
    public static string GetText133() { return CachedStrings[133] ?? DecodeString(133, 2501, 9); }
    public static string GetText134() { return CachedStrings[134] ?? DecodeString(134, 2510, 13); }
    public static string GetText135() { return CachedStrings[135] ?? DecodeString(135, 2523, 69); }
    public static string GetText136() { return CachedStrings[136] ?? DecodeString(136, 2592, 9); }
    public static string GetText137() { return CachedStrings[137] ?? DecodeString(137, 2601, 35); }
    public static string GetText138() { return CachedStrings[138] ?? DecodeString(138, 2636, 27); }
    public static string GetText139() { return CachedStrings[139] ?? DecodeString(139, 2663, 31); }
    public static string GetText140() { return CachedStrings[140] ?? DecodeString(140, 2694, 27); }
    public static string GetText141() { return CachedStrings[141] ?? DecodeString(141, 2721, 11); }
    public static string GetText142() { return CachedStrings[142] ?? DecodeString(142, 2732, 2); }
    public static string GetText143() { return CachedStrings[143] ?? DecodeString(143, 2734, 2); }
    public static string GetText144() { return CachedStrings[144] ?? DecodeString(144, 2736, 16); }
    public static string GetText145() { return CachedStrings[145] ?? DecodeString(145, 2752, 12); }
    public static string GetText146() { return CachedStrings[146] ?? DecodeString(146, 2764, 6); }
    public static string GetText147() { return CachedStrings[147] ?? DecodeString(147, 2770, 5); }
    public static string GetText148() { return CachedStrings[148] ?? DecodeString(148, 2775, 14); }
    public static string GetText149() { return CachedStrings[149] ?? DecodeString(149, 2789, 33); }
    public static string GetText150() { return CachedStrings[150] ?? DecodeString(150, 2822, 43); }
    public static string GetText151() { return CachedStrings[151] ?? DecodeString(151, 2865, 33); }
    public static string GetText152() { return CachedStrings[152] ?? DecodeString(152, 2898, 2); }
    public static string GetText153() { return CachedStrings[153] ?? DecodeString(153, 2900, 37); }
    public static string GetText154() { return CachedStrings[154] ?? DecodeString(154, 2937, 32); }
    /// <summary>
    /// A 98-byte entry at 2969 ends at 3066, and entry 156 begins at 3067. The byte count fixes how
    /// much is decoded, not how many characters the result has.
    /// </summary>
    public static string GetText155() { return CachedStrings[155] ?? DecodeString(155, 2969, 98); }
    public static string GetText156() { return CachedStrings[156] ?? DecodeString(156, 3067, 5); }
    public static string GetText157() { return CachedStrings[157] ?? DecodeString(157, 3072, 4); }
    public static string GetText158() { return CachedStrings[158] ?? DecodeString(158, 3076, 38); }
    public static string GetText159() { return CachedStrings[159] ?? DecodeString(159, 3114, 34); }
    public static string GetText160() { return CachedStrings[160] ?? DecodeString(160, 3148, 73); }
    public static string GetText161() { return CachedStrings[161] ?? DecodeString(161, 3221, 35); }
    public static string GetText162() { return CachedStrings[162] ?? DecodeString(162, 3256, 14); }
    public static string GetText163() { return CachedStrings[163] ?? DecodeString(163, 3270, 90); }
    public static string GetText164() { return CachedStrings[164] ?? DecodeString(164, 3360, 39); }
    public static string GetText165() { return CachedStrings[165] ?? DecodeString(165, 3399, 67); }
    public static string GetText166() { return CachedStrings[166] ?? DecodeString(166, 3466, 9); }
    public static string GetText167() { return CachedStrings[167] ?? DecodeString(167, 3475, 4); }
    public static string GetText168() { return CachedStrings[168] ?? DecodeString(168, 3479, 71); }
    public static string GetText169() { return CachedStrings[169] ?? DecodeString(169, 3550, 14); }
    public static string GetText170() { return CachedStrings[170] ?? DecodeString(170, 3564, 60); }
    public static string GetText171() { return CachedStrings[171] ?? DecodeString(171, 3624, 38); }
    public static string GetText172() { return CachedStrings[172] ?? DecodeString(172, 3662, 4); }
    public static string GetText173() { return CachedStrings[173] ?? DecodeString(173, 3666, 8); }
    /// <summary>
    /// 163 bytes from 3674 end at 3836; entry 175 starts at 3837 = 3674 + 163. Longer spans cost
    /// more only on the first call, since the slot is reused afterward.
    /// </summary>
    public static string GetText174() { return CachedStrings[174] ?? DecodeString(174, 3674, 163); }
    public static string GetText175() { return CachedStrings[175] ?? DecodeString(175, 3837, 10); }
    public static string GetText176() { return CachedStrings[176] ?? DecodeString(176, 3847, 56); }
    public static string GetText177() { return CachedStrings[177] ?? DecodeString(177, 3903, 23); }
    public static string GetText178() { return CachedStrings[178] ?? DecodeString(178, 3926, 55); }
    public static string GetText179() { return CachedStrings[179] ?? DecodeString(179, 3981, 21); }
    public static string GetText180() { return CachedStrings[180] ?? DecodeString(180, 4002, 67); }
    public static string GetText181() { return CachedStrings[181] ?? DecodeString(181, 4069, 41); }
    public static string GetText182() { return CachedStrings[182] ?? DecodeString(182, 4110, 3); }
    /// <summary>
    /// Entries 182 to 186 are each three bytes long, at offsets 4110, 4113, 4116, 4119 and 4122.
    /// Each step of 3 matches the length of the entry before it.
    /// </summary>
    public static string GetText183() { return CachedStrings[183] ?? DecodeString(183, 4113, 3); }
    public static string GetText184() { return CachedStrings[184] ?? DecodeString(184, 4116, 3); }
    public static string GetText185() { return CachedStrings[185] ?? DecodeString(185, 4119, 3); }
    public static string GetText186() { return CachedStrings[186] ?? DecodeString(186, 4122, 3); }
    public static string GetText187() { return CachedStrings[187] ?? DecodeString(187, 4125, 6); }
    public static string GetText188() { return CachedStrings[188] ?? DecodeString(188, 4131, 7); }
    public static string GetText189() { return CachedStrings[189] ?? DecodeString(189, 4138, 3); }
    public static string GetText190() { return CachedStrings[190] ?? DecodeString(190, 4141, 3); }
    public static string GetText191() { return CachedStrings[191] ?? DecodeString(191, 4144, 27); }
    public static string GetText192() { return CachedStrings[192] ?? DecodeString(192, 4171, 22); }
    public static string GetText193() { return CachedStrings[193] ?? DecodeString(193, 4193, 21); }
    public static string GetText194() { return CachedStrings[194] ?? DecodeString(194, 4214, 23); }
    public static string GetText195() { return CachedStrings[195] ?? DecodeString(195, 4237, 9); }
    public static string GetText196() { return CachedStrings[196] ?? DecodeString(196, 4246, 4); }
    public static string GetText197() { return CachedStrings[197] ?? DecodeString(197, 4250, 8); }
    public static string GetText198() { return CachedStrings[198] ?? DecodeString(198, 4258, 3); }
    public static string GetText199() { return CachedStrings[199] ?? DecodeString(199, 4261, 1); }
    public static string GetText200() { return CachedStrings[200] ?? DecodeString(200, 4262, 2); }
    public static string GetText201() { return CachedStrings[201] ?? DecodeString(201, 4264, 2); }
    public static string GetText202() { return CachedStrings[202] ?? DecodeString(202, 4266, 30); }
    public static string GetText203() { return CachedStrings[203] ?? DecodeString(203, 4296, 6); }
    public static string GetText204() { return CachedStrings[204] ?? DecodeString(204, 4302, 8); }
    public static string GetText205() { return CachedStrings[205] ?? DecodeString(205, 4310, 10); }
    public static string GetText206() { return CachedStrings[206] ?? DecodeString(206, 4320, 13); }
    public static string GetText207() { return CachedStrings[207] ?? DecodeString(207, 4333, 55); }
    public static string GetText208() { return CachedStrings[208] ?? DecodeString(208, 4388, 5); }
    public static string GetText209() { return CachedStrings[209] ?? DecodeString(209, 4393, 40); }
    public static string GetText210() { return CachedStrings[210] ?? DecodeString(210, 4433, 56); }
    public static string GetText211() { return CachedStrings[211] ?? DecodeString(211, 4489, 7); }
    public static string GetText212() { return CachedStrings[212] ?? DecodeString(212, 4496, 14); }
    public static string GetText213() { return CachedStrings[213] ?? DecodeString(213, 4510, 8); }
    public static string GetText214() { return CachedStrings[214] ?? DecodeString(214, 4518, 50); }
    public static string GetText215() { return CachedStrings[215] ?? DecodeString(215, 4568, 46); }
    public static string GetText216() { return CachedStrings[216] ?? DecodeString(216, 4614, 4); }
    public static string GetText217() { return CachedStrings[217] ?? DecodeString(217, 4618, 39); }
    public static string GetText218() { return CachedStrings[218] ?? DecodeString(218, 4657, 10); }
    public static string GetText219() { return CachedStrings[219] ?? DecodeString(219, 4667, 9); }
    public static string GetText220() { return CachedStrings[220] ?? DecodeString(220, 4676, 10); }
    public static string GetText221() { return CachedStrings[221] ?? DecodeString(221, 4686, 11); }
    public static string GetText222() { return CachedStrings[222] ?? DecodeString(222, 4697, 5); }
    public static string GetText223() { return CachedStrings[223] ?? DecodeString(223, 4702, 12); }
    public static string GetText224() { return CachedStrings[224] ?? DecodeString(224, 4714, 1); }
    public static string GetText225() { return CachedStrings[225] ?? DecodeString(225, 4715, 4); }
    public static string GetText226() { return CachedStrings[226] ?? DecodeString(226, 4719, 3); }
    public static string GetText227() { return CachedStrings[227] ?? DecodeString(227, 4722, 18); }
    public static string GetText228() { return CachedStrings[228] ?? DecodeString(228, 4740, 17); }
    public static string GetText229() { return CachedStrings[229] ?? DecodeString(229, 4757, 6); }
    /// <summary>
    /// 220 bytes starting at 4763 end at 4982; entry 231 begins at 4983 = 4763 + 220.
    /// </summary>
    public static string GetText230() { return CachedStrings[230] ?? DecodeString(230, 4763, 220); }
    public static string GetText231() { return CachedStrings[231] ?? DecodeString(231, 4983, 4); }
    public static string GetText232() { return CachedStrings[232] ?? DecodeString(232, 4987, 1); }
    public static string GetText233() { return CachedStrings[233] ?? DecodeString(233, 4988, 56); }
    public static string GetText234() { return CachedStrings[234] ?? DecodeString(234, 5044, 54); }
    public static string GetText235() { return CachedStrings[235] ?? DecodeString(235, 5098, 45); }
    public static string GetText236() { return CachedStrings[236] ?? DecodeString(236, 5143, 26); }
    public static string GetText237() { return CachedStrings[237] ?? DecodeString(237, 5169, 42); }
    public static string GetText238() { return CachedStrings[238] ?? DecodeString(238, 5211, 5); }
    public static string GetText239() { return CachedStrings[239] ?? DecodeString(239, 5216, 8); }
    public static string GetText240() { return CachedStrings[240] ?? DecodeString(240, 5224, 6); }
    public static string GetText241() { return CachedStrings[241] ?? DecodeString(241, 5230, 16); }
    public static string GetText242() { return CachedStrings[242] ?? DecodeString(242, 5246, 5); }
    public static string GetText243() { return CachedStrings[243] ?? DecodeString(243, 5251, 7); }
    public static string GetText244() { return CachedStrings[244] ?? DecodeString(244, 5258, 8); }
    public static string GetText245() { return CachedStrings[245] ?? DecodeString(245, 5266, 3); }
    public static string GetText246() { return CachedStrings[246] ?? DecodeString(246, 5269, 3); }
    public static string GetText247() { return CachedStrings[247] ?? DecodeString(247, 5272, 5); }
    public static string GetText248() { return CachedStrings[248] ?? DecodeString(248, 5277, 8); }
    public static string GetText249() { return CachedStrings[249] ?? DecodeString(249, 5285, 16); }
    public static string GetText250() { return CachedStrings[250] ?? DecodeString(250, 5301, 8); }
    public static string GetText251() { return CachedStrings[251] ?? DecodeString(251, 5309, 5); }
    public static string GetText252() { return CachedStrings[252] ?? DecodeString(252, 5314, 8); }
    public static string GetText253() { return CachedStrings[253] ?? DecodeString(253, 5322, 5); }
    public static string GetText254() { return CachedStrings[254] ?? DecodeString(254, 5327, 9); }
    public static string GetText255() { return CachedStrings[255] ?? DecodeString(255, 5336, 5); }
    public static string GetText256() { return CachedStrings[256] ?? DecodeString(256, 5341, 3); }
    public static string GetText257() { return CachedStrings[257] ?? DecodeString(257, 5344, 7); }
    public static string GetText258() { return CachedStrings[258] ?? DecodeString(258, 5351, 4); }
    public static string GetText259() { return CachedStrings[259] ?? DecodeString(259, 5355, 6); }
    public static string GetText260() { return CachedStrings[260] ?? DecodeString(260, 5361, 4); }
    public static string GetText261() { return CachedStrings[261] ?? DecodeString(261, 5365, 7); }
    public static string GetText262() { return CachedStrings[262] ?? DecodeString(262, 5372, 5); }
    public static string GetText263() { return CachedStrings[263] ?? DecodeString(263, 5377, 9); }
    public static string GetText264() { return CachedStrings[264] ?? DecodeString(264, 5386, 6); }
    public static string GetText265() { return CachedStrings[265] ?? DecodeString(265, 5392, 6); }
    /// <summary>
    /// 84 bytes from 5398 end at 5481, so entry 267 starts at 5482.
    /// </summary>
    public static string GetText266() { return CachedStrings[266] ?? DecodeString(266, 5398, 84); }
    public static string GetText267() { return CachedStrings[267] ?? DecodeString(267, 5482, 8); }
    public static string GetText268() { return CachedStrings[268] ?? DecodeString(268, 5490, 43); }
    public static string GetText269() { return CachedStrings[269] ?? DecodeString(269, 5533, 3); }
    public static string GetText270() { return CachedStrings[270] ?? DecodeString(270, 5536, 4); }
    public static string GetText271() { return CachedStrings[271] ?? DecodeString(271, 5540, 7); }
    public static string GetText272() { return CachedStrings[272] ?? DecodeString(272, 5547, 6); }
    public static string GetText273() { return CachedStrings[273] ?? DecodeString(273, 5553, 8); }
    public static string GetText274() { return CachedStrings[274] ?? DecodeString(274, 5561, 7); }
    public static string GetText275() { return CachedStrings[275] ?? DecodeString(275, 5568, 8); }
    public static string GetText276() { return CachedStrings[276] ?? DecodeString(276, 5576, 38); }
    public static string GetText277() { return CachedStrings[277] ?? DecodeString(277, 5614, 9); }
    public static string GetText278() { return CachedStrings[278] ?? DecodeString(278, 5623, 8); }
    public static string GetText279() { return CachedStrings[279] ?? DecodeString(279, 5631, 6); }
    public static string GetText280() { return CachedStrings[280] ?? DecodeString(280, 5637, 5); }
    public static string GetText281() { return CachedStrings[281] ?? DecodeString(281, 5642, 4); }
    public static string GetText282() { return CachedStrings[282] ?? DecodeString(282, 5646, 4); }
    public static string GetText283() { return CachedStrings[283] ?? DecodeString(283, 5650, 4); }
    public static string GetText284() { return CachedStrings[284] ?? DecodeString(284, 5654, 51); }
    public static string GetText285() { return CachedStrings[285] ?? DecodeString(285, 5705, 60); }
    public static string GetText286() { return CachedStrings[286] ?? DecodeString(286, 5765, 31); }
    public static string GetText287() { return CachedStrings[287] ?? DecodeString(287, 5796, 63); }
    public static string GetText288() { return CachedStrings[288] ?? DecodeString(288, 5859, 35); }
    public static string GetText289() { return CachedStrings[289] ?? DecodeString(289, 5894, 20); }
    public static string GetText290() { return CachedStrings[290] ?? DecodeString(290, 5914, 11); }
    public static string GetText291() { return CachedStrings[291] ?? DecodeString(291, 5925, 6); }
    public static string GetText292() { return CachedStrings[292] ?? DecodeString(292, 5931, 8); }
    public static string GetText293() { return CachedStrings[293] ?? DecodeString(293, 5939, 9); }
    public static string GetText294() { return CachedStrings[294] ?? DecodeString(294, 5948, 24); }
    public static string GetText295() { return CachedStrings[295] ?? DecodeString(295, 5972, 11); }
    public static string GetText296() { return CachedStrings[296] ?? DecodeString(296, 5983, 9); }
    public static string GetText297() { return CachedStrings[297] ?? DecodeString(297, 5992, 31); }
    /// <summary>
    /// The 63-byte span from 6023 runs to 6085; entry 299 then starts at 6086 = 6023 + 63.
    /// </summary>
    public static string GetText298() { return CachedStrings[298] ?? DecodeString(298, 6023, 63); }
    public static string GetText299() { return CachedStrings[299] ?? DecodeString(299, 6086, 35); }
    public static string GetText300() { return CachedStrings[300] ?? DecodeString(300, 6121, 10); }
    public static string GetText301() { return CachedStrings[301] ?? DecodeString(301, 6131, 2); }
    public static string GetText302() { return CachedStrings[302] ?? DecodeString(302, 6133, 11); }
    public static string GetText303() { return CachedStrings[303] ?? DecodeString(303, 6144, 10); }
    public static string GetText304() { return CachedStrings[304] ?? DecodeString(304, 6154, 6); }
    public static string GetText305() { return CachedStrings[305] ?? DecodeString(305, 6160, 23); }
    public static string GetText306() { return CachedStrings[306] ?? DecodeString(306, 6183, 5); }
    public static string GetText307() { return CachedStrings[307] ?? DecodeString(307, 6188, 4); }
    public static string GetText308() { return CachedStrings[308] ?? DecodeString(308, 6192, 4); }
    public static string GetText309() { return CachedStrings[309] ?? DecodeString(309, 6196, 2); }
    public static string GetText310() { return CachedStrings[310] ?? DecodeString(310, 6198, 3); }
    public static string GetText311() { return CachedStrings[311] ?? DecodeString(311, 6201, 3); }
    public static string GetText312() { return CachedStrings[312] ?? DecodeString(312, 6204, 23); }
    public static string GetText313() { return CachedStrings[313] ?? DecodeString(313, 6227, 29); }
    public static string GetText314() { return CachedStrings[314] ?? DecodeString(314, 6256, 8); }
    public static string GetText315() { return CachedStrings[315] ?? DecodeString(315, 6264, 11); }
    public static string GetText316() { return CachedStrings[316] ?? DecodeString(316, 6275, 10); }
    /// <summary>
    /// The longest span in the table, 445 bytes from 6285 through 6729. Its slot is filled on the
    /// first call like any other; entry 318 starts at 6730 = 6285 + 445.
    /// </summary>
    public static string GetText317() { return CachedStrings[317] ?? DecodeString(317, 6285, 445); }
    public static string GetText318() { return CachedStrings[318] ?? DecodeString(318, 6730, 7); }
    public static string GetText319() { return CachedStrings[319] ?? DecodeString(319, 6737, 11); }
    public static string GetText320() { return CachedStrings[320] ?? DecodeString(320, 6748, 7); }
    public static string GetText321() { return CachedStrings[321] ?? DecodeString(321, 6755, 12); }
    /// <summary>
    /// 251 bytes from 6767 end at 7017; entry 323 begins at 7018.
    /// </summary>
    public static string GetText322() { return CachedStrings[322] ?? DecodeString(322, 6767, 251); }
    public static string GetText323() { return CachedStrings[323] ?? DecodeString(323, 7018, 12); }
    public static string GetText324() { return CachedStrings[324] ?? DecodeString(324, 7030, 8); }
    public static string GetText325() { return CachedStrings[325] ?? DecodeString(325, 7038, 9); }
    public static string GetText326() { return CachedStrings[326] ?? DecodeString(326, 7047, 130); }
    public static string GetText327() { return CachedStrings[327] ?? DecodeString(327, 7177, 14); }
    public static string GetText328() { return CachedStrings[328] ?? DecodeString(328, 7191, 11); }
    public static string GetText329() { return CachedStrings[329] ?? DecodeString(329, 7202, 1); }
    /// <summary>
    /// 298 bytes from 7203 end at 7500, and the one-byte entry 331 is not next: entry 331 starts at
    /// 7501 with 14 bytes, and the one-byte entry 332 follows at 7515.
    /// </summary>
    public static string GetText330() { return CachedStrings[330] ?? DecodeString(330, 7203, 298); }
    public static string GetText331() { return CachedStrings[331] ?? DecodeString(331, 7501, 14); }
    public static string GetText332() { return CachedStrings[332] ?? DecodeString(332, 7515, 1); }
    public static string GetText333() { return CachedStrings[333] ?? DecodeString(333, 7516, 15); }
    public static string GetText334() { return CachedStrings[334] ?? DecodeString(334, 7531, 1); }
    public static string GetText335() { return CachedStrings[335] ?? DecodeString(335, 7532, 10); }
    public static string GetText336() { return CachedStrings[336] ?? DecodeString(336, 7542, 70); }
    public static string GetText337() { return CachedStrings[337] ?? DecodeString(337, 7612, 63); }
    public static string GetText338() { return CachedStrings[338] ?? DecodeString(338, 7675, 13); }
    public static string GetText339() { return CachedStrings[339] ?? DecodeString(339, 7688, 54); }
    public static string GetText340() { return CachedStrings[340] ?? DecodeString(340, 7742, 4); }
    public static string GetText341() { return CachedStrings[341] ?? DecodeString(341, 7746, 47); }
    public static string GetText342() { return CachedStrings[342] ?? DecodeString(342, 7793, 4); }
    public static string GetText343() { return CachedStrings[343] ?? DecodeString(343, 7797, 10); }
    public static string GetText344() { return CachedStrings[344] ?? DecodeString(344, 7807, 19); }
    public static string GetText345() { return CachedStrings[345] ?? DecodeString(345, 7826, 10); }
    public static string GetText346() { return CachedStrings[346] ?? DecodeString(346, 7836, 12); }
    public static string GetText347() { return CachedStrings[347] ?? DecodeString(347, 7848, 19); }
    public static string GetText348() { return CachedStrings[348] ?? DecodeString(348, 7867, 7); }
    public static string GetText349() { return CachedStrings[349] ?? DecodeString(349, 7874, 3); }
    public static string GetText350() { return CachedStrings[350] ?? DecodeString(350, 7877, 3); }
    public static string GetText351() { return CachedStrings[351] ?? DecodeString(351, 7880, 36); }
    public static string GetText352() { return CachedStrings[352] ?? DecodeString(352, 7916, 2); }
    /// <summary>
    /// Entries 352 to 358 are short (one to three bytes) at consecutive offsets 7916 to 7926. A
    /// one-byte entry here decodes to a single character only if its byte is below 0x80.
    /// </summary>
    public static string GetText353() { return CachedStrings[353] ?? DecodeString(353, 7918, 1); }
    public static string GetText354() { return CachedStrings[354] ?? DecodeString(354, 7919, 3); }
    public static string GetText355() { return CachedStrings[355] ?? DecodeString(355, 7922, 1); }
    public static string GetText356() { return CachedStrings[356] ?? DecodeString(356, 7923, 1); }
    public static string GetText357() { return CachedStrings[357] ?? DecodeString(357, 7924, 2); }
    public static string GetText358() { return CachedStrings[358] ?? DecodeString(358, 7926, 1); }
    public static string GetText359() { return CachedStrings[359] ?? DecodeString(359, 7927, 40); }
    public static string GetText360() { return CachedStrings[360] ?? DecodeString(360, 7967, 19); }
    public static string GetText361() { return CachedStrings[361] ?? DecodeString(361, 7986, 11); }
    public static string GetText362() { return CachedStrings[362] ?? DecodeString(362, 7997, 24); }
    public static string GetText363() { return CachedStrings[363] ?? DecodeString(363, 8021, 6); }
    public static string GetText364() { return CachedStrings[364] ?? DecodeString(364, 8027, 45); }
    public static string GetText365() { return CachedStrings[365] ?? DecodeString(365, 8072, 4); }
    public static string GetText366() { return CachedStrings[366] ?? DecodeString(366, 8076, 50); }
    public static string GetText367() { return CachedStrings[367] ?? DecodeString(367, 8126, 27); }
    public static string GetText368() { return CachedStrings[368] ?? DecodeString(368, 8153, 53); }
    public static string GetText369() { return CachedStrings[369] ?? DecodeString(369, 8206, 23); }
    public static string GetText370() { return CachedStrings[370] ?? DecodeString(370, 8229, 13); }
    public static string GetText371() { return CachedStrings[371] ?? DecodeString(371, 8242, 9); }
    public static string GetText372() { return CachedStrings[372] ?? DecodeString(372, 8251, 5); }
    public static string GetText373() { return CachedStrings[373] ?? DecodeString(373, 8256, 4); }
    public static string GetText374() { return CachedStrings[374] ?? DecodeString(374, 8260, 2); }
    /// <summary>
    /// The final entry covers bytes 8262 to 8279 (8262 + 18 = 8280), which sets the smallest size
    /// of EncodedData that lets every getter succeed. A shorter buffer throws
    /// ArgumentOutOfRangeException here and leaves slot 375 null.
    /// </summary>
    public static string GetText375() { return CachedStrings[375] ?? DecodeString(375, 8262, 18); }
}
