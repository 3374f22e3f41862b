/*
 * Decides, for SMS text, whether every character is in a GSM alphabet table and how many units the
 * text takes. The constructor fills one sorted dictionary keyed by character, and both public
 * methods only read it afterward, so one instance can serve any number of strings. CurrentMax
 * checks key membership alone. CountLength also reads each entry's array length, counting one for
 * most table characters and two for the entries added last and for any character missing from the
 * table. Strings are walked per UTF-16 char, so a character outside the Basic Multilingual Plane,
 * such as an emoji, adds two unknown chars.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elvetro.Text {
    /// <summary>
    /// A GSM Encoding helper
    /// </summary>
    public class GSMEncoding {
        /// <summary>
        /// Keys are the characters the GSM alphabet can carry. CurrentMax and CountLength read only
        /// the keys and the array lengths, never the byte values, so a one-element entry counts as
        /// 1 and a two-element entry as 2.
        /// </summary>
        private SortedDictionary<char, byte[]> _charToByte;

        /// <summary>
        /// Create an instance of the GSMEncoding utility class
        /// </summary>
        public GSMEncoding() {
            // Both public methods dereference the dictionary, so it must be built here.
            // PopulateDictionaries uses Add, so a duplicated key in its table would make this
            // constructor throw ArgumentException.
            PopulateDictionaries();
        }

        /// <summary>
        /// Work out the max number of characters a single message with the passed in string can hold
        /// </summary>
        /// <param name="text">The text to encode</param>
        /// <returns>160 if all characters are in the GSM alphabet, otherwise 70</returns>
        public Int32 CurrentMax(string text) {
            // Any stops at the first character that is not a key, so one such character anywhere,
            // e.g. 'ж' in "Hi ж", drops the limit to 70. A null text throws ArgumentNullException
            // from LINQ.
            if (text.Any(p => !_charToByte.ContainsKey(p))) {
                return 70;
            }
            // Also reached for an empty string, since Any over no characters is false. Text using
            // the two-element characters such as '€' or '{' lands here too, because they are keys
            // like the rest.
            return 160;
        }

        /// <summary>
        /// Count the total length of a SMS message in GSM encoding
        /// </summary>
        /// <param name="text">The text to encode</param>
        /// <returns>number of bytes it will need</returns>
        public Int32 CountLength(string text) {
            // Each char adds its array length when it is a key and 2 otherwise. So "a€" gives 1 +
            // 2 = 3, "aж" also gives 1 + 2 = 3, and an empty string sums to 0. The count does not
            // say which limit applies; that comes only from CurrentMax.
            return
                text.Select(p => _charToByte.ContainsKey(p) ? _charToByte[p].Length : 2).Sum();
        }
        /// <summary>
        /// Fill in our character to byte array dictionary.
        /// </summary>
        private void PopulateDictionaries() {
            // Assigning a fresh dictionary means a repeated call rebuilds the table instead of
            // hitting duplicate-key exceptions on the old one.
            _charToByte = new SortedDictionary<char, byte[]>();
            // new byte[1] is a one-element array, so '@' counts as 1 like the explicit
            // single-value entries below.
            _charToByte.Add('@', new byte[1]);
            _charToByte.Add('£', new byte[] { 1 });
            _charToByte.Add('$', new byte[] { 2 });
            _charToByte.Add('¥', new byte[] { 3 });
            _charToByte.Add('è', new byte[] { 4 });
            _charToByte.Add('é', new byte[] { 5 });
            _charToByte.Add('ù', new byte[] { 6 });
            _charToByte.Add('ì', new byte[] { 7 });
            _charToByte.Add('ò', new byte[] { 8 });
            _charToByte.Add('Ç', new byte[] { 9 });
            // '\n' and '\r' are both keys, so line breaks keep the 160 limit and count 1 each; a
            // Windows "\r\n" pair counts 2.
            _charToByte.Add('\n', new byte[] { 10 });
            _charToByte.Add('Ø', new byte[] { 11 });
            _charToByte.Add('ø', new byte[] { 12 });
            _charToByte.Add('\r', new byte[] { 13 });
            _charToByte.Add('Å', new byte[] { 14 });
            _charToByte.Add('å', new byte[] { 15 });
            // Only the Greek capitals listed here are keys. Look-alikes such as 'Α' (U+0391) are
            // not, so they count 2 and force the 70 limit.
            _charToByte.Add('Δ', new byte[] { 16 });
            _charToByte.Add('_', new byte[] { 17 });
            _charToByte.Add('Φ', new byte[] { 18 });
            _charToByte.Add('Γ', new byte[] { 19 });
            _charToByte.Add('Λ', new byte[] { 20 });
            _charToByte.Add('Ω', new byte[] { 21 });
            _charToByte.Add('Π', new byte[] { 22 });
            _charToByte.Add('Ψ', new byte[] { 23 });
            _charToByte.Add('Σ', new byte[] { 24 });
            _charToByte.Add('Θ', new byte[] { 25 });
            _charToByte.Add('Ξ', new byte[] { 26 });
            _charToByte.Add('Æ', new byte[] { 28 });
            _charToByte.Add('æ', new byte[] { 29 });
            _charToByte.Add('ß', new byte[] { 30 });
            _charToByte.Add('É', new byte[] { 31 });
            // The space is a key, so ordinary spacing never lowers the limit.
            _charToByte.Add(' ', new byte[] { 32 });
            _charToByte.Add('!', new byte[] { 33 });
            _charToByte.Add('"', new byte[] { 34 });
            _charToByte.Add('#', new byte[] { 35 });
            _charToByte.Add('¤', new byte[] { 36 });
            _charToByte.Add('%', new byte[] { 37 });
            _charToByte.Add('&', new byte[] { 38 });
            _charToByte.Add('\'', new byte[] { 39 });
            _charToByte.Add('(', new byte[] { 40 });
            _charToByte.Add(')', new byte[] { 41 });
            _charToByte.Add('*', new byte[] { 42 });
            _charToByte.Add('+', new byte[] { 43 });
            _charToByte.Add(',', new byte[] { 44 });
            _charToByte.Add('-', new byte[] { 45 });
            _charToByte.Add('.', new byte[] { 46 });
            _charToByte.Add('/', new byte[] { 47 });
            _charToByte.Add('0', new byte[] { 48 });
            _charToByte.Add('1', new byte[] { 49 });
            _charToByte.Add('2', new byte[] { 50 });
            _charToByte.Add('3', new byte[] { 51 });
            _charToByte.Add('4', new byte[] { 52 });
            _charToByte.Add('5', new byte[] { 53 });
            _charToByte.Add('6', new byte[] { 54 });
            _charToByte.Add('7', new byte[] { 55 });
            _charToByte.Add('8', new byte[] { 56 });
            _charToByte.Add('9', new byte[] { 57 });
            _charToByte.Add(':', new byte[] { 58 });
            _charToByte.Add(';', new byte[] { 59 });
            _charToByte.Add('<', new byte[] { 60 });
            _charToByte.Add('=', new byte[] { 61 });
            _charToByte.Add('>', new byte[] { 62 });
            _charToByte.Add('?', new byte[] { 63 });
            _charToByte.Add('¡', new byte[] { 64 });
            _charToByte.Add('A', new byte[] { 65 });
            _charToByte.Add('B', new byte[] { 66 });
            _charToByte.Add('C', new byte[] { 67 });
            _charToByte.Add('D', new byte[] { 68 });
            _charToByte.Add('E', new byte[] { 69 });
            _charToByte.Add('F', new byte[] { 70 });
            _charToByte.Add('G', new byte[] { 71 });
            _charToByte.Add('H', new byte[] { 72 });
            _charToByte.Add('I', new byte[] { 73 });
            _charToByte.Add('J', new byte[] { 74 });
            _charToByte.Add('K', new byte[] { 75 });
            _charToByte.Add('L', new byte[] { 76 });
            _charToByte.Add('M', new byte[] { 77 });
            _charToByte.Add('N', new byte[] { 78 });
            _charToByte.Add('O', new byte[] { 79 });
            _charToByte.Add('P', new byte[] { 80 });
            _charToByte.Add('Q', new byte[] { 81 });
            _charToByte.Add('R', new byte[] { 82 });
            _charToByte.Add('S', new byte[] { 83 });
            _charToByte.Add('T', new byte[] { 84 });
            _charToByte.Add('U', new byte[] { 85 });
            _charToByte.Add('V', new byte[] { 86 });
            _charToByte.Add('W', new byte[] { 87 });
            _charToByte.Add('X', new byte[] { 88 });
            _charToByte.Add('Y', new byte[] { 89 });
            _charToByte.Add('Z', new byte[] { 90 });
            _charToByte.Add('Ä', new byte[] { 91 });
            _charToByte.Add('Ö', new byte[] { 92 });
            _charToByte.Add('Ñ', new byte[] { 93 });
            _charToByte.Add('Ü', new byte[] { 94 });
            _charToByte.Add('§', new byte[] { 95 });
            _charToByte.Add('¿', new byte[] { 96 });
            _charToByte.Add('a', new byte[] { 97 });
            _charToByte.Add('b', new byte[] { 98 });
            _charToByte.Add('c', new byte[] { 99 });
            _charToByte.Add('d', new byte[] { 100 });
            _charToByte.Add('e', new byte[] { 101 });
            _charToByte.Add('f', new byte[] { 102 });
            _charToByte.Add('g', new byte[] { 103 });
            _charToByte.Add('h', new byte[] { 104 });
            _charToByte.Add('i', new byte[] { 105 });
            _charToByte.Add('j', new byte[] { 106 });
            _charToByte.Add('k', new byte[] { 107 });
            _charToByte.Add('l', new byte[] { 108 });
            _charToByte.Add('m', new byte[] { 109 });
            _charToByte.Add('n', new byte[] { 110 });
            _charToByte.Add('o', new byte[] { 111 });
            _charToByte.Add('p', new byte[] { 112 });
            _charToByte.Add('q', new byte[] { 113 });
            _charToByte.Add('r', new byte[] { 114 });
            _charToByte.Add('s', new byte[] { 115 });
            _charToByte.Add('t', new byte[] { 116 });
            _charToByte.Add('u', new byte[] { 117 });
            _charToByte.Add('v', new byte[] { 118 });
            _charToByte.Add('w', new byte[] { 119 });
            _charToByte.Add('x', new byte[] { 120 });
            _charToByte.Add('y', new byte[] { 121 });
            _charToByte.Add('z', new byte[] { 122 });
            _charToByte.Add('ä', new byte[] { 123 });
            _charToByte.Add('ö', new byte[] { 124 });
            _charToByte.Add('ñ', new byte[] { 125 });
            _charToByte.Add('ü', new byte[] { 126 });
            _charToByte.Add('à', new byte[] { 127 });
            // Every entry from here on is two elements long, so each of these characters counts as
            // 2 in CountLength while still allowing the 160 limit in CurrentMax.
            _charToByte.Add('€', new byte[] { 27, 101 });
            _charToByte.Add('\f', new byte[] { 27, 10 });
            // Brackets, backslash, caret, braces, '|' and '~' all sit in this two-element group,
            // so "[x]" counts 2 + 1 + 2 = 5 in CountLength.
            _charToByte.Add('[', new byte[] { 27, 60 });
            _charToByte.Add('\\', new byte[] { 27, 47 });
            _charToByte.Add(']', new byte[] { 27, 62 });
            _charToByte.Add('^', new byte[] { 27, 20 });
            _charToByte.Add('{', new byte[] { 27, 40 });
            _charToByte.Add('|', new byte[] { 27, 64 });
            _charToByte.Add('}', new byte[] { 27, 41 });
            // Characters absent from the whole table, such as '`', 'á' or lowercase 'ç', also
            // count 2 in CountLength, but unlike these entries they force 70 in CurrentMax.
            _charToByte.Add('~', new byte[] { 27, 61 });
        }
    }
}
