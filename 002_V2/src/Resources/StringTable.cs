/*
 * Holds 281 strings packed end to end in one byte array and returns each through its own numbered
 * getter. The UTF-8 text for a string is decoded only on that getter's first call, and the result
 * is cached. The static constructor runs first: it allocates a 281-slot cache and rewrites every
 * byte of the packed array in place with an XOR against its index and 0xAA. After that loop the
 * array holds the UTF-8 bytes the getters slice. Each getter checks its slot and, when it is null,
 * passes its slot number with a fixed offset and byte count to Decode, which converts that slice,
 * stores the string and returns it. The offsets and counts tile bytes 0 to 5316 with no gap or
 * overlap, so changing one entry's length shifts every later offset.
 */
namespace Resources
{
    /// <summary>
    /// Everything here is static: the two fields and Decode are shared by all the getters, and
    /// nothing creates an instance. The layout attribute only governs how instance fields are
    /// arranged and marshalled, and the class declares only static fields, so the getters do not
    /// depend on it.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    internal class StringTable
    {
        /// <summary>
        /// The packed string data. The static constructor fills it and unmasks it once, and from
        /// then on each getter reads a UTF-8 slice from it by a fixed offset and count. The field
        /// is internal and writable, so any code in the assembly that assigns a new array changes
        /// what every getter not yet cached returns, using the same offsets.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// One slot per getter, indexes 0 through 280, where null means "not decoded yet". A
        /// decoded empty string is non-null, so even the zero-length entry is decoded only once.
        /// Clearing a slot to null makes its getter decode again on the next call.
        /// </summary>
        internal static string[] CachedStrings;

        /// <summary>
        /// The slow path shared by every getter. It converts count bytes starting at offset into a
        /// string, stores it in slot index and returns that same instance, so later calls hit the
        /// cache. The count is in bytes, not characters: a slice containing multi-byte UTF-8
        /// sequences yields a shorter string. If offset plus count runs past the end of the array,
        /// GetString throws ArgumentOutOfRangeException before the slot is written, so the slot
        /// stays null.
        /// </summary>
        private static string Decode(int index, int offset, int count)
        {
            // Encoding.UTF8 by default replaces malformed byte sequences with the replacement
            // character instead of throwing. An offset that splits a multi-byte sequence therefore
            // yields altered text with no exception to signal it.
            string text = global::System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, count);
            // The store must happen before the return so that the null check in each getter skips
            // decoding on later calls. If two threads reach this point for the same index at once,
            // each decodes equal text from the same bytes, and whichever write lands last stays in
            // the slot.
            CachedStrings[index] = text;
            return text;
        }

        /// <summary>
        /// All 281 getters follow this pattern: return the cached slot if it is non-null, otherwise
        /// decode a fixed slice. The slot index passed to Decode equals the number in the method
        /// name in every getter. This one reads bytes 0 to 38, 39 bytes in all, and the next getter
        /// begins at 39, which is 0 + 39.
        /// </summary>
        public static string GetText000()
        {
            // The ?? operator evaluates Decode only when the slot is null, so on one thread the
            // conversion and the cache write happen at most once for this slot.
            return CachedStrings[0] ?? Decode(0, 0, 39);
        }

        /// <summary>
        /// Bytes 39 through 66. The offset 39 is where entry 0 ended, and 39 + 28 = 67 is where
        /// entry 2 begins. Each offset equals the previous offset plus the previous count, and that
        /// rule is what keeps the slices from overlapping.
        /// </summary>
        public static string GetText001()
        {
            return CachedStrings[1] ?? Decode(1, 39, 28);
        }

        /// <summary>
        /// A 48-byte slice, 67 through 114. Adding 67 + 48 gives 115, the offset entry 3 uses, so
        /// any change to this count would have to shift every later offset by the same amount.
        /// </summary>
        public static string GetText002()
        {
            return CachedStrings[2] ?? Decode(2, 67, 48);
        }

        public static string GetText003()
        {
            return CachedStrings[3] ?? Decode(3, 115, 20);
        }

        /// <summary>
        /// An 8-byte slice, 135 through 142. Because the cache check comes first, only the first
        /// call pays for the conversion. Every later call returns the same string instance stored
        /// in slot 4.
        /// </summary>
        public static string GetText004()
        {
            return CachedStrings[4] ?? Decode(4, 135, 8);
        }

        public static string GetText005()
        {
            return CachedStrings[5] ?? Decode(5, 143, 15);
        }

        public static string GetText006()
        {
            return CachedStrings[6] ?? Decode(6, 158, 14);
        }

        public static string GetText007()
        {
            return CachedStrings[7] ?? Decode(7, 172, 13);
        }

        /// <summary>
        /// Entries 8 and 9 are both 9 bytes long: 185 + 9 = 194 and 194 + 9 = 203. Equal lengths
        /// share no data; each entry reads its own range and fills its own slot.
        /// </summary>
        public static string GetText008()
        {
            return CachedStrings[8] ?? Decode(8, 185, 9);
        }

        public static string GetText009()
        {
            return CachedStrings[9] ?? Decode(9, 194, 9);
        }

        public static string GetText010()
        {
            return CachedStrings[10] ?? Decode(10, 203, 14);
        }

        public static string GetText011()
        {
            return CachedStrings[11] ?? Decode(11, 217, 8);
        }

        public static string GetText012()
        {
            return CachedStrings[12] ?? Decode(12, 225, 14);
        }

        public static string GetText013()
        {
            return CachedStrings[13] ?? Decode(13, 239, 10);
        }

        public static string GetText014()
        {
            return CachedStrings[14] ?? Decode(14, 249, 13);
        }

        public static string GetText015()
        {
            return CachedStrings[15] ?? Decode(15, 262, 16);
        }

        /// <summary>
        /// 24 bytes from 278 through 301. A 24-byte UTF-8 slice decodes to at most 24 characters,
        /// and to fewer if any character takes more than one byte.
        /// </summary>
        public static string GetText016()
        {
            return CachedStrings[16] ?? Decode(16, 278, 24);
        }

        public static string GetText017()
        {
            return CachedStrings[17] ?? Decode(17, 302, 14);
        }

        public static string GetText018()
        {
            return CachedStrings[18] ?? Decode(18, 316, 17);
        }

        public static string GetText019()
        {
            return CachedStrings[19] ?? Decode(19, 333, 9);
        }

        public static string GetText020()
        {
            return CachedStrings[20] ?? Decode(20, 342, 25);
        }

        public static string GetText021()
        {
            return CachedStrings[21] ?? Decode(21, 367, 16);
        }

        /// <summary>
        /// With a count of 0, GetString returns an empty string without reading any byte. The
        /// offset 383 is the same as the next entry's, which is harmless because this slice covers
        /// nothing. The empty result is non-null, so later calls return it from the cache.
        /// </summary>
        public static string GetText022()
        {
            return CachedStrings[22] ?? Decode(22, 383, 0);
        }

        /// <summary>
        /// Starts at offset 383, the same as entry 22, because that entry is zero-length. The two
        /// ranges still do not overlap: these 19 bytes end at 401, and entry 24 starts at 402.
        /// </summary>
        public static string GetText023()
        {
            return CachedStrings[23] ?? Decode(23, 383, 19);
        }

        /// <summary>
        /// A 3-byte slice, 402 through 404. Three bytes can hold three ASCII characters, or a
        /// single character whose UTF-8 form is three bytes long.
        /// </summary>
        public static string GetText024()
        {
            return CachedStrings[24] ?? Decode(24, 402, 3);
        }

        public static string GetText025()
        {
            return CachedStrings[25] ?? Decode(25, 405, 7);
        }

        public static string GetText026()
        {
            return CachedStrings[26] ?? Decode(26, 412, 27);
        }

        /// <summary>
        /// 31 bytes from 439 through 469. Adding 439 + 31 gives 470, the offset entry 28 uses.
        /// </summary>
        public static string GetText027()
        {
            return CachedStrings[27] ?? Decode(27, 439, 31);
        }

        public static string GetText028()
        {
            return CachedStrings[28] ?? Decode(28, 470, 33);
        }

        public static string GetText029()
        {
            return CachedStrings[29] ?? Decode(29, 503, 21);
        }

        public static string GetText030()
        {
            return CachedStrings[30] ?? Decode(30, 524, 21);
        }

        public static string GetText031()
        {
            return CachedStrings[31] ?? Decode(31, 545, 10);
        }

        public static string GetText032()
        {
            return CachedStrings[32] ?? Decode(32, 555, 12);
        }

        /// <summary>
        /// 35 bytes, 567 through 601. This is one of the longer slices in the first hundred
        /// entries, and it still decodes in one GetString call.
        /// </summary>
        public static string GetText033()
        {
            return CachedStrings[33] ?? Decode(33, 567, 35);
        }

