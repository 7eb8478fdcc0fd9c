using System;
using System.Text;

namespace ObjectExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns the base64 form of the string's UTF-8 bytes.
        /// </summary>
        public static string Base64Encode(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Returns the UTF-8 string whose bytes the base64 text holds.
        /// </summary>
        public static string Base64Decode(this string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
