/*
 * Converts bytes to text: a Base64 variant that writes '+', '/' and '=' as '*', '-' and '[', its
 * exact inverse, and a colon-separated hex dump.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data.SqlClient;

namespace Spell.Utils
{
    internal class Utils
    {
        public static string ToBase64String(byte[] inArray)
        {
            String resultStr = null;
            resultStr = Convert.ToBase64String(inArray);
            // Base64 "ab+/cd==" becomes "ab*-cd[[", and FromBase64String maps it back.
            resultStr = resultStr.Replace('+', '*').Replace('/', '-').Replace('=', '[');
            return resultStr;
        }

        public static byte[] FromBase64String(string s)
        {        
            s = s.Replace('*', '+').Replace('-', '/').Replace('[', '=');
            byte[] resultArray = Convert.FromBase64String(s);
            return resultArray;
        }

        public static string BinaryToHex(byte[] source)
        {
            int count;
            // Bytes are not zero-padded, so {0x0A, 0xFF} gives "a:ff". An empty array throws here
            // because source[0] is read.
            String result = Convert.ToString(source[0], 16);
            for (count = 1; count < source.Length; ++count)
            {
                result = result + ':' + Convert.ToString(source[count], 16);
            }

            return result;
        }
    }
}