        public static string GetText034()
        {
            return CachedStrings[34] ?? Decode(34, 602, 10);
        }

        public static string GetText035()
        {
            return CachedStrings[35] ?? Decode(35, 612, 28);
        }

        public static string GetText036()
        {
            return CachedStrings[36] ?? Decode(36, 640, 21);
        }

        public static string GetText037()
        {
            return CachedStrings[37] ?? Decode(37, 661, 32);
        }

        public static string GetText038()
        {
            return CachedStrings[38] ?? Decode(38, 693, 17);
        }

        public static string GetText039()
        {
            return CachedStrings[39] ?? Decode(39, 710, 19);
        }

        public static string GetText040()
        {
            return CachedStrings[40] ?? Decode(40, 729, 14);
        }

        public static string GetText041()
        {
            return CachedStrings[41] ?? Decode(41, 743, 15);
        }

        /// <summary>
        /// 34 bytes from 758 through 791. Entry 43 starts at 792, which is 758 + 34.
        /// </summary>
        public static string GetText042()
        {
            return CachedStrings[42] ?? Decode(42, 758, 34);
        }

        public static string GetText043()
        {
            return CachedStrings[43] ?? Decode(43, 792, 11);
        }

        public static string GetText044()
        {
            return CachedStrings[44] ?? Decode(44, 803, 10);
        }

        /// <summary>
        /// 4 bytes, 813 through 816. Short slices like this follow the same rule as long ones: the
        /// count is in bytes, not characters.
        /// </summary>
        public static string GetText045()
        {
            return CachedStrings[45] ?? Decode(45, 813, 4);
        }

        public static string GetText046()
        {
            return CachedStrings[46] ?? Decode(46, 817, 7);
        }

        public static string GetText047()
        {
            return CachedStrings[47] ?? Decode(47, 824, 11);
        }

        public static string GetText048()
        {
            return CachedStrings[48] ?? Decode(48, 835, 5);
        }

        public static string GetText049()
        {
            return CachedStrings[49] ?? Decode(49, 840, 6);
        }

        public static string GetText050()
        {
            return CachedStrings[50] ?? Decode(50, 846, 23);
        }

        public static string GetText051()
        {
            return CachedStrings[51] ?? Decode(51, 869, 16);
        }

        public static string GetText052()
        {
            return CachedStrings[52] ?? Decode(52, 885, 16);
        }

        /// <summary>
        /// A 40-byte slice starting at 901. Adding 901 + 40 gives 941, where entry 54 starts.
        /// </summary>
        public static string GetText053()
        {
            return CachedStrings[53] ?? Decode(53, 901, 40);
        }

        public static string GetText054()
        {
            return CachedStrings[54] ?? Decode(54, 941, 17);
        }

        public static string GetText055()
        {
            return CachedStrings[55] ?? Decode(55, 958, 32);
        }

        public static string GetText056()
        {
            return CachedStrings[56] ?? Decode(56, 990, 5);
        }

        /// <summary>
        /// 29 bytes from 995 end at 1023, so the next entry starts exactly at 1024.
        /// </summary>
        public static string GetText057()
        {
            return CachedStrings[57] ?? Decode(57, 995, 29);
        }

        /// <summary>
        /// Offset 1024 has a low byte of 0, so in the static constructor's loop its key byte is
        /// 0xAA alone, the same as at index 0. This entry covers 2 bytes, 1024 and 1025.
        /// </summary>
        public static string GetText058()
        {
            return CachedStrings[58] ?? Decode(58, 1024, 2);
        }

        public static string GetText059()
        {
            return CachedStrings[59] ?? Decode(59, 1026, 25);
        }

        /// <summary>
        /// Another 2-byte slice, 1051 and 1052. Two bytes decode to two characters if both are
        /// below 0x80, or to one character if they form a single two-byte UTF-8 sequence.
        /// </summary>
        public static string GetText060()
        {
            return CachedStrings[60] ?? Decode(60, 1051, 2);
        }

        public static string GetText061()
        {
            return CachedStrings[61] ?? Decode(61, 1053, 5);
        }

        public static string GetText062()
        {
            return CachedStrings[62] ?? Decode(62, 1058, 13);
        }

        public static string GetText063()
        {
            return CachedStrings[63] ?? Decode(63, 1071, 5);
        }

        public static string GetText064()
        {
            return CachedStrings[64] ?? Decode(64, 1076, 7);
        }

        public static string GetText065()
        {
            return CachedStrings[65] ?? Decode(65, 1083, 7);
        }

        public static string GetText066()
        {
            return CachedStrings[66] ?? Decode(66, 1090, 18);
        }

        public static string GetText067()
        {
            return CachedStrings[67] ?? Decode(67, 1108, 4);
        }

        public static string GetText068()
        {
            return CachedStrings[68] ?? Decode(68, 1112, 5);
        }

        public static string GetText069()
        {
            return CachedStrings[69] ?? Decode(69, 1117, 4);
        }

        /// <summary>
        /// A single byte at offset 1121. One byte decodes to one character only when its value is
        /// below 0x80. A lone lead or continuation byte comes out as the replacement character
        /// instead.
        /// </summary>
        public static string GetText070()
        {
            return CachedStrings[70] ?? Decode(70, 1121, 1);
        }

        public static string GetText071()
        {
            return CachedStrings[71] ?? Decode(71, 1122, 6);
        }

        public static string GetText072()
        {
            return CachedStrings[72] ?? Decode(72, 1128, 23);
        }

        public static string GetText073()
        {
            return CachedStrings[73] ?? Decode(73, 1151, 6);
        }

        public static string GetText074()
        {
            return CachedStrings[74] ?? Decode(74, 1157, 9);
        }

        public static string GetText075()
        {
            return CachedStrings[75] ?? Decode(75, 1166, 17);
        }

        public static string GetText076()
        {
            return CachedStrings[76] ?? Decode(76, 1183, 21);
        }

        public static string GetText077()
        {
            return CachedStrings[77] ?? Decode(77, 1204, 9);
        }

        public static string GetText078()
        {
            return CachedStrings[78] ?? Decode(78, 1213, 3);
        }

        public static string GetText079()
        {
            return CachedStrings[79] ?? Decode(79, 1216, 5);
        }

        public static string GetText080()
        {
            return CachedStrings[80] ?? Decode(80, 1221, 20);
        }

        public static string GetText081()
        {
            return CachedStrings[81] ?? Decode(81, 1241, 7);
        }

        public static string GetText082()
        {
            return CachedStrings[82] ?? Decode(82, 1248, 4);
        }

        public static string GetText083()
        {
            return CachedStrings[83] ?? Decode(83, 1252, 24);
        }

        /// <summary>
        /// 43 bytes from 1276 through 1318. The next two entries then take one byte each, at 1319
        /// and 1320.
        /// </summary>
        public static string GetText084()
        {
            return CachedStrings[84] ?? Decode(84, 1276, 43);
        }

        /// <summary>
        /// One byte at 1319, directly after entry 84's 43 bytes.
        /// </summary>
        public static string GetText085()
        {
            return CachedStrings[85] ?? Decode(85, 1319, 1);
        }

        /// <summary>
        /// One byte at 1320, and entry 87 continues at 1321.
        /// </summary>
        public static string GetText086()
        {
            return CachedStrings[86] ?? Decode(86, 1320, 1);
        }

        public static string GetText087()
        {
            return CachedStrings[87] ?? Decode(87, 1321, 4);
        }

        public static string GetText088()
        {
            return CachedStrings[88] ?? Decode(88, 1325, 12);
        }

        public static string GetText089()
        {
            return CachedStrings[89] ?? Decode(89, 1337, 9);
        }

        public static string GetText090()
        {
            return CachedStrings[90] ?? Decode(90, 1346, 11);
        }

        public static string GetText091()
        {
            return CachedStrings[91] ?? Decode(91, 1357, 17);
        }

        public static string GetText092()
        {
            return CachedStrings[92] ?? Decode(92, 1374, 21);
        }

        public static string GetText093()
        {
            return CachedStrings[93] ?? Decode(93, 1395, 10);
        }

        public static string GetText094()
        {
            return CachedStrings[94] ?? Decode(94, 1405, 16);
        }

        public static string GetText095()
        {
            return CachedStrings[95] ?? Decode(95, 1421, 10);
        }

        public static string GetText096()
        {
            return CachedStrings[96] ?? Decode(96, 1431, 9);
        }

        public static string GetText097()
        {
            return CachedStrings[97] ?? Decode(97, 1440, 17);
        }

        public static string GetText098()
        {
            return CachedStrings[98] ?? Decode(98, 1457, 40);
        }

