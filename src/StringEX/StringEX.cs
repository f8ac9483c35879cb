/*
 * Converts strings to and from Base64 over their UTF-8 bytes; Decode_B64 throws FormatException
 * for text that is not valid Base64.
 */
using System;
using System.Text;
using UnityEngine;

namespace StringEX
{
    static class StringEX
    {
        public static string Encode_B64(this string inputText)
        {
            byte[] byteText = Encoding.UTF8.GetBytes(inputText);
            string encodedText = Convert.ToBase64String(byteText);
            return encodedText;
        }

        public static string Decode_B64(this string encodedText)
        {
            byte[] decodedBytes = Convert.FromBase64String(encodedText);
            string decodedText = UTF8Encoding.UTF8.GetString(decodedBytes);
            return decodedText;
        }
    }
}
