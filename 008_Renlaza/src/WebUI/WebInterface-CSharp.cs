/*
 * Serves a web front end. A static table turns an XOR-masked byte array into UTF-8 strings on
 * demand, and the WebUI classes use those strings as query keys, XPath expressions, cookie names
 * and setting keys. UrlResolver maps tree nodes and resource names to URLs under BasePath, and
 * NavigationView answers a tree selection by redirecting to that URL. PageRequestHandler localizes
 * the login page and, on a POST with the configured password, issues a signed cookie and redirects
 * back. CsrfGuard boots the application once, then accepts a request by query password or by an
 * unexpired signed cookie, and otherwise redirects to the login page with the original URL and a
 * message.
 */
#pragma warning disable 1591

[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
internal class StringTable
{
    /// <summary>
    /// Holds the masked bytes until the static constructor unmasks them in place; after that, each
    /// string's bytes lie at the offset and length its accessor passes to Decode.
    /// </summary>
    internal static byte[] EncodedBytes;

    /// <summary>
    /// Cache with one slot per accessor; a null slot means that string has not been decoded yet.
    /// </summary>
    internal static string[] DecodedStrings;

    /// <summary>
    /// Reads the byte range as UTF-8, stores the result in the slot and returns it, so every later
    /// call for that index skips decoding. Offsets and lengths count bytes, not characters, so a
    /// character that takes several UTF-8 bytes still fits inside its range. The static constructor
    /// has always unmasked the bytes before this runs, because the runtime runs a static
    /// constructor before any static member is used.
    /// </summary>
    private static string Decode(int index, int offset, int length)
    {
        string value = global::System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length);
        DecodedStrings[index] = value;
        return value;
    }

    /// <summary>
    /// Each FragmentN works the same way: it returns cached slot N or decodes it. The ranges lie
    /// back to back. Fragment0 covers bytes 0 to 37, Fragment1 starts at 38 and takes 13 bytes, so
    /// Fragment2 starts at 51. This continues to Fragment101, which ends at byte 1264. Changing one
    /// length means shifting every later offset.
    /// </summary>
    public static string Fragment0()
    {
        return DecodedStrings[0] ?? Decode(0, 0, 38);
    }

    public static string Fragment1()
    {
        return DecodedStrings[1] ?? Decode(1, 38, 13);
    }

    public static string Fragment2()
    {
        return DecodedStrings[2] ?? Decode(2, 51, 8);
    }

    public static string Fragment3()
    {
        return DecodedStrings[3] ?? Decode(3, 59, 1);
    }

    public static string Fragment4()
    {
        return DecodedStrings[4] ?? Decode(4, 60, 56);
    }

    public static string Fragment5()
    {
        return DecodedStrings[5] ?? Decode(5, 116, 8);
    }

    public static string Fragment6()
    {
        return DecodedStrings[6] ?? Decode(6, 124, 2);
    }

    public static string Fragment7()
    {
        return DecodedStrings[7] ?? Decode(7, 126, 1);
    }

    public static string Fragment8()
    {
        return DecodedStrings[8] ?? Decode(8, 127, 6);
    }

    public static string Fragment9()
    {
        return DecodedStrings[9] ?? Decode(9, 133, 11);
    }

    public static string Fragment10()
    {
        return DecodedStrings[10] ?? Decode(10, 144, 19);
    }

    public static string Fragment11()
    {
        return DecodedStrings[11] ?? Decode(11, 163, 2);
    }

    public static string Fragment12()
    {
        return DecodedStrings[12] ?? Decode(12, 165, 2);
    }

    public static string Fragment13()
    {
        return DecodedStrings[13] ?? Decode(13, 167, 22);
    }

    public static string Fragment14()
    {
        return DecodedStrings[14] ?? Decode(14, 189, 10);
    }

    public static string Fragment15()
    {
        return DecodedStrings[15] ?? Decode(15, 199, 10);
    }

    public static string Fragment16()
    {
        return DecodedStrings[16] ?? Decode(16, 209, 8);
    }

    public static string Fragment17()
    {
        return DecodedStrings[17] ?? Decode(17, 217, 7);
    }

    public static string Fragment18()
    {
        return DecodedStrings[18] ?? Decode(18, 224, 12);
    }

    public static string Fragment19()
    {
        return DecodedStrings[19] ?? Decode(19, 236, 5);
    }

    public static string Fragment20()
    {
        return DecodedStrings[20] ?? Decode(20, 241, 29);
    }

    public static string Fragment21()
    {
        return DecodedStrings[21] ?? Decode(21, 270, 11);
    }

    public static string Fragment22()
    {
        return DecodedStrings[22] ?? Decode(22, 281, 1);
    }

    public static string Fragment23()
    {
        return DecodedStrings[23] ?? Decode(23, 282, 0);
    }

    public static string Fragment24()
    {
        return DecodedStrings[24] ?? Decode(24, 282, 1);
    }

    public static string Fragment25()
    {
        return DecodedStrings[25] ?? Decode(25, 283, 15);
    }

    public static string Fragment26()
    {
        return DecodedStrings[26] ?? Decode(26, 298, 25);
    }

    public static string Fragment27()
    {
        return DecodedStrings[27] ?? Decode(27, 323, 9);
    }

    public static string Fragment28()
    {
        return DecodedStrings[28] ?? Decode(28, 332, 18);
    }

    public static string Fragment29()
    {
        return DecodedStrings[29] ?? Decode(29, 350, 19);
    }

    public static string Fragment30()
    {
        return DecodedStrings[30] ?? Decode(30, 369, 7);
    }

    public static string Fragment31()
    {
        return DecodedStrings[31] ?? Decode(31, 376, 13);
    }

    public static string Fragment32()
    {
        return DecodedStrings[32] ?? Decode(32, 389, 9);
    }

    public static string Fragment33()
    {
        return DecodedStrings[33] ?? Decode(33, 398, 7);
    }

    public static string Fragment34()
    {
        return DecodedStrings[34] ?? Decode(34, 405, 6);
    }

    public static string Fragment35()
    {
        return DecodedStrings[35] ?? Decode(35, 411, 6);
    }

    public static string Fragment36()
    {
        return DecodedStrings[36] ?? Decode(36, 417, 4);
    }

    public static string Fragment37()
    {
        return DecodedStrings[37] ?? Decode(37, 421, 4);
    }

    public static string Fragment38()
    {
        return DecodedStrings[38] ?? Decode(38, 425, 4);
    }

    public static string Fragment39()
    {
        return DecodedStrings[39] ?? Decode(39, 429, 8);
    }

    public static string Fragment40()
    {
        return DecodedStrings[40] ?? Decode(40, 437, 11);
    }

    public static string Fragment41()
    {
        return DecodedStrings[41] ?? Decode(41, 448, 3);
    }

    public static string Fragment42()
    {
        return DecodedStrings[42] ?? Decode(42, 451, 15);
    }

    public static string Fragment43()
    {
        return DecodedStrings[43] ?? Decode(43, 466, 8);
    }

    public static string Fragment44()
    {
        return DecodedStrings[44] ?? Decode(44, 474, 46);
    }

    public static string Fragment45()
    {
        return DecodedStrings[45] ?? Decode(45, 520, 3);
    }

    public static string Fragment46()
    {
        return DecodedStrings[46] ?? Decode(46, 523, 20);
    }

    public static string Fragment47()
    {
        return DecodedStrings[47] ?? Decode(47, 543, 21);
    }

    public static string Fragment48()
    {
        return DecodedStrings[48] ?? Decode(48, 564, 4);
    }

    public static string Fragment49()
    {
        return DecodedStrings[49] ?? Decode(49, 568, 15);
    }

    public static string Fragment50()
    {
        return DecodedStrings[50] ?? Decode(50, 583, 5);
    }

    public static string Fragment51()
    {
        return DecodedStrings[51] ?? Decode(51, 588, 3);
    }

    public static string Fragment52()
    {
        return DecodedStrings[52] ?? Decode(52, 591, 4);
    }

    public static string Fragment53()
    {
        return DecodedStrings[53] ?? Decode(53, 595, 14);
    }

    public static string Fragment54()
    {
        return DecodedStrings[54] ?? Decode(54, 609, 72);
    }

    public static string Fragment55()
    {
        return DecodedStrings[55] ?? Decode(55, 681, 8);
    }

    public static string Fragment56()
    {
        return DecodedStrings[56] ?? Decode(56, 689, 9);
    }

    public static string Fragment57()
    {
        return DecodedStrings[57] ?? Decode(57, 698, 6);
    }

    /// <summary>
    /// Fragment58 through Fragment60 each take 38 bytes; the equal lengths do not make their
    /// contents related.
    /// </summary>
    public static string Fragment58()
    {
        return DecodedStrings[58] ?? Decode(58, 704, 38);
    }

    public static string Fragment59()
    {
        return DecodedStrings[59] ?? Decode(59, 742, 38);
    }

    public static string Fragment60()
    {
        return DecodedStrings[60] ?? Decode(60, 780, 38);
    }

    public static string Fragment61()
    {
        return DecodedStrings[61] ?? Decode(61, 818, 1);
    }

    public static string Fragment62()
    {
        return DecodedStrings[62] ?? Decode(62, 819, 4);
    }

    public static string Fragment63()
    {
        return DecodedStrings[63] ?? Decode(63, 823, 6);
    }

    public static string Fragment64()
    {
        return DecodedStrings[64] ?? Decode(64, 829, 9);
    }

    public static string Fragment65()
    {
        return DecodedStrings[65] ?? Decode(65, 838, 7);
    }

    public static string Fragment66()
    {
        return DecodedStrings[66] ?? Decode(66, 845, 25);
    }

    public static string Fragment67()
    {
        return DecodedStrings[67] ?? Decode(67, 870, 4);
    }

    public static string Fragment68()
    {
        return DecodedStrings[68] ?? Decode(68, 874, 6);
    }

    public static string Fragment69()
    {
        return DecodedStrings[69] ?? Decode(69, 880, 31);
    }

    public static string Fragment70()
    {
        return DecodedStrings[70] ?? Decode(70, 911, 6);
    }

    public static string Fragment71()
    {
        return DecodedStrings[71] ?? Decode(71, 917, 12);
    }

    public static string Fragment72()
    {
        return DecodedStrings[72] ?? Decode(72, 929, 2);
    }

    public static string Fragment73()
    {
        return DecodedStrings[73] ?? Decode(73, 931, 7);
    }

    public static string Fragment74()
    {
        return DecodedStrings[74] ?? Decode(74, 938, 9);
    }

    public static string Fragment75()
    {
        return DecodedStrings[75] ?? Decode(75, 947, 4);
    }

    public static string Fragment76()
    {
        return DecodedStrings[76] ?? Decode(76, 951, 1);
    }

    public static string Fragment77()
    {
        return DecodedStrings[77] ?? Decode(77, 952, 4);
    }

    public static string Fragment78()
    {
        return DecodedStrings[78] ?? Decode(78, 956, 4);
    }

    public static string Fragment79()
    {
        return DecodedStrings[79] ?? Decode(79, 960, 28);
    }

    /// <summary>
    /// Used as the XPath, under the prefix registered from Fragment78 and Fragment79, that selects
    /// the login page nodes whose text is localized.
    /// </summary>
    public static string Fragment80()
    {
        return DecodedStrings[80] ?? Decode(80, 988, 40);
    }

    /// <summary>
    /// Query-string key for the return URL; both CsrfGuard, when redirecting, and
    /// PageRequestHandler, when reading and re-attaching it, must use this same key.
    /// </summary>
    public static string Fragment81()
    {
        return DecodedStrings[81] ?? Decode(81, 1028, 8);
    }

    /// <summary>
    /// Query-string key for the message shown on the login page, written by CsrfGuard and read by
    /// PageRequestHandler.
    /// </summary>
    public static string Fragment82()
    {
        return DecodedStrings[82] ?? Decode(82, 1036, 6);
    }

    public static string Fragment83()
    {
        return DecodedStrings[83] ?? Decode(83, 1042, 28);
    }

    public static string Fragment84()
    {
        return DecodedStrings[84] ?? Decode(84, 1070, 6);
    }

    public static string Fragment85()
    {
        return DecodedStrings[85] ?? Decode(85, 1076, 4);
    }

    /// <summary>
    /// Setting key under which WebServerSettings is loaded from the DataStore; every password check
    /// in this file reads it.
    /// </summary>
    public static string Fragment86()
    {
        return DecodedStrings[86] ?? Decode(86, 1080, 18);
    }

    /// <summary>
    /// Serves both as the login form field name and as the query-string key for a password passed
    /// directly in the URL.
    /// </summary>
    public static string Fragment87()
    {
        return DecodedStrings[87] ?? Decode(87, 1098, 8);
    }

    public static string Fragment88()
    {
        return DecodedStrings[88] ?? Decode(88, 1106, 18);
    }

    public static string Fragment89()
    {
        return DecodedStrings[89] ?? Decode(89, 1124, 28);
    }

    public static string Fragment90()
    {
        return DecodedStrings[90] ?? Decode(90, 1152, 2);
    }

    /// <summary>
    /// Name of the cookie that CsrfGuard.CreateCookie issues and ValidateRequest looks up.
    /// </summary>
    public static string Fragment91()
    {
        return DecodedStrings[91] ?? Decode(91, 1154, 4);
    }

    public static string Fragment92()
    {
        return DecodedStrings[92] ?? Decode(92, 1158, 21);
    }

    public static string Fragment93()
    {
        return DecodedStrings[93] ?? Decode(93, 1179, 4);
    }

    /// <summary>
    /// Cookie value key for the expiry time, which is written with the Fragment99 format and also
    /// feeds the signature.
    /// </summary>
    public static string Fragment94()
    {
        return DecodedStrings[94] ?? Decode(94, 1183, 7);
    }

    public static string Fragment95()
    {
        return DecodedStrings[95] ?? Decode(95, 1190, 19);
    }

    public static string Fragment96()
    {
        return DecodedStrings[96] ?? Decode(96, 1209, 18);
    }

    public static string Fragment97()
    {
        return DecodedStrings[97] ?? Decode(97, 1227, 5);
    }

    public static string Fragment98()
    {
        return DecodedStrings[98] ?? Decode(98, 1232, 9);
    }

    public static string Fragment99()
    {
        return DecodedStrings[99] ?? Decode(99, 1241, 19);
    }

    public static string Fragment100()
    {
        return DecodedStrings[100] ?? Decode(100, 1260, 1);
    }

    public static string Fragment101()
    {
        return DecodedStrings[101] ?? Decode(101, 1261, 4);
    }

    /// <summary>
    /// Allocates exactly 102 slots, one for each accessor Fragment0 to Fragment101, then unmasks
    /// EncodedBytes in place before any accessor can read it.
    /// </summary>
    static StringTable()
    {
        DecodedStrings = new string[102];
        EncodedBytes = new byte[] {
    249,
    250,
    228,
    250,
    203,
    221,
    218,
    200,
    208,
    224,
    207,
    204,
    214,
    198,
    199,
    209,
    255,
    223,
    209,
    205,
    215,
    208,
    210,
    232,
    220,
    215,
    213,
    195,
    225,
    210,
    214,
    253,
    229,
    248,
    252,
    224,
    224,
    232,
    219,
    226,
    240,
    232,
    229,
    243,
    212,
    226,
    245,
    240,
    255,
    232,
    236,
    220,
    240,
    252,
    243,
    249,
    251,
    253,
    247,
    190,
    196,
    242,
    229,
    224,
    143,
    152,
    156,
    201,
    135,
    156,
    152,
    205,
    140,
    140,
    148,
    193,
    128,
    136,
    150,
    197,
    143,
    136,
    194,
    217,
    133,
    207,
    129,
    211,
    210,
    164,
    149,
    209,
    151,
    133,
    145,
    213,
    184,
    174,
    187,
    185,
    161,
    161,
    191,
    164,
    160,
    175,
    165,
    225,
    160,
    168,
    182,
    255,
    250,
    160,
    233,
    164,
    241,
    182,
    177,
    188,
    181,
    182,
    163,
    254,
    20,
    112,
    241,
    188,
    71,
    74,
    79,
    76,
    1,
    0,
    72,
    66,
    65,
    86,
    77,
    68,
    72,
    83,
    87,
    10,
    91,
    75,
    72,
    85,
    87,
    92,
    93,
    73,
    91,
    92,
    94,
    30,
    67,
    89,
    95,
    91,
    101,
    124,
    102,
    96,
    106,
    70,
    72,
    57,
    50,
    55,
    32,
    69,
    105,
    100,
    113,
    104,
    127,
    117,
    108,
    57,
    80,
    112,
    104,
    61,
    84,
    124,
    101,
    127,
    114,
    56,
    103,
    97,
    19,
    7,
    13,
    71,
    13,
    28,
    31,
    66,
    14,
    12,
    7,
    8,
    8,
    73,
    7,
    22,
    9,
    15,
    29,
    1,
    10,
    80,
    31,
    14,
    1,
    92,
    32,
    16,
    17,
    18,
    7,
    90,
    29,
    46,
    42,
    0,
    32,
    59,
    41,
    63,
    36,
    34,
    35,
    36,
    105,
    53,
    33,
    35,
    117,
    31,
    57,
    45,
    63,
    17,
    51,
    57,
    55,
    115,
    23,
    52,
    34,
    17,
    61,
    39,
    217,
    223,
    237,
    199,
    219,
    194,
    201,
    223,
    195,
    215,
    207,
    211,
    142,
    142,
    224,
    224,
    236,
    242,
    251,
    252,
    225,
    241,
    253,
    240,
    247,
    158,
    138,
    234,
    134,
    154,
    141,
    212,
    167,
    237,
    201,
    164,
    200,
    210,
    247,
    188,
    176,
    254,
    206,
    196,
    210,
    208,
    203,
    215,
    209,
    218,
    220,
    216,
    206,
    203,
    217,
    207,
    205,
    222,
    209,
    210,
    215,
    211,
    208,
    199,
    175,
    184,
    187,
    173,
    171,
    185,
    165,
    174,
    167,
    188,
    169,
    165,
    162,
    162,
    178,
    172,
    185,
    190,
    177,
    183,
    184,
    176,
    163,
    190,
    190,
    178,
    163,
    162,
    191,
    179,
    176,
    176,
    156,
    130,
    139,
    140,
    135,
    129,
    138,
    130,
    157,
    130,
    146,
    130,
    142,
    142,
    146,
    128,
    158,
    159,
    157,
    143,
    151,
    156,
    153,
    142,
    225,
    227,
    227,
    241,
    133,
    178,
    177,
    245,
    101,
    95,
    64,
    76,
    92,
    91,
    73,
    85,
    86,
    12,
    72,
    85,
    75,
    75,
    71,
    74,
    87,
    86,
    89,
    87,
    90,
    79,
    80,
    72,
    85,
    90,
    94,
    87,
    89,
    69,
    89,
    84,
    126,
    120,
    103,
    123,
    122,
    107,
    105,
    126,
    97,
    101,
    105,
    109,
    99,
    116,
    113,
    103,
    116,
    116,
    124,
    124,
    109,
    123,
    117,
    110,
    98,
    127,
    113,
    104,
    120,
    118,
    121,
    112,
    26,
    15,
    14,
    8,
    30,
    31,
    0,
    4,
    1,
    2,
    20,
    8,
    9,
    9,
    75,
    21,
    30,
    29,
    30,
    22,
    16,
    11,
    15,
    20,
    8,
    22,
    54,
    30,
    24,
    3,
    84,
    6,
    35,
    49,
    45,
    105,
    33,
    33,
    32,
    52,
    98,
    48,
    53,
    49,
    54,
    40,
    54,
    49,
    63,
    63,
    120,
    59,
    59,
    43,
    43,
    56,
    55,
    61,
    112,
    103,
    38,
    35,
    116,
    52,
    196,
    207,
    136,
    155,
    154,
    223,
    216,
    131,
    193,
    208,
    214,
    194,
    201,
    201,
    208,
    192,
    212,
    207,
    149,
    221,
    215,
    204,
    204,
    210,
    193,
    218,
    196,
    216,
    217,
    217,
    142,
    212,
    254,
    255,
    233,
    234,
    230,
    226,
    233,
    227,
    246,
    184,
    160,
    231,
    239,
    235,
    225,
    235,
    251,
    246,
    253,
    164,
    176,
    252,
    239,
    235,
    243,
    227,
    224,
    253,
    255,
    244,
    245,
    225,
    131,
    132,
    134,
    198,
    141,
    156,
    154,
    137,
    135,
    143,
    137,
    140,
    139,
    143,
    144,
    203,
    151,
    147,
    140,
    148,
    155,
    140,
    143,
    156,
    149,
    150,
    223,
    131,
    144,
    148,
    204,
    199,
    248,
    130,
    166,
    191,
    175,
    163,
    165,
    169,
    226,
    165,
    169,
    173,
    163,
    231,
    162,
    170,
    168,
    182,
    185,
    173,
    254,
    253,
    167,
    237,
    175,
    241,
    240,
    162,
    166,
    178,
    183,
    188,
    76,
    66,
    77,
    77,
    0,
    15,
    99,
    67,
    78,
    90,
    0,
    81,
    66,
    65,
    8,
    72,
    82,
    79,
    24,
    88,
    80,
    91,
    28,
    94,
    65,
    69,
    16,
    80,
    68,
    82,
    20,
    70,
    127,
    123,
    120,
    102,
    124,
    123,
    105,
    105,
    44,
    79,
    111,
    98,
    103,
    115,
    109,
    106,
    116,
    82,
    124,
    117,
    123,
    37,
    60,
    102,
    34,
    110,
    94,
    94,
    82,
    82,
    93,
    81,
    17,
    10,
    11,
    94,
    95,
    13,
    84,
    95,
    4,
    78,
    88,
    4,
    81,
    4,
    73,
    85,
    74,
    75,
    73,
    84,
    78,
    79,
    76,
    79,
    95,
    66,
    64,
    65,
    70,
    71,
    68,
    69,
    122,
    123,
    120,
    120,
    126,
    50,
    55,
    12,
    1,
    116,
    113,
    3,
    126,
    117,
    2,
    104,
    98,
    30,
    111,
    26,
    115,
    111,
    108,
    109,
    99,
    126,
    96,
    97,
    102,
    101,
    121,
    100,
    154,
    155,
    152,
    153,
    158,
    159,
    157,
    157,
    146,
    147,
    225,
    220,
    221,
    230,
    231,
    146,
    139,
    249,
    128,
    139,
    248,
    146,
    132,
    248,
    133,
    240,
    157,
    129,
    134,
    135,
    133,
    152,
    186,
    187,
    184,
    187,
    163,
    190,
    188,
    189,
    178,
    179,
    176,
    177,
    183,
    183,
    180,
    181,
    170,
    230,
    182,
    91,
    57,
    173,
    249,
    244,
    255,
    242,
    247,
    244,
    229,
    240,
    241,
    251,
    152,
    158,
    132,
    140,
    135,
    139,
    141,
    142,
    150,
    138,
    143,
    143,
    149,
    200,
    203,
    134,
    149,
    137,
    157,
    162,
    190,
    156,
    147,
    144,
    159,
    146,
    158,
    149,
    203,
    208,
    152,
    154,
    165,
    160,
    189,
    185,
    233,
    146,
    175,
    162,
    176,
    166,
    172,
    174,
    169,
    172,
    177,
    181,
    245,
    244,
    172,
    171,
    187,
    186,
    135,
    157,
    177,
    188,
    189,
    188,
    183,
    185,
    176,
    232,
    13,
    68,
    88,
    76,
    64,
    75,
    67,
    78,
    87,
    78,
    69,
    79,
    82,
    0,
    121,
    108,
    105,
    119,
    113,
    119,
    117,
    112,
    110,
    116,
    117,
    122,
    126,
    112,
    122,
    103,
    117,
    97,
    66,
    87,
    84,
    111,
    103,
    99,
    105,
    55,
    45,
    44,
    100,
    110,
    101,
    114,
    105,
    96,
    116,
    111,
    107,
    87,
    95,
    82,
    89,
    83,
    77,
    119,
    126,
    78,
    126,
    99,
    121,
    121,
    2,
    31,
    28,
    25,
    84,
    64,
    67,
    26,
    21,
    20,
    78,
    22,
    85,
    73,
    11,
    23,
    29,
    84,
    73,
    64,
    71,
    70,
    83,
    5,
    26,
    7,
    29,
    29,
    89,
    88,
    28,
    1,
    39,
    39,
    114,
    37,
    47,
    45,
    41,
    33,
    98,
    63,
    96,
    110,
    105,
    47,
    48,
    40,
    54,
    97,
    58,
    44,
    42,
    43,
    51,
    51,
    114,
    47,
    112,
    126,
    121,
    63,
    32,
    56,
    198,
    145,
    192,
    155,
    220,
    202,
    200,
    196,
    208,
    198,
    195,
    213,
    212,
    194,
    197,
    214,
    213,
    213,
    151,
    150,
    214,
    203,
    209,
    209,
    136,
    213,
    223,
    195,
    219,
    236,
    244,
    220,
    238,
    182,
    175,
    229,
    225,
    232,
    229,
    227,
    228,
    236,
    242,
    236,
    161,
    218,
    229,
    230,
    238,
    242,
    247,
    247,
    206,
    208,
    207,
    201,
    255,
    242,
    243,
    249,
    255,
    249,
    241,
    175,
    157,
    142,
    138,
    154,
    139,
    157,
    154,
    132,
    129,
    134,
    144,
    128,
    149,
    148,
    147,
    138,
    136,
    159,
    58,
    82,
    169,
    141,
    147,
    147,
    149,
    211,
    128,
    144,
    133,
    132,
    131,
    154,
    184,
    175,
    10,
    114,
    225,
    224,
    164,
    185,
    175,
    175,
    250,
    165,
    175,
    177,
    159,
    133,
    179,
    191,
    229,
    254,
    187,
    173,
    174,
    178,
    160,
    191,
    177,
    179,
    179,
    187,
    243,
    136,
    4,
    5,
    73,
    92,
    90,
    71,
    238,
    134,
    114,
    66,
    83,
    82,
    81,
    72,
    86,
    65,
    26,
    73,
    93,
    72,
    75,
    86,
    78,
    88,
    86,
    241,
    139,
    89,
    87,
    68,
    92,
    80,
    114,
    123,
    97,
    123,
    107,
    124,
    206,
    166,
    81,
    102,
    115,
    114,
    111,
    104,
    106,
    37,
    127,
    99,
    104,
    112,
    108,
    122,
    120,
    223,
    169,
    209,
    187,
    88,
    120,
    97,
    117,
    121,
    3,
    15,
    72,
    10,
    1,
    0,
    7,
    4,
    7,
    161,
    219,
    49,
    7,
    0,
    1,
    22,
    54,
    20,
    31,
    16,
    16,
    81,
    20,
    9,
    31,
    10,
    9,
    8,
    15,
    90,
    57,
    56,
    103,
    47,
    44,
    105,
    6,
    7,
    118,
    32,
    47,
    121,
    51,
    50,
    70,
    105,
    32,
    41,
    54};
        // Each byte is XORed with its own index and then with 170. The cast to byte keeps only the
        // low 8 bits of the index, so at index 300 the index contributes 300 & 255 = 44. Applying
        // the same two XORs again would restore the masked value.
        for (int index = 0; (index < EncodedBytes.Length); index = (index + 1))
        {
            EncodedBytes[index] = ((byte)((EncodedBytes[index] ^ index) 
                        ^ 170));
        }
    }
}