        /// <summary>
        /// 42 bytes from 1497 through 1538. The length is fixed here, so a longer string would
        /// overrun into entry 100's bytes unless every later offset moved.
        /// </summary>
        public static string GetText099()
        {
            return CachedStrings[99] ?? Decode(99, 1497, 42);
        }

        public static string GetText100()
        {
            return CachedStrings[100] ?? Decode(100, 1539, 11);
        }

        /// <summary>
        /// 62 bytes starting at 1550. Adding 1550 + 62 gives 1612, the offset entry 102 begins at.
        /// </summary>
        public static string GetText101()
        {
            return CachedStrings[101] ?? Decode(101, 1550, 62);
        }

        /// <summary>
        /// 69 bytes from 1612 through 1680, with entry 103 starting at 1681.
        /// </summary>
        public static string GetText102()
        {
            return CachedStrings[102] ?? Decode(102, 1612, 69);
        }

        public static string GetText103()
        {
            return CachedStrings[103] ?? Decode(103, 1681, 13);
        }

        public static string GetText104()
        {
            return CachedStrings[104] ?? Decode(104, 1694, 52);
        }

        /// <summary>
        /// 64 bytes, 1746 through 1809. Decoding happens once and the result stays in slot 105.
        /// </summary>
        public static string GetText105()
        {
            return CachedStrings[105] ?? Decode(105, 1746, 64);
        }

        public static string GetText106()
        {
            return CachedStrings[106] ?? Decode(106, 1810, 15);
        }

        /// <summary>
        /// 57 bytes, 1825 through 1881, so entry 108 starts at 1882.
        /// </summary>
        public static string GetText107()
        {
            return CachedStrings[107] ?? Decode(107, 1825, 57);
        }

        public static string GetText108()
        {
            return CachedStrings[108] ?? Decode(108, 1882, 6);
        }

        public static string GetText109()
        {
            return CachedStrings[109] ?? Decode(109, 1888, 17);
        }

        public static string GetText110()
        {
            return CachedStrings[110] ?? Decode(110, 1905, 9);
        }

        public static string GetText111()
        {
            return CachedStrings[111] ?? Decode(111, 1914, 15);
        }

        public static string GetText112()
        {
            return CachedStrings[112] ?? Decode(112, 1929, 4);
        }

        public static string GetText113()
        {
            return CachedStrings[113] ?? Decode(113, 1933, 32);
        }

        public static string GetText114()
        {
            return CachedStrings[114] ?? Decode(114, 1965, 21);
        }

        public static string GetText115()
        {
            return CachedStrings[115] ?? Decode(115, 1986, 3);
        }

        public static string GetText116()
        {
            return CachedStrings[116] ?? Decode(116, 1989, 4);
        }

        public static string GetText117()
        {
            return CachedStrings[117] ?? Decode(117, 1993, 9);
        }

        public static string GetText118()
        {
            return CachedStrings[118] ?? Decode(118, 2002, 7);
        }

        public static string GetText119()
        {
            return CachedStrings[119] ?? Decode(119, 2009, 8);
        }

        public static string GetText120()
        {
            return CachedStrings[120] ?? Decode(120, 2017, 23);
        }

        /// <summary>
        /// One byte at 2040, between entry 120, which ends at 2039, and entry 122, which starts at
        /// 2041.
        /// </summary>
        public static string GetText121()
        {
            return CachedStrings[121] ?? Decode(121, 2040, 1);
        }

        public static string GetText122()
        {
            return CachedStrings[122] ?? Decode(122, 2041, 25);
        }

        /// <summary>
        /// One byte at 2066, right after entry 122's 25 bytes (2041 + 25 = 2066).
        /// </summary>
        public static string GetText123()
        {
            return CachedStrings[123] ?? Decode(123, 2066, 1);
        }

        public static string GetText124()
        {
            return CachedStrings[124] ?? Decode(124, 2067, 6);
        }

        public static string GetText125()
        {
            return CachedStrings[125] ?? Decode(125, 2073, 12);
        }

        public static string GetText126()
        {
            return CachedStrings[126] ?? Decode(126, 2085, 12);
        }

        public static string GetText127()
        {
            return CachedStrings[127] ?? Decode(127, 2097, 10);
        }

        public static string GetText128()
        {
            return CachedStrings[128] ?? Decode(128, 2107, 10);
        }

        public static string GetText129()
        {
            return CachedStrings[129] ?? Decode(129, 2117, 3);
        }

        public static string GetText130()
        {
            return CachedStrings[130] ?? Decode(130, 2120, 11);
        }

        public static string GetText131()
        {
            return CachedStrings[131] ?? Decode(131, 2131, 18);
        }

        public static string GetText132()
        {
            return CachedStrings[132] ?? Decode(132, 2149, 25);
        }

        public static string GetText133()
        {
            return CachedStrings[133] ?? Decode(133, 2174, 24);
        }

        public static string GetText134()
        {
            return CachedStrings[134] ?? Decode(134, 2198, 26);
        }

        public static string GetText135()
        {
            return CachedStrings[135] ?? Decode(135, 2224, 29);
        }

        public static string GetText136()
        {
            return CachedStrings[136] ?? Decode(136, 2253, 36);
        }

        public static string GetText137()
        {
            return CachedStrings[137] ?? Decode(137, 2289, 24);
        }

        public static string GetText138()
        {
            return CachedStrings[138] ?? Decode(138, 2313, 49);
        }

        /// <summary>
        /// 59 bytes from 2362 through 2420. It is followed by three of the longest slices before
        /// the final stretch.
        /// </summary>
        public static string GetText139()
        {
            return CachedStrings[139] ?? Decode(139, 2362, 59);
        }

        /// <summary>
        /// 85 bytes from 2421 through 2505. Adding 2421 + 85 gives 2506, entry 141's offset.
        /// </summary>
        public static string GetText140()
        {
            return CachedStrings[140] ?? Decode(140, 2421, 85);
        }

        /// <summary>
        /// At 101 bytes, this is the longest slice apart from entry 279. Adding 2506 + 101 gives
        /// 2607, where entry 142 starts.
        /// </summary>
        public static string GetText141()
        {
            return CachedStrings[141] ?? Decode(141, 2506, 101);
        }

        public static string GetText142()
        {
            return CachedStrings[142] ?? Decode(142, 2607, 28);
        }

        public static string GetText143()
        {
            return CachedStrings[143] ?? Decode(143, 2635, 25);
        }

        public static string GetText144()
        {
            return CachedStrings[144] ?? Decode(144, 2660, 16);
        }

        public static string GetText145()
        {
            return CachedStrings[145] ?? Decode(145, 2676, 11);
        }

        public static string GetText146()
        {
            return CachedStrings[146] ?? Decode(146, 2687, 24);
        }

        public static string GetText147()
        {
            return CachedStrings[147] ?? Decode(147, 2711, 14);
        }

        public static string GetText148()
        {
            return CachedStrings[148] ?? Decode(148, 2725, 7);
        }

        public static string GetText149()
        {
            return CachedStrings[149] ?? Decode(149, 2732, 17);
        }

        public static string GetText150()
        {
            return CachedStrings[150] ?? Decode(150, 2749, 15);
        }

        public static string GetText151()
        {
            return CachedStrings[151] ?? Decode(151, 2764, 8);
        }

        public static string GetText152()
        {
            return CachedStrings[152] ?? Decode(152, 2772, 6);
        }

        public static string GetText153()
        {
            return CachedStrings[153] ?? Decode(153, 2778, 14);
        }

        public static string GetText154()
        {
            return CachedStrings[154] ?? Decode(154, 2792, 8);
        }

        public static string GetText155()
        {
            return CachedStrings[155] ?? Decode(155, 2800, 14);
        }

        public static string GetText156()
        {
            return CachedStrings[156] ?? Decode(156, 2814, 23);
        }

        public static string GetText157()
        {
            return CachedStrings[157] ?? Decode(157, 2837, 7);
        }

        public static string GetText158()
        {
            return CachedStrings[158] ?? Decode(158, 2844, 3);
        }

        public static string GetText159()
        {
            return CachedStrings[159] ?? Decode(159, 2847, 5);
        }

        public static string GetText160()
        {
            return CachedStrings[160] ?? Decode(160, 2852, 9);
        }

        /// <summary>
        /// 75 bytes, 2861 through 2935. Entry 162 picks up at 2936.
        /// </summary>
        public static string GetText161()
        {
            return CachedStrings[161] ?? Decode(161, 2861, 75);
        }

        public static string GetText162()
        {
            return CachedStrings[162] ?? Decode(162, 2936, 13);
        }

        public static string GetText163()
        {
            return CachedStrings[163] ?? Decode(163, 2949, 6);
        }

        public static string GetText164()
        {
            return CachedStrings[164] ?? Decode(164, 2955, 5);
        }

