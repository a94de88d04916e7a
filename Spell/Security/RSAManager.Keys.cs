using System;
using System.Globalization;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Spell.Security
{
    /// <summary>
    /// A multi-precision unsigned integer in unmanaged memory: its length in bytes, followed by
    /// that many bytes, most significant first.
    /// </summary>
    internal struct mpuint
    {
        public int length;
    }

    internal partial class RSAManager
    {
        /// <summary>
        /// Parses a decimal key string; null when it is not one.
        /// </summary>
        unsafe static public mpuint* loadKey(string keyStr, IFormatProvider provider)
        {
            BigInteger value;
            if (!BigInteger.TryParse(keyStr, NumberStyles.None, provider, out value))
                return null;
            return newMpuint(value);
        }

        /// <summary>
        /// Parses a hexadecimal key string; null when it is not one.
        /// </summary>
        unsafe static public mpuint* loadKeyHex(string keyStr, IFormatProvider provider)
        {
            BigInteger value;
            // The leading 0 keeps a first digit of 8 or more from reading as a sign.
            if (!BigInteger.TryParse("0" + keyStr, NumberStyles.AllowHexSpecifier, provider, out value))
                return null;
            return newMpuint(value);
        }

        unsafe static public string writeKey(mpuint* key, IFormatProvider provider)
        {
            return toBigInteger(key).ToString(provider);
        }

        unsafe static public string writeKeyHex(mpuint* key, IFormatProvider provider)
        {
            string hex = toBigInteger(key).ToString("x", provider).TrimStart('0');
            return (hex.Length == 0) ? "0" : hex;
        }

        /// <summary>
        /// Writes source to the power exponent modulo modulus to dest, as big-endian bytes, and
        /// returns the number of bytes written.
        /// </summary>
        unsafe static uint encrypt_decryptStr(byte[] source, byte[]* dest, mpuint* exponent, mpuint* modulus)
        {
            BigInteger result = BigInteger.ModPow(fromBigEndian(source), toBigInteger(exponent), toBigInteger(modulus));
            *dest = toBigEndian(result);
            return (uint)(*dest).Length;
        }

        unsafe static void freePtr(mpuint* ptr)
        {
            Marshal.FreeHGlobal((IntPtr)ptr);
        }

        unsafe static mpuint* newMpuint(BigInteger value)
        {
            byte[] bytes = toBigEndian(value);
            mpuint* result = (mpuint*)Marshal.AllocHGlobal(sizeof(mpuint) + bytes.Length);
            result->length = bytes.Length;
            Marshal.Copy(bytes, 0, (IntPtr)(result + 1), bytes.Length);
            return result;
        }

        unsafe static BigInteger toBigInteger(mpuint* value)
        {
            byte[] bytes = new byte[value->length];
            Marshal.Copy((IntPtr)(value + 1), bytes, 0, bytes.Length);
            return fromBigEndian(bytes);
        }

        static BigInteger fromBigEndian(byte[] bytes)
        {
            // BigInteger reads little-endian two's complement: reversed, with a zero sign byte.
            byte[] littleEndian = new byte[bytes.Length + 1];
            for (int i = 0; i < bytes.Length; i++)
                littleEndian[i] = bytes[bytes.Length - 1 - i];
            return new BigInteger(littleEndian);
        }

        static byte[] toBigEndian(BigInteger value)
        {
            byte[] littleEndian = value.ToByteArray();
            int length = littleEndian.Length;
            while (length > 1 && littleEndian[length - 1] == 0)
                length--;
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++)
                bytes[i] = littleEndian[length - 1 - i];
            return bytes;
        }
    }
}