namespace WebUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Security.Principal;
    using System.Text;
    using System.Web;
    using System.Xml;
    using App.Bootstrap;
    using App.Catalog;
    using App.Import;
    using App.Storage.Xml;
    using b;
    using DataAccess;
    using Expressions;
    using Reporting;
    using Sql;
    
    /// <summary>
    /// Builds URLs for nodes and resources relative to BasePath, with node paths measured from
    /// RootNode.
    /// </summary>
    public class UrlResolver : ReportGenerator.ReportOptions
    {
        /// <summary>
        /// Path building stops at this node, so neither its name nor the names of its ancestors
        /// appear in URLs.
        /// </summary>
        public INode RootNode;

        /// <summary>
        /// Prefix for every URL this class builds; it must be set before any URL method is called.
        /// </summary>
        public string BasePath;

        /// <summary>
        /// Expands includes in a node's XML document before GetNodeUrl runs its XPath checks, so
        /// matches inside included content also count.
        /// </summary>
        private TemplateProcessor.IncludeResolver documentHandler = new TemplateProcessor.IncludeResolver();

        public UrlResolver()
        {
        }

        /// <summary>
        /// Not available in the web front end; any caller asking for child options gets
        /// NotSupportedException.
        /// </summary>
        public override ReportGenerator.ReportOptions CreateChild(string b, string c)
        {
            throw new NotSupportedException();
        }

        public override string GetResourceUrl(string b)
        {
            // URL-encodes the resource name, then swaps one token of the encoded form (Fragment7)
            // for another (Fragment6).
            string c = global::System.Web.HttpUtility.UrlEncode(b).Replace(StringTable.Fragment7(), StringTable.Fragment6());
            string d;
            // When the encoded name starts with Fragment61, exactly one character is dropped and
            // Fragment62 takes its place. This works because Fragment61 is a one-byte string.
            if (c.StartsWith(StringTable.Fragment61()))
            {
                c = (StringTable.Fragment62() + c.Substring(1));
            }
            d = this.BasePath;
            // The result is BasePath joined with the fixed segment Fragment63 and the adjusted
            // name.
            return UrlUtil.CombineUrl(d, new string[2] {
                    StringTable.Fragment63(),
                    c});
        }

        /// <summary>
        /// Tries three cases in order: a node carrying a Fragment64 value gets its plain path URL;
        /// a node whose XML matches Fragment66 gets the path URL with two query parameters; a node
        /// whose XML matches Fragment69 gets a file-style or name-and-Guid link. Any other node
        /// gets null.
        /// </summary>
        public override string GetNodeUrl(INode b)
        {
            XmlDocument c;
            XmlNodeList d;
            string e;
            string f;
            string g;
            string i;
            if ((null != b.GetValue(StringTable.Fragment64())))
            {
                return UrlUtil.CombineUrl(this.BasePath, new string[1] {
                        this.BuildNodePath(b)});
            }
            c = b.GetValue(StringTable.Fragment65()) as XmlDocument;
            // ResolveIncludes runs before the null check on c, so it is reached even for nodes
            // without an XML document.
            this.documentHandler.ResolveIncludes(c);
            if ((c != null))
            {
                d = c.SelectNodes(StringTable.Fragment66());
                if ((0 < d.Count))
                {
                    e = UrlUtil.CombineUrl(this.BasePath, new string[1] {
                                this.BuildNodePath(b)});
                    e = UrlUtil.AddQueryParameter(e, StringTable.Fragment34(), StringTable.Fragment67());
                    e = UrlUtil.AddQueryParameter(e, StringTable.Fragment33(), StringTable.Fragment68());
                    return e;
                }
                d = c.SelectNodes(StringTable.Fragment69());
                if ((0 < d.Count))
                {
                    // The node must carry a boxed boolean under this key, because the cast unboxes
                    // it directly. A true value makes the node link straight to its stored
                    // location instead of a URL under BasePath.
                    if ((bool)(b.GetValue(StringTable.Fragment70())))
                    {
                        g = ((string)(b.GetValue(StringTable.Fragment71())));
                        // Treats a value as a drive path when it is longer than two characters and
                        // has ':' at index 1, or when it starts with the two-byte Fragment72. For
                        // example, C:\a\b becomes Fragment73 followed by C:/a/b. Any other value
                        // is returned unchanged.
                        if ((((2 < g.Length) 
                                    && (g[1] == ':')) 
                                    || g.StartsWith(StringTable.Fragment72())))
                        {
                            f = (StringTable.Fragment73() + g.Replace(@"\", "/"));
                        }
                        else
                        {
                            f = g;
                        }
                        return f;
                    }
                    // Builds BasePath/Fragment74/name with the node's name URL-encoded as one
                    // segment. The node's Guid is then added under Fragment11, formatted with the
                    // one-character specifier Fragment76.
                    i = UrlUtil.CombineUrl(this.BasePath, new string[2] {
                                StringTable.Fragment74(),
                                HttpUtility.UrlEncode(((string)(b.GetValue(StringTable.Fragment75()))))});
                    i = UrlUtil.AddQueryParameter(i, StringTable.Fragment11(), ((global::System.Guid)(b.GetValue(StringTable.Fragment12()))).ToString(StringTable.Fragment76()));
                    return i;
                }
            }
            // Reached when the node has no XML document or neither XPath matched;
            // NavigationView.Select passes this null on as the redirect location.
            return null;
        }

        /// <summary>
        /// Walks from the node up through its parents. Each step prepends "/" plus the node's
        /// Fragment77 name, so inserting at position 0 keeps the order root-first. The walk stops
        /// at RootNode, or at a node with no parent, and neither of those contributes a name. With
        /// RootNode above A above B, calling it for B gives "/A/B". Calling it for RootNode gives
        /// an empty string.
        /// </summary>
        private string BuildNodePath(INode b)
        {
            StringBuilder c = new StringBuilder();
            INode d;
            for (d = b; ((d.Parent() != null) 
                        && (d != this.RootNode)); d = d.Parent())
            {
                string e;
                e = ((string)(d.GetValue(StringTable.Fragment77())));
                c.Insert(0, e).Insert(0, "/");
            }
            return c.ToString();
        }

        /// <summary>
        /// Prefers the authenticated HTTP user name, so it needs a current request. When that name
        /// is empty, it falls back to the process's Windows account.
        /// </summary>
        public override string GetUserName()
        {
            string b;
            string c;
            b = HttpContext.Current.User.Identity.Name;
            if (string.IsNullOrEmpty(b))
            {
                b = Helpers.SplitAtLast(WindowsIdentity.GetCurrent().Name, '\\', out c);
            }
            return b;
        }
    }
    
    /// <summary>
    /// Prepares the login page document and handles the password POST sent from it.
    /// </summary>
    public class PageRequestHandler
    {
        public PageRequestHandler()
        {
        }

        /// <summary>
        /// Returns true when the caller should render the document, and false once a redirect has
        /// been issued and nothing more should be written.
        /// </summary>
        public bool ProcessPage(HttpContext a, XmlDocument b)
        {
            // Runs the one-time bootstrap before DataStore and the localizer are used below.
            CsrfGuard.Initialize();
            XmlNamespaceManager c;
            XmlNodeList d;
            string e;
            string f;
            XmlElement g;
            WebServerSettings i;
            string j;
            XmlElement k;
            c = new XmlNamespaceManager(b.NameTable);
            // Registers the prefix that the XPath expressions Fragment80, Fragment83 and
            // Fragment89 use to reach the page's elements.
            c.AddNamespace(StringTable.Fragment78(), StringTable.Fragment79());
            d = b.SelectNodes(StringTable.Fragment80(), c);
            foreach (XmlNode node in d)
            {
                if ((null != node.InnerText))
                {
                    // Replaces each matched node's text in place with its localized version, with
                    // no format arguments.
                    node.InnerText = Singleton<StringLocalizer>.GetInstance().Translate(node.InnerText, new object[0]);
                }
            }
            // Reads the return URL and the message under the same keys CsrfGuard uses when it
            // redirects to this page.
            e = a.Request.QueryString.Get(StringTable.Fragment81());
            f = a.Request.QueryString.Get(StringTable.Fragment82());
            g = ((XmlElement)(b.SelectSingleNode(StringTable.Fragment83(), c)));
            // Points the form element's Fragment84 attribute at this page with the return URL
            // attached, so a POST keeps it. The document must contain that element and attribute.
            g.Attributes[StringTable.Fragment84()].Value = UrlUtil.AddQueryParameter(a.Request.CurrentExecutionFilePath, StringTable.Fragment81(), e);
            // Only a request whose method equals Fragment85 is treated as a password submission;
            // other requests just render the page.
            if ((a.Request.HttpMethod == StringTable.Fragment85()))
            {
                i = ((WebServerSettings)(Singleton<DataStore>.GetInstance().GetSetting(StringTable.Fragment86(), typeof(WebServerSettings))));
                j = a.Request.Form.Get(StringTable.Fragment87());
                // On a matching password, the signed cookie is set and the browser is sent to the
                // return URL only when IsLocalUrl accepts it, otherwise to the application root.
                // Redirect with false does not end the response, so returning false tells the
                // caller to stop.
                if ((j == i.Password))
                {
                    a.Response.Cookies.Add(CsrfGuard.CreateCookie(j));
                    a.Response.Redirect(IsLocalUrl(e) ? e : a.Request.ApplicationPath, false);
                    return false;
                }
                // A wrong password replaces any message from the query string with the localized
                // failure text.
                f = AppBootstrap.FormatText(StringTable.Fragment88(), new object[0]);
            }
            // The message element is written only when there is something to show; otherwise the
            // template text stays as it is.
            if ((false == string.IsNullOrEmpty(f)))
            {
                k = ((XmlElement)(b.SelectSingleNode(StringTable.Fragment89(), c)));
                k.InnerText = f;
            }
            return true;
        }

        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || url[0] != '/')
            {
                return false;
            }
            if (url.Length > 1 && (url[1] == '/' || url[1] == '\\'))
            {
                return false;
            }
            foreach (char ch in url)
            {
                if (char.IsControl(ch))
                {
                    return false;
                }
            }
            return true;
        }
    }
    
    /// <summary>
    /// Web implementation of the tree view interface. Select is the only member that does anything;
    /// every other member throws NotSupportedException.
    /// </summary>
    public class NavigationView : ITreeView
    {
        private XmlTextWriter writer;

        private HttpContext context;

        private UrlResolver urlResolver;

        public NavigationView(XmlTextWriter a, HttpContext b, UrlResolver c)
        {
            this.urlResolver = c;
            this.context = b;
            this.writer = a;
        }

        public void UpdateToolbar(IList<INode> a)
        {
            throw new NotSupportedException();
        }

        public void ReloadAnimatedItems()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Answers a selection with a redirect rather than by drawing anything. It sets the status
        /// text Fragment31 and the Location to the node's URL, leaves the response open, and
        /// returns the same node.
        /// </summary>
        public INode Select(INode a)
        {
            string b;
            b = this.urlResolver.GetNodeUrl(a);
            this.context.Response.Status = StringTable.Fragment31();
            this.context.Response.RedirectLocation = b;
            return a;
        }
        
        public void SelectResultViewNode(INode a, bool b)
        {
            throw new NotSupportedException();
        }

        public void PutInRenameMode()
        {
            throw new NotSupportedException();
        }

        public void Refresh(INode a)
        {
            throw new NotSupportedException();
        }

        public void Refresh(INode a, RefreshOptions b)
        {
            throw new NotSupportedException();
        }

        public bool IsExpandedOnce(INode a)
        {
            throw new NotSupportedException();
        }

        public void TotalRestart()
        {
            throw new NotSupportedException();
        }

        public bool ShowSelectDatabaseDialog()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Holds static state shared by all requests in the application domain.
    /// </summary>
    public static class CsrfGuard
    {
        /// <summary>
        /// Set after the first bootstrap, so later calls to Initialize skip it.
        /// </summary>
        private static bool initialized;

        /// <summary>
        /// Maps a cookie signature that has already been verified to the password it matched, so
        /// later requests carrying the same cookie skip hashing. Entries are never removed. Because
        /// each renewal changes the expiry and therefore the signature, every renewed cookie adds a
        /// new entry when it is next checked.
        /// </summary>
        private static Dictionary<string, string> signatureCache = new Dictionary<string, string>();

        /// <summary>
        /// Boots the application only on the first call, with a path built from the physical
        /// application folder and Fragment90. The schema singleton, by contrast, is reset on every
        /// call.
        /// </summary>
        public static void Initialize()
        {
            if ((false == initialized))
            {
                AppBootstrap.RunWithMode(true, true, Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, StringTable.Fragment90()));
                initialized = true;
            }
            Singleton<MetadataSchema>.Reset();
        }

        /// <summary>
        /// Returns true to let the request continue. When it returns false, a redirect to the login
        /// page has already been issued. Checks run in order: a password in the query string, then
        /// the cookie.
        /// </summary>
        public static bool ValidateRequest(HttpContext a)
        {
            string b;
            b = a.Request.QueryString.Get(StringTable.Fragment87());
            WebServerSettings c;
            // A query-string password is accepted when it matches the configured one, or when no
            // password is configured at all.
            if ((false == string.IsNullOrEmpty(b)))
            {
                c = ((WebServerSettings)(Singleton<DataStore>.GetInstance().GetSetting(StringTable.Fragment86(), typeof(WebServerSettings))));
                if ((string.IsNullOrEmpty(c.Password) 
                            || (b == c.Password)))
                {
                    return true;
                }
            }
            HttpCookie d;
            string e;
            d = a.Request.Cookies.Get(StringTable.Fragment91());
            e = null;
            // With no cookie, the request passes only when no password is configured; otherwise it
            // is sent to the login page with message Fragment92.
            if ((null == d))
            {
                WebServerSettings f;
                f = ((WebServerSettings)(Singleton<DataStore>.GetInstance().GetSetting(StringTable.Fragment86(), typeof(WebServerSettings))));
                if ((false == string.IsNullOrEmpty(f.Password)))
                {
                    e = AppBootstrap.FormatText(StringTable.Fragment92(), new object[0]);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                string g;
                string i;
                g = d.Values[StringTable.Fragment93()];
                i = null;
                // On a cache miss, the signature is recomputed from the cookie's expiry and the
                // configured password, and cached only if it matches. When no password is
                // configured, any cookie passes.
                if ((false == signatureCache.TryGetValue(g, out i)))
                {
                    WebServerSettings j;
                    j = ((WebServerSettings)(Singleton<DataStore>.GetInstance().GetSetting(StringTable.Fragment86(), typeof(WebServerSettings))));
                    if ((false == string.IsNullOrEmpty(j.Password)))
                    {
                        if ((g == ComputeSignature(d, j.Password)))
                        {
                            signatureCache.Add(g, j.Password);
                            i = j.Password;
                        }
                        else
                        {
                            i = null;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                if ((null != i))
                {
                    System.DateTime k;
                    // A valid cookie whose expiry has passed leads to message Fragment95. An
                    // unexpired one is reissued with a fresh expiry 600 seconds ahead, so each
                    // accepted request extends the session.
                    if (System.DateTime.TryParse(d.Values.Get(StringTable.Fragment94()), out k))
                    {
                        if ((k < System.DateTime.Now))
                        {
                            e = AppBootstrap.FormatText(StringTable.Fragment95(), new object[0]);
                        }
                        else
                        {
                            a.Response.Cookies.Add(CreateCookie(i));
                            e = null;
                        }
                    }
                }
                else
                {
                    // A signature that matches neither the cache nor the current password leads to
                    // message Fragment96.
                    e = AppBootstrap.FormatText(StringTable.Fragment96(), new object[0]);
                }
            }
            if ((e != null))
            {
                string n;
                string l;
                string[] m;
                System.Web.HttpResponse o;
                n = a.Request.ApplicationPath;
                m = new string[2] {
                        StringTable.Fragment97(),
                        StringTable.Fragment98()};
                // Redirects to ApplicationPath/Fragment97/Fragment98. The original raw URL goes
                // under Fragment81 and the message under Fragment82, the keys ProcessPage reads.
                // The one-argument Redirect ends the response.
                l = UrlUtil.AddQueryParameter(UrlUtil.CombineUrl(n, m), StringTable.Fragment81(), a.Request.RawUrl);
                l = UrlUtil.AddQueryParameter(l, StringTable.Fragment82(), e);
                o = a.Response;
                o.Redirect(l);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null unless the given password equals the configured one. Otherwise it returns a
        /// cookie that expires 600 seconds from now: one created at 12:00:00 local time expires at
        /// 12:10:00. The expiry is written in the invariant culture using the Fragment99 format.
        /// </summary>
        public static HttpCookie CreateCookie(string a)
        {
            WebServerSettings b;
            HttpCookie c;
            b = ((WebServerSettings)(Singleton<DataStore>.GetInstance().GetSetting(StringTable.Fragment86(), typeof(WebServerSettings))));
            if ((a != b.Password))
            {
                return null;
            }
            c = new HttpCookie(StringTable.Fragment91());
            c.Values.Add(StringTable.Fragment94(), global::System.DateTime.Now.AddSeconds(600).ToString(StringTable.Fragment99(), CultureInfo.InvariantCulture));
            // The signature must be added after the expiry, because ComputeSignature reads the
            // expiry back from the cookie.
            c.Values.Add(StringTable.Fragment93(), ComputeSignature(c, a));
            return c;
        }

        /// <summary>
        /// Joins the cookie's expiry string, the separator Fragment100 and the password, encodes
        /// the result as UTF-8, hashes it with Sha1.ComputeHash and returns the Base64 text. A
        /// different expiry or password gives a different signature.
        /// </summary>
        public static string ComputeSignature(HttpCookie a, string b)
        {
            string c;
            c = ((string)(a.Values.Get(StringTable.Fragment94())));
            c = (c + (StringTable.Fragment100() + b));
            return global::System.Convert.ToBase64String(Sha1.ComputeHash(global::System.Text.Encoding.UTF8.GetBytes(c)));
        }
    }
}