        public static string GetText165()
        {
            return CachedStrings[165] ?? Decode(165, 2960, 9);
        }

        public static string GetText166()
        {
            return CachedStrings[166] ?? Decode(166, 2969, 16);
        }

        public static string GetText167()
        {
            return CachedStrings[167] ?? Decode(167, 2985, 4);
        }

        public static string GetText168()
        {
            return CachedStrings[168] ?? Decode(168, 2989, 7);
        }

        public static string GetText169()
        {
            return CachedStrings[169] ?? Decode(169, 2996, 19);
        }

        /// <summary>
        /// Entries 170, 171 and 172 take 12 bytes each. Their offsets, 3015, 3027 and 3039, are 12
        /// apart, and entry 173 starts at 3051.
        /// </summary>
        public static string GetText170()
        {
            return CachedStrings[170] ?? Decode(170, 3015, 12);
        }

        public static string GetText171()
        {
            return CachedStrings[171] ?? Decode(171, 3027, 12);
        }

        public static string GetText172()
        {
            return CachedStrings[172] ?? Decode(172, 3039, 12);
        }

        public static string GetText173()
        {
            return CachedStrings[173] ?? Decode(173, 3051, 18);
        }

        public static string GetText174()
        {
            return CachedStrings[174] ?? Decode(174, 3069, 22);
        }

        /// <summary>
        /// One byte at 3091, followed by the 34-byte entry 176 from 3092 through 3125.
        /// </summary>
        public static string GetText175()
        {
            return CachedStrings[175] ?? Decode(175, 3091, 1);
        }

        public static string GetText176()
        {
            return CachedStrings[176] ?? Decode(176, 3092, 34);
        }

        /// <summary>
        /// One byte at 3126. Entry 178 continues at 3127 with 3 bytes.
        /// </summary>
        public static string GetText177()
        {
            return CachedStrings[177] ?? Decode(177, 3126, 1);
        }

        public static string GetText178()
        {
            return CachedStrings[178] ?? Decode(178, 3127, 3);
        }

        public static string GetText179()
        {
            return CachedStrings[179] ?? Decode(179, 3130, 15);
        }

        public static string GetText180()
        {
            return CachedStrings[180] ?? Decode(180, 3145, 17);
        }

        public static string GetText181()
        {
            return CachedStrings[181] ?? Decode(181, 3162, 15);
        }

        public static string GetText182()
        {
            return CachedStrings[182] ?? Decode(182, 3177, 30);
        }

        public static string GetText183()
        {
            return CachedStrings[183] ?? Decode(183, 3207, 20);
        }

        public static string GetText184()
        {
            return CachedStrings[184] ?? Decode(184, 3227, 31);
        }

        public static string GetText185()
        {
            return CachedStrings[185] ?? Decode(185, 3258, 11);
        }

        public static string GetText186()
        {
            return CachedStrings[186] ?? Decode(186, 3269, 17);
        }

        public static string GetText187()
        {
            return CachedStrings[187] ?? Decode(187, 3286, 7);
        }

        public static string GetText188()
        {
            return CachedStrings[188] ?? Decode(188, 3293, 10);
        }

        public static string GetText189()
        {
            return CachedStrings[189] ?? Decode(189, 3303, 3);
        }

        public static string GetText190()
        {
            return CachedStrings[190] ?? Decode(190, 3306, 8);
        }

        public static string GetText191()
        {
            return CachedStrings[191] ?? Decode(191, 3314, 7);
        }

        public static string GetText192()
        {
            return CachedStrings[192] ?? Decode(192, 3321, 8);
        }

        public static string GetText193()
        {
            return CachedStrings[193] ?? Decode(193, 3329, 4);
        }

        public static string GetText194()
        {
            return CachedStrings[194] ?? Decode(194, 3333, 4);
        }

        public static string GetText195()
        {
            return CachedStrings[195] ?? Decode(195, 3337, 8);
        }

        public static string GetText196()
        {
            return CachedStrings[196] ?? Decode(196, 3345, 6);
        }

        public static string GetText197()
        {
            return CachedStrings[197] ?? Decode(197, 3351, 6);
        }

        public static string GetText198()
        {
            return CachedStrings[198] ?? Decode(198, 3357, 7);
        }

        public static string GetText199()
        {
            return CachedStrings[199] ?? Decode(199, 3364, 16);
        }

        public static string GetText200()
        {
            return CachedStrings[200] ?? Decode(200, 3380, 17);
        }

        public static string GetText201()
        {
            return CachedStrings[201] ?? Decode(201, 3397, 10);
        }

        public static string GetText202()
        {
            return CachedStrings[202] ?? Decode(202, 3407, 21);
        }

        public static string GetText203()
        {
            return CachedStrings[203] ?? Decode(203, 3428, 7);
        }

        public static string GetText204()
        {
            return CachedStrings[204] ?? Decode(204, 3435, 21);
        }

        public static string GetText205()
        {
            return CachedStrings[205] ?? Decode(205, 3456, 3);
        }

        public static string GetText206()
        {
            return CachedStrings[206] ?? Decode(206, 3459, 16);
        }

        /// <summary>
        /// One byte at 3475, between entry 206, which ends at 3474, and entry 208's 36 bytes from
        /// 3476.
        /// </summary>
        public static string GetText207()
        {
            return CachedStrings[207] ?? Decode(207, 3475, 1);
        }

        public static string GetText208()
        {
            return CachedStrings[208] ?? Decode(208, 3476, 36);
        }

        public static string GetText209()
        {
            return CachedStrings[209] ?? Decode(209, 3512, 27);
        }

        public static string GetText210()
        {
            return CachedStrings[210] ?? Decode(210, 3539, 7);
        }

        public static string GetText211()
        {
            return CachedStrings[211] ?? Decode(211, 3546, 25);
        }

        /// <summary>
        /// 2 bytes, 3571 and 3572. Entry 213 then starts at 3573.
        /// </summary>
        public static string GetText212()
        {
            return CachedStrings[212] ?? Decode(212, 3571, 2);
        }

        public static string GetText213()
        {
            return CachedStrings[213] ?? Decode(213, 3573, 27);
        }

        public static string GetText214()
        {
            return CachedStrings[214] ?? Decode(214, 3600, 29);
        }

        public static string GetText215()
        {
            return CachedStrings[215] ?? Decode(215, 3629, 27);
        }

        public static string GetText216()
        {
            return CachedStrings[216] ?? Decode(216, 3656, 28);
        }

        public static string GetText217()
        {
            return CachedStrings[217] ?? Decode(217, 3684, 32);
        }

        public static string GetText218()
        {
            return CachedStrings[218] ?? Decode(218, 3716, 26);
        }

        /// <summary>
        /// 44 bytes from 3742 through 3785. Adding 3742 + 44 gives 3786, entry 220's offset.
        /// </summary>
        public static string GetText219()
        {
            return CachedStrings[219] ?? Decode(219, 3742, 44);
        }

        public static string GetText220()
        {
            return CachedStrings[220] ?? Decode(220, 3786, 27);
        }

        public static string GetText221()
        {
            return CachedStrings[221] ?? Decode(221, 3813, 10);
        }

        public static string GetText222()
        {
            return CachedStrings[222] ?? Decode(222, 3823, 25);
        }

        public static string GetText223()
        {
            return CachedStrings[223] ?? Decode(223, 3848, 17);
        }

        public static string GetText224()
        {
            return CachedStrings[224] ?? Decode(224, 3865, 23);
        }

        public static string GetText225()
        {
            return CachedStrings[225] ?? Decode(225, 3888, 21);
        }

        public static string GetText226()
        {
            return CachedStrings[226] ?? Decode(226, 3909, 22);
        }

        public static string GetText227()
        {
            return CachedStrings[227] ?? Decode(227, 3931, 15);
        }

        /// <summary>
        /// 46 bytes, 3946 through 3991, the longest slice between entries 142 and 254.
        /// </summary>
        public static string GetText228()
        {
            return CachedStrings[228] ?? Decode(228, 3946, 46);
        }

        public static string GetText229()
        {
            return CachedStrings[229] ?? Decode(229, 3992, 10);
        }

        public static string GetText230()
        {
            return CachedStrings[230] ?? Decode(230, 4002, 9);
        }

        public static string GetText231()
        {
            return CachedStrings[231] ?? Decode(231, 4011, 5);
        }

        public static string GetText232()
        {
            return CachedStrings[232] ?? Decode(232, 4016, 20);
        }

        public static string GetText233()
        {
            return CachedStrings[233] ?? Decode(233, 4036, 9);
        }

        public static string GetText234()
        {
            return CachedStrings[234] ?? Decode(234, 4045, 23);
        }

        public static string GetText235()
        {
            return CachedStrings[235] ?? Decode(235, 4068, 4);
        }

