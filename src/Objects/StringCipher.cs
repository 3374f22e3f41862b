/*
 * Encodes and decodes strings with a reversible scheme. Encrypt reverses the UTF-8 bytes,
 * Base64-encodes them, then swaps each character found in A1 for the character at the same index
 * in A2. Decrypt undoes these steps in reverse order.
 */
using System;
using System.Linq;
using System.Text;

namespace Rozhlas.Objects
{
    public static class StringCipher
    {
        /// <summary>
        /// A1 and A2 are read as a pair, with index i of one matching index i of the other, so
        /// changing either string breaks decoding of text already stored.
        /// </summary>
        private const string A1 = "ABCDEFGHIJKLMNOPQRSTUVXYZabcdefghijklmnopqrstuvxyz1234567890+/";
        private const string A2 = "ABCDstuyz1234567EUVXYZabcdefFGHI0+JKLMNvxOPQRSTghijklmnopqr89/";

        public static string Encrypt(string clearText)
        {
            clearText = Convert.ToBase64String(Encoding.UTF8.GetBytes(clearText).Reverse().ToArray());
            var sb = new StringBuilder(clearText.Length);
            foreach (var c in clearText)
            {
                var i = A1.IndexOf(c);
                if (i >= 0)
                {
                    sb.Append(A2[i]);
                }
                else
                {
                    // Characters missing from A1, such as Base64 '=' padding, are copied
                    // unchanged, so Decrypt also leaves them as they are.
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        public static string Decrypt(string cipherText)
        {
            var sb = new StringBuilder(cipherText.Length);
            foreach (var c in cipherText)
            {
                var i = A2.IndexOf(c);
                if (i >= 0)
                {
                    sb.Append(A1[i]);
                }
                else
                {
                    sb.Append(c);
                }
            }

            // This throws FormatException if the restored text is not valid Base64. The bytes are
            // reversed again to undo the reversal in Encrypt before decoding.
            var bytes = Convert.FromBase64String(sb.ToString()).Reverse().ToArray();
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