        public static string GetText236()
        {
            return CachedStrings[236] ?? Decode(236, 4072, 8);
        }

        public static string GetText237()
        {
            return CachedStrings[237] ?? Decode(237, 4080, 7);
        }

        public static string GetText238()
        {
            return CachedStrings[238] ?? Decode(238, 4087, 9);
        }

        /// <summary>
        /// Offset 4096 is a multiple of 256, so the XOR key at its first byte is 0xAA, as at
        /// offsets 0 and 1024. The slice is 16 bytes, ending at 4111.
        /// </summary>
        public static string GetText239()
        {
            return CachedStrings[239] ?? Decode(239, 4096, 16);
        }

        public static string GetText240()
        {
            return CachedStrings[240] ?? Decode(240, 4112, 6);
        }

        public static string GetText241()
        {
            return CachedStrings[241] ?? Decode(241, 4118, 6);
        }

        public static string GetText242()
        {
            return CachedStrings[242] ?? Decode(242, 4124, 7);
        }

        public static string GetText243()
        {
            return CachedStrings[243] ?? Decode(243, 4131, 12);
        }

        public static string GetText244()
        {
            return CachedStrings[244] ?? Decode(244, 4143, 6);
        }

        public static string GetText245()
        {
            return CachedStrings[245] ?? Decode(245, 4149, 15);
        }

        public static string GetText246()
        {
            return CachedStrings[246] ?? Decode(246, 4164, 14);
        }

        public static string GetText247()
        {
            return CachedStrings[247] ?? Decode(247, 4178, 8);
        }

        public static string GetText248()
        {
            return CachedStrings[248] ?? Decode(248, 4186, 4);
        }

        public static string GetText249()
        {
            return CachedStrings[249] ?? Decode(249, 4190, 5);
        }

        public static string GetText250()
        {
            return CachedStrings[250] ?? Decode(250, 4195, 4);
        }

        public static string GetText251()
        {
            return CachedStrings[251] ?? Decode(251, 4199, 9);
        }

        public static string GetText252()
        {
            return CachedStrings[252] ?? Decode(252, 4208, 3);
        }

        public static string GetText253()
        {
            return CachedStrings[253] ?? Decode(253, 4211, 9);
        }

        public static string GetText254()
        {
            return CachedStrings[254] ?? Decode(254, 4220, 8);
        }

        /// <summary>
        /// 34 bytes from 4228 through 4261. Entries 255 to 259 are a run of long slices, each
        /// between 31 and 42 bytes.
        /// </summary>
        public static string GetText255()
        {
            return CachedStrings[255] ?? Decode(255, 4228, 34);
        }

        /// <summary>
        /// 42 bytes from 4262; 4262 + 42 = 4304.
        /// </summary>
        public static string GetText256()
        {
            return CachedStrings[256] ?? Decode(256, 4262, 42);
        }

        /// <summary>
        /// 40 bytes, 4304 through 4343.
        /// </summary>
        public static string GetText257()
        {
            return CachedStrings[257] ?? Decode(257, 4304, 40);
        }

        public static string GetText258()
        {
            return CachedStrings[258] ?? Decode(258, 4344, 31);
        }

        public static string GetText259()
        {
            return CachedStrings[259] ?? Decode(259, 4375, 34);
        }

        /// <summary>
        /// One byte at 4409. Entry 261 takes the next single byte at 4410.
        /// </summary>
        public static string GetText260()
        {
            return CachedStrings[260] ?? Decode(260, 4409, 1);
        }

        /// <summary>
        /// One byte at 4410, so entry 262 starts at 4411.
        /// </summary>
        public static string GetText261()
        {
            return CachedStrings[261] ?? Decode(261, 4410, 1);
        }

        public static string GetText262()
        {
            return CachedStrings[262] ?? Decode(262, 4411, 33);
        }

        public static string GetText263()
        {
            return CachedStrings[263] ?? Decode(263, 4444, 35);
        }

        /// <summary>
        /// 2 bytes, 4479 and 4480. Entry 265 is then a single byte at 4481.
        /// </summary>
        public static string GetText264()
        {
            return CachedStrings[264] ?? Decode(264, 4479, 2);
        }

        public static string GetText265()
        {
            return CachedStrings[265] ?? Decode(265, 4481, 1);
        }

        public static string GetText266()
        {
            return CachedStrings[266] ?? Decode(266, 4482, 25);
        }

        public static string GetText267()
        {
            return CachedStrings[267] ?? Decode(267, 4507, 14);
        }

        public static string GetText268()
        {
            return CachedStrings[268] ?? Decode(268, 4521, 10);
        }

        public static string GetText269()
        {
            return CachedStrings[269] ?? Decode(269, 4531, 21);
        }

        public static string GetText270()
        {
            return CachedStrings[270] ?? Decode(270, 4552, 15);
        }

        public static string GetText271()
        {
            return CachedStrings[271] ?? Decode(271, 4567, 17);
        }

        public static string GetText272()
        {
            return CachedStrings[272] ?? Decode(272, 4584, 11);
        }

        public static string GetText273()
        {
            return CachedStrings[273] ?? Decode(273, 4595, 35);
        }

        public static string GetText274()
        {
            return CachedStrings[274] ?? Decode(274, 4630, 13);
        }

        public static string GetText275()
        {
            return CachedStrings[275] ?? Decode(275, 4643, 11);
        }

        public static string GetText276()
        {
            return CachedStrings[276] ?? Decode(276, 4654, 5);
        }

        public static string GetText277()
        {
            return CachedStrings[277] ?? Decode(277, 4659, 9);
        }

        public static string GetText278()
        {
            return CachedStrings[278] ?? Decode(278, 4668, 21);
        }

        /// <summary>
        /// 624 bytes from 4689 through 5312, by far the longest slice. Its whole string is built in
        /// one GetString call on first use and then stays referenced by slot 279 as long as the
        /// cache array holds it.
        /// </summary>
        public static string GetText279()
        {
            return CachedStrings[279] ?? Decode(279, 4689, 624);
        }

        /// <summary>
        /// The last entry: 4 bytes at 5313, ending the tiling at 5317. An extra entry would need
        /// the cache size in the static constructor raised to 282 and its masked bytes appended
        /// after byte 5316, so that no earlier offset moves.
        /// </summary>
        public static string GetText280()
        {
            return CachedStrings[280] ?? Decode(280, 5313, 4);
        }

        /// <summary>
        /// Runs once, before the first access to any static member of this class. The runtime holds
        /// a lock while a type initializer runs, so a getter called on another thread waits until
        /// the XOR loop below has finished and never sees masked bytes.
        /// </summary>
        static StringTable()
        {
            // 281 slots, one for each getter from GetText000 to GetText280. A slot index past 280
            // would throw IndexOutOfRangeException. All slots start out null, so the first call to
            // each getter decodes.
            CachedStrings = new string[281];
            // Every byte in this literal is stored masked, so the loop after it must finish before
            // Decode reads anything. The last getter reads 4 bytes at offset 5313, so the slices
            // need the array to hold at least 5317 bytes.
            EncodedBytes = new byte[]{
            209,208,136,202,193,203,201,141,159,131,219,145,219,139,132,193,219,207,221,153,131,159,199,140,207,159,144,
            218,211,206,148,136,170,240,186,244,174,242,241,246,249,163,227,238,226,226,164,184,186,224,168,228,178,191,
            248,252,230,246,176,172,182,236,165,232,202,150,149,146,149,207,131,134,194,222,192,154,214,154,200,197,146,
            146,139,141,145,141,133,221,207,211,139,192,139,219,212,128,164,170,190,168,167,163,173,175,174,166,224,252,
            230,188,246,184,250,166,165,244,243,190,191,169,187,165,177,165,191,184,186,248,66,66,91,93,65,93,85,0,15,80,
            84,64,82,82,87,8,23,88,89,90,86,90,88,16,65,71,81,69,67,68,25,24,121,110,124,124,126,34,127,121,99,119,117,114,
            43,42,119,113,123,105,108,52,106,109,117,124,126,62,61,99,115,113,102,112,25,3,69,68,3,14,15,5,11,13,5,76,75,
            21,1,20,15,30,11,13,83,28,19,25,23,94,93,3,19,26,27,3,47,102,101,40,45,59,37,59,35,55,37,108,45,34,61,104,119,
            58,59,45,55,41,61,41,55,126,125,56,56,36,32,52,198,199,133,194,203,214,129,128,195,192,212,200,208,198,208,
            192,151,200,204,221,215,209,240,212,209,214,222,194,211,151,223,208,243,171,225,250,174,253,233,252,247,234,
            242,228,226,169,169,168,236,250,244,240,250,254,232,248,191,248,245,232,187,186,226,244,134,130,140,136,154,
            138,193,130,140,143,137,143,131,202,201,140,148,136,140,152,146,147,176,148,145,150,158,130,147,215,132,148,
            190,163,232,160,189,239,190,168,179,182,169,179,163,163,234,144,180,176,182,182,169,177,252,190,189,190,189,
            176,184,179,250,185,75,88,92,118,88,78,64,68,70,66,84,68,66,120,81,75,83,67,83,92,71,90,68,77,91,65,85,85,122,
            94,87,80,100,120,109,41,104,102,96,104,34,116,97,114,38,105,107,113,58,125,119,108,112,123,50,81,123,112,
            117,127,101,114,52,102,15,25,30,12,28,79,57,63,46,67,9,18,70,21,1,20,15,18,10,28,26,81,48,20,17,22,30,2,19,87,
            23,29,47,40,35,105,39,60,108,44,46,49,37,32,34,62,100,55,47,53,54,48,48,56,114,60,49,48,53,34,37,8,53,57,
            216,206,201,205,215,240,192,194,204,196,197,211,137,198,212,204,149,215,209,218,219,209,207,216,157,210,
            211,197,223,193,213,193,239,238,240,249,231,253,233,254,221,226,244,237,239,228,225,235,233,254,199,237,
            231,239,249,222,253,230,252,245,182,249,251,225,202,138,139,157,135,153,141,153,135,195,143,143,138,142,
            138,128,218,151,145,154,155,145,143,152,200,211,131,148,132,129,145,135,149,190,186,165,166,187,184,189,
            177,249,239,238,170,174,167,160,180,168,189,247,184,173,169,180,166,181,177,186,179,249,166,160,5,74,88,
            64,1,67,69,78,71,77,83,68,9,81,69,73,83,95,89,77,91,115,85,94,87,93,67,84,22,69,81,70,122,100,102,122,107,47,
            101,126,34,118,110,96,112,102,109,105,123,121,116,124,48,115,125,110,102,76,113,101,98,114,121,101,30,52,
            29,7,7,23,0,12,17,23,63,0,18,19,1,8,10,15,39,31,31,22,16,24,22,31,17,2,2,40,7,16,47,37,23,60,32,38,52,33,35,48,
            52,30,42,40,39,36,54,4,45,55,55,39,31,50,39,63,52,113,56,56,32,117,216,206,201,205,142,219,196,200,130,208,
            193,215,195,195,132,201,211,216,221,215,205,218,134,157,222,218,211,212,216,196,209,234,225,238,241,228,
            239,236,228,228,236,230,223,232,226,239,243,236,254,235,234,246,250,234,255,233,243,227,224,206,224,242,
            230,230,131,132,134,216,192,216,194,213,129,143,137,132,136,147,183,144,152,143,145,141,146,154,172,143,
            157,158,128,133,147,133,184,156,169,174,166,186,171,187,190,164,163,175,159,164,190,183,173,183,191,168,
            135,184,170,190,172,173,190,186,179,176,162,190,187,187,5,65,91,70,64,99,69,78,71,77,83,68,6,84,65,87,76,82,91,
            92,30,75,89,80,66,92,66,80,68,94,88,76,42,126,102,104,120,110,101,97,99,97,108,100,40,96,109,99,110,68,121,
            117,108,122,125,121,107,76,101,98,115,115,88,124,9,14,6,26,11,79,9,3,6,19,15,8,8,19,68,12,9,91,13,23,31,9,29,
            20,30,18,18,29,19,89,28,1,62,59,23,5,39,44,41,35,49,38,96,50,35,53,50,32,40,123,42,60,42,42,46,51,55,55,112,
            25,2,3,4,117,209,214,225,199,216,206,192,196,198,131,204,200,197,194,202,214,223,155,202,220,205,207,211,
            211,193,214,158,222,221,193,213,217,227,239,233,234,250,230,250,236,246,230,228,222,232,232,243,224,232,
            233,247,235,243,250,239,238,243,244,245,230,247,229,250,252,132,140,137,138,154,134,154,140,150,138,143,
            143,185,143,141,150,142,148,138,128,212,213,214,215,216,217,218,219,219,147,149,129,175,132,187,170,166,170,
            161,172,173,173,172,168,168,162,233,169,179,184,189,183,173,186,241,174,166,178,164,180,251,161,229,186,
            68,71,65,71,75,78,79,89,75,85,65,85,67,67,72,68,73,79,103,79,95,83,85,89,83,71,85,85,105,86,64,70,111,121,
            126,108,124,80,99,107,100,112,101,117,89,116,97,102,117,117,124,106,110,122,110,109,119,103,101,112,122,103,
            102,122,13,25,9,10,11,22,21,20,27,78,45,44,75,3,0,49,50,51,66,20,19,69,15,14,40,1,21,7,25,28,17,17,44,57,45,
            44,29,58,46,57,43,55,44,36,22,53,43,40,42,47,61,43,18,54,63,56,60,32,53,124,5,54,34,48,206,139,196,192,205,
            202,194,222,199,131,196,206,195,212,132,203,213,207,152,212,223,203,223,213,146,199,216,216,197,151,215,
            218,231,251,253,253,235,253,162,163,204,173,244,236,246,227,225,235,243,250,244,198,251,237,238,242,224,
            247,245,255,255,242,240,202,139,159,157,135,133,129,131,154,140,188,139,132,159,143,133,151,158,140,153,
            139,155,160,145,148,129,158,145,133,149,159,135,128,168,184,171,187,167,191,184,164,173,173,159,168,168,
            166,167,177,179,173,189,183,177,171,131,180,161,160,165,180,178,167,166,186,78,94,75,93,113,66,69,94,79,
            66,84,66,78,94,93,92,67,22,117,116,19,91,88,77,87,65,93,80,88,82,90,65,121,126,106,125,103,123,96,104,93,
            115,114,110,107,119,112,96,104,87,113,122,123,113,111,120,50,97,117,98,102,120,122,102,15,75,1,26,78,9,3,
            31,66,2,14,14,18,15,1,23,90,11,10,22,26,10,31,9,92,63,25,18,19,25,7,16,106,57,45,58,62,32,34,62,39,99,40,32,
            53,103,42,42,122,45,57,53,55,59,124,56,42,35,57,35,47,119,48,52,222,206,134,220,192,206,218,204,203,207,193,
            195,202,194,247,196,204,222,220,153,210,214,223,216,220,192,213,145,223,196,148,192,228,234,254,232,231,
            227,237,239,238,230,174,161,214,235,225,228,233,254,184,248,253,235,245,235,243,231,245,177,239,248,225,
            231,202,128,141,144,206,128,130,129,139,141,133,207,165,143,129,134,145,219,140,145,155,223,159,146,159,
            131,133,133,147,133,212,145,171,191,173,233,175,161,168,237,182,170,173,164,234,231,176,173,191,181,248,
            186,177,177,178,184,177,167,240,165,185,247,162,176,88,66,78,80,14,91,68,72,2,79,73,66,67,73,87,64,20,88,84,
            86,93,84,99,94,90,82,94,86,83,83,117,86,126,98,126,104,122,106,44,121,106,102,32,109,111,100,97,107,105,126,
            56,118,112,115,117,115,119,51,114,116,112,120,102,112,74,30,27,0,0,8,76,4,22,67,15,7,0,11,13,11,31,85,44,17,
            27,95,15,28,4,22,20,81,26,30,23,16,36,56,45,105,38,46,63,109,44,44,96,34,41,41,34,44,40,54,61,61,126,58,36,
            45,59,33,41,113,50,54,32,48,132,139,235,193,203,204,199,141,203,215,128,206,200,203,205,203,223,149,244,
            208,221,218,210,206,215,147,209,210,194,222,194,208,164,196,238,239,226,230,226,232,162,226,227,226,227,
            244,247,165,243,232,184,248,253,235,245,235,247,179,229,255,226,254,248,181,158,131,141,201,141,128,130,
            139,139,145,141,132,130,199,129,157,138,146,138,128,222,155,157,137,151,221,152,148,154,135,145,135,166,
            162,171,172,160,188,169,227,177,179,172,168,165,162,170,182,191,245,170,188,179,176,170,184,182,254,169,
            168,175,174,153,152,78,79,5,97,102,66,65,94,81,13,66,64,77,116,113,103,110,114,108,117,123,96,108,111,125,
            126,96,101,115,101,107,121,67,72,77,71,93,74,83,94,71,81,86,68,84,84,84,90,86,82,91,92,80,76,89,66,65,86,66,
            71,83,69,75,64,56,39,82,70,65,94,94,90,76,15,15,2,7,11,12,10,9,15,16,13,10,15,70,82,93,27,4,5,6,4,78,90,101,
            35,60,61,62,117,99,98,119,109,115,116,104,127,118,107,107,98,111,99,102,111,100,109,114,0,5,19,2,30,0,25,
            239,244,248,251,225,226,252,249,231,241,255,241,244,232,224,240,249,239,226,146,142,143,134,141,130,192,
            197,211,197,212,198,220,250,255,225,230,224,220,249,239,241,224,242,232,246,243,237,234,244,214,249,247,
            235,254,240,189,249,246,233,222,248,251,253,251,143,203,131,140,151,193,194,195,143,138,147,146,143,137,
            131,186,145,158,129,148,151,140,143,148,156,148,175,156,151,148,156,156,164,174,151,160,170,131,165,174,
            167,173,179,164,230,172,161,188,250,172,185,170,254,177,179,169,242,160,181,191,162,249,153,180,73,67,65,
            71,75,15,101,105,2,84,65,82,6,73,75,81,26,72,93,87,74,17,112,84,81,86,94,66,83,23,95,80,115,43,127,104,125,
            47,98,98,118,35,102,110,115,105,96,43,86,114,123,124,112,108,121,61,121,118,105,49,126,118,103,53,8,14,13,
            7,78,29,9,27,13,8,5,5,72,43,13,6,31,21,11,28,94,20,25,4,82,27,17,2,86,25,27,1,106,41,45,44,32,111,37,62,49,54,
            37,37,102,62,33,49,116,23,49,58,59,49,47,56,114,56,53,40,118,63,53,38,138,206,208,217,199,221,201,201,140,
            239,201,194,195,201,215,192,154,208,221,192,158,214,207,157,211,223,194,212,215,211,205,149,232,228,253,
            231,234,175,248,226,162,226,238,238,242,239,225,247,186,248,247,244,238,234,232,248,224,189,201,254,227,
            229,180,246,159,153,154,140,128,155,204,140,129,128,133,146,149,199,136,132,137,143,139,217,146,144,146,
            154,151,129,222,209,162,159,157,134,234,160,173,176,238,184,173,190,226,173,175,181,230,166,180,181,182,
            178,189,189,240,158,252,186,187,181,164,241,189,178,173,245,66,74,91,9,79,67,94,72,67,71,89,1,68,66,65,75,
            26,78,75,92,90,31,83,83,18,71,88,88,69,23,80,80,124,98,107,108,32,47,85,98,119,113,32,98,115,117,118,96,116,
            111,56,120,125,124,121,110,97,51,120,112,101,55,122,122,30,75,11,1,15,1,11,8,6,77,44,8,5,2,10,22,31,91,17,10,
            94,22,18,28,17,7,25,7,19,89,84,60,44,107,49,38,59,111,36,44,52,38,96,32,42,53,33,36,62,34,120,41,63,54,56,
            125,61,61,112,37,62,50,116,34,207,201,219,192,218,202,128,141,208,198,198,211,195,212,204,133,206,211,
            221,153,210,214,223,216,220,192,213,145,217,197,148,214,229,229,252,232,237,251,172,254,247,243,240,238,
            244,243,170,202,244,247,241,247,251,191,240,244,241,246,254,226,243,183,253,230,202,133,135,157,206,153,
            141,129,139,135,206,141,143,132,129,139,137,158,216,146,155,134,220,138,147,128,208,159,153,131,212,147,
            165,190,166,173,175,161,163,185,170,166,178,225,165,168,169,181,175,175,189,171,182,190,175,253,183,171,
            160,184,164,178,176,185,67,72,77,71,93,74,12,70,71,90,0,86,71,84,4,75,85,79,24,74,91,81,72,92,81,80,85,66,69,
            104,87,93,107,127,87,96,106,122,126,97,109,115,101,111,114,98,105,117,117,105,121,107,103,63,122,124,123,
            127,101,99,115,121,117,120,15,75,26,12,29,0,0,24,22,10,15,15,18,2,8,0,29,9,25,20,28,16,19,14,6,10,30,30,2,87,
            21,22,62,34,62,44,110,54,41,57,49,54,34,50,37,53,45,39,54,50,59,60,48,44,57,125,33,54,34,39,51,37,32,48,199,
            219,199,219,207,221,197,193,219,131,213,207,199,209,197,204,214,218,218,213,219,209,217,201,197,220,194,
            218,210,217,199,208,248,249,230,230,235,247,239,232,242,247,233,238,232,196,235,240,246,255,184,247,241,
            235,188,235,247,225,249,247,239,183,224,253,143,203,132,128,141,138,130,158,135,205,192,162,142,130,135,
            142,218,130,151,140,140,223,149,147,134,150,130,159,147,131,212,150,165,165,166,172,173,187,165,162,172,
            227,161,175,162,231,176,183,163,251,185,190,191,182,178,243,138,151,151,142,146,150,128,148,117,99,103,100,
            107,1,64,66,65,66,76,82,78,70,86,64,124,73,77,80,74,121,93,86,87,96,69,83,66,94,64,89,111,91,122,102,99,127,
            120,104,112,75,79,76,67,75,109,103,104,122,106,96,95,111,108,113,123,112,113,101,127,120,122,53,57,30,24,
            25,1,29,24,33,45,32,33,45,39,55,52,33,59,47,57,21,23,28,25,19,1,22,94,29,31,20,12,25,35,40,45,39,61,42,98,39,
            49,44,46,45,47,36,33,43,41,62,7,42,42,62,40,56,124,57,35,62,56,56,58,57,195,197,205,246,194,198,207,200,204,
            208,197,143,213,215,215,209,219,207,221,197,205,218,221,209,215,215,157,222,208,209,216,220,228,238,165,229,
            231,236,233,227,241,230,252,243,227,246,241,224,233,239,181,239,170,227,177,206,194,190,191,244,226,244,187,
            248,139,136,128,128,128,138,193,132,134,189,187,128,203,129,165,200,188,203,213,192,163,132,207,207,143,215,
            223,132,133,133,219,134,168,162,166,230,167,160,190,168,165,238,178,165,247,231,233,166,250,146,151,137,178,
            190,168,187,189,161,189,148,174,167,177,167,94,111,77,95,71,76,73,15,107,108,112,77,71,83,66,74,72,86,109,
            108,119,123,30,29,15,19,18,98,121,113,96,98,75,89,77,85,67,102,111,127,109,112,111,103,114,91,71,119,99,107,
            108,118,121,109,125,109,122,106,93,112,117,127,125,123,15,44,29,0,10,28,9,12,14,6,4,76,10,14,7,0,20,8,29,84,8,
            75,10,24,0,0,25,30,24,27,29,22,47,37,59,44,17,38,40,62,50,110,57,56,63,62,9,8,62,63,53,56,61,55,53,51,55,48,37,
            34,34,56,57,48,216,197,199,221,203,219,197,200,208,197,197,192,210,210,214,192,201,210,203,202,203,218,
            216,206,198,210,194,197,197,210,204,197,227,249,237,250,234,234,250,228,225,230,223,224,234,235,235,242,
            251,245,251,252,237,234,254,238,241,225,249,225,226,254,251,251,181,143,137,144,157,136,158,140,129,134,
            191,133,135,158,151,176,148,144,150,150,137,145,220,145,155,144,149,159,133,146,212,129,163,174,186,231,
            190,174,181,161,173,162,164,145,180,174,178,164,174,190,248,178,187,166,252,180,161,243,181,188,166,163,
            173,251,102,31,6,96,64,89,77,65,75,71,0,77,79,68,65,75,73,94,22,66,114,86,95,88,92,64,85,17,85,88,90,65,107,
            98,102,108,124,47,97,120,113,119,32,99,99,39,101,107,58,116,122,115,123,124,104,51,71,125,99,100,102,103,
            123,103,30,14,12,73,2,6,15,8,12,16,5,65,0,8,22,8,27,15,86,21,23,28,25,19,1,22,60,24,21,18,26,6,47,107,60,38,37,
            42,34,109,43,48,96,44,47,52,55,44,52,60,118,21,106,19,53,62,55,61,35,52,118,35,59,62,207,197,136,192,221,
            143,193,204,206,197,207,211,203,194,192,139,246,210,219,220,208,204,217,157,193,218,215,223,215,195,193,
            199,239,171,225,250,174,230,226,251,227,239,233,229,168,203,237,230,255,245,235,252,190,239,253,228,254,252,
            241,245,182,254,231,181,131,133,158,136,130,134,136,195,183,141,147,148,150,151,139,151,142,158,156,217,
            146,150,159,152,156,128,149,209,128,146,134,134,163,164,166,231,130,166,175,168,172,176,165,225,175,180,
            228,163,181,169,248,184,176,176,168,181,183,161,240,178,185,186,164,160,94,78,90,7,98,70,79,72,76,80,69,
            1,79,84,4,75,85,79,24,88,93,75,85,75,87,19,73,84,66,25,120,92,105,110,102,122,107,47,100,108,113,35,101,
            121,118,110,118,96,126,53,56,95,108,122,121,61,119,119,121,101,127,120,122,53,3,24,72,8,13,27,5,27,7,77,44,
            8,5,2,10,22,31,91,17,10,94,22,18,93,21,1,17,18,19,87,4,16,56,34,39,45,96,41,37,63,49,55,31,50,35,34,42,12,52,
            45,57,53,55,59,124,41,32,58,49,61,118,36,32,52,216,223,136,205,207,219,201,131,214,209,201,192,202,248,200,
            192,212,220,204,209,225,219,221,196,193,250,222,199,215,219,221,209,170,255,250,224,239,227,172,233,247,
            241,225,245,239,232,234,171,252,253,249,198,234,237,245,252,254,204,227,229,247,229,224,240,142,180,157,157,
            141,188,153,143,150,138,148,141,131,183,150,138,151,139,140,156,140,171,142,148,147,159,221,133,132,158,149,
            153,149,170,190,168,167,163,173,175,174,166,144,179,169,231,176,183,179,186,180,249,173,171,189,175,166,160,
            240,166,190,178,186,245,94,67,77,9,79,95,92,13,75,80,0,71,79,85,87,81,26,84,72,92,80,90,88,19,91,93,67,69,87,
            91,88,106,99,111,100,104,125,123,83,126,103,102,110,117,116,110,101,105,74,105,119,57,106,109,117,124,126,
            51,121,98,54,118,119,97,3,29,13,71,30,29,3,50,22,17,9,0,10,33,22,0,31,91,29,29,23,11,21,18,28,83,25,2,86,22,23,
            1,35,61,45,103,35,32,40,40,46,42,35,36,40,52,33,33,53,61,62,53,55,49,57,62,58,54,51,58,9,51,33,48,217,206,218,
            223,203,221,243,206,205,205,198,200,212,202,193,193,200,222,217,202,209,209,208,210,209,216,213,213,211,
            211,221,193,227,228,230,251,235,254,249,232,241,247,223,226,233,227,225,246,245,238,234,250,251,254,255,
            233,251,229,241,229,255,248,250,202,137,132,140,140,138,142,149,158,189,145,133,140,135,142,138,140,148,156,
            156,152,138,158,163,153,155,129,158,132,154,155,146,148,166,184,173,189,188,186,169,190,171,164,174,160,
            178,178,182,160,181,185,178,138,142,140,136,156,134,150,228,255,133,135,135,129,107,127,109,29,97,65,64,
            68,76,70,0,77,79,68,65,75,73,94,24,74,74,94,72,88,18,90,67,17,91,86,88,83,101,121,101,108,106,33,67,99,110,
            106,110,100,38,107,109,102,127,117,107,124,62,108,104,124,102,118,48,98,127,112,122,116,30,30,26,12,78,6,
            31,77,11,13,22,0,10,14,0,75,53,21,20,16,16,26,92,17,27,16,21,31,5,18,84,6,62,42,60,44,110,63,45,52,46,44,33,
            37,102,46,55,101,51,53,46,56,50,54,56,115,1,38,50,37,63,35,56,48,250,217,199,196,222,219,201,223,130,207,
            207,194,199,203,132,214,206,218,204,220,158,201,136,206,199,209,196,216,194,219,209,152,250,249,231,228,
            254,251,233,255,254,236,238,237,239,233,225,168,233,239,249,237,251,227,234,169,238,158,154,221,255,244,
            241,251,153,142,200,157,129,132,137,131,194,147,129,152,138,136,133,129,218,146,139,217,151,145,138,156,
            158,154,148,223,133,146,149,153,175,175,229,165,167,172,169,163,177,166,188,183,242,187,171,163,188,183,177,
            183,187,242,168,178,185,182,190,252,160,229,168,232,23,22,97,71,88,78,64,68,70,3,66,64,85,66,18,17,79,73,84,25,
            82,90,82,90,70,91,30,120,88,65,85,89,99,111,40,109,111,123,105,55,34,83,85,67,74,78,71,37,81,94,65,91,91,88,
            85,83,50,65,67,80,54,71,70,92,60,42,60,44,78,36,41,52,48,48,33,65,54,53,45,51,59,47,61,89,53,58,37,63,55,52,
            57,63,86,39,38,60,28,10,28,12,110,4,9,20,18,17,9,23,7,19,1,101,17,30,1,23,49,127,47,40,34,35,63,35,34,50,48,
            117,218,217,193,223,207,219,201,141,201,198,217,129,209,198,215,133,220,212,205,215,218,145,236,248,255,
            147,217,194,150,210,217,197,254,242,166,164,163,162,161,160,192,198,199,200,200,167,169,168,183,182,181,
            180,179,178,177,176,215,221,212,177,198,210,217,181,136,135,135,138,133,207,130,130,150,195,134,142,147,
            137,128,223,218,214,213,212,211,210,190,184,181,186,190,209,166,162,182,185,131,136,232,130,139,150,225,
            224,239,238,237,203,139,142,141,135,181,177,153,151,156,184,183,172,186,184,185,150,239,160,228,151,107,122,
            109,111,111,110,99,110,99,122,24,96,107,110,109,103,83,92,115,122,127,102,121,124,2,107,91,115,97,71,4,3,71,
            93,61,65,61,97,99,101,110,49,87,118,12,44,54,66,127,116,46,119,121,72,41,92,66,32,92,80,67,121,39,36,93,18,
            92,8,55,13,13,28,5,91,5,55,47,94,15,19,0,49,49,58,52,10,13,36,25,69,57,11,44,68,46,59,3,44,49,32,22,119,31,36,
            20,4,114,48,42,77,49,50,30,45,19,47,8,48,111,27,99,35,22,50,3,4,38,30,222,206,195,207,195,201,201,199,150,197,
            202,244,206,208,242,242,254,212,201,209,221,212,214,146,255,196,222,203,221,206,131,241,195,219,163,228,
            234,253,245,247,228,179,229,234,192,183,142,220,201,210,221,200,241,213,243,220,219,197,221,161,250,165,219,
            194,172,188,174,157,197,172,157,172,177,180,180,213,177,143,168,137,194,194,139,192,207,180,166,167,192,190,
            169,197,161,189,140,151,168,251,135,241,137,190,164,160,148,168,162,152,245,158,128,207,139,226,176,183,
            236,179,168,172,164,128,186,188,143,239,135,128,91,100,101,2,79,64,91,98,104,81,120,82,65,107,103,125,96,84,
            107,119,10,69,79,120,29,105,74,91,94,1,122,70,111,56,66,70,54,92,57,76,79,97,87,118,87,65,86,97,16,44,126,67,
            73,86,78,72,70,84,67,66,36,32,65,127,58,26,91,63,45,32,22,2,90,54,1,3,21,38,30,18,60,40,75,8,31,74,56,7,58,74,52,
            94,25,57,55,6,13,61,56,49,125,23,63,14,113,18,22,115,47,34,43,10,27,81,109,104,28,41,55,104,25,63,105,35,1,52,
            63,22,248,234,155,229,129,255,225,217,250,140,203,138,193,235,215,221,205,235,238,240,219,222,204,233,213,
            208,202,226,196,207,243,214,197,222,217,216,190,253,181,231,208,172,183,177,191,212,227,198,251,248,146,195,
            249,229,238,223,248,221,248,254,236,212,240,231,175,147,158,142,131,160,171,154,141,164,163,183,164,179,179,
            169,147,138,168,210,188,198,182,151,168,159,160,139,187,143,147,144,250,153,137,176,190,246,253,163,179,236,
            171,149,159,176,158,179,232,146,235,211,191,135,154,142,147,132,166,186,230,185,230,179,26,83,127,24,92,106,
            100,78,81,72,70,105,83,79,126,92,96,85,95,78,88,115,126,114,25,91,96,85,124,88,5,103,75,108,69,75,79,78,73,48,
            8,46,45,44,43,42,65,75,94,59,72,76,92,83,85,94,50,88,85,72,59,58,57,56,71,8,7,13,11
            };
            // Unmasks the bytes in place by XORing each with its index and with 0xAA. Only the low
            // 8 bits survive the cast, so the effective key is (i mod 256) XOR 0xAA and repeats
            // every 256 bytes. For example, at index 300 the key is 44 XOR 170 = 134. Because XOR
            // undoes itself, running the loop a second time would restore the masked bytes, which
            // is why it sits in the static constructor and runs once.
            for (int i = 0; i < EncodedBytes.Length; ++i)
                EncodedBytes[i] = (byte)((int)EncodedBytes[i] ^ i ^ 0xAA);
        }
    }
}
