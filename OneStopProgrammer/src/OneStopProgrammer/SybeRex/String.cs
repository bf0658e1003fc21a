/*
 * Converts between text, characters, bytes and hexadecimal strings. Text-to-byte conversions use
 * Encoding.Default, except StringToHexString, which encodes UTF-8. Every hex output is uppercase
 * with no separators.
 */
using System;
using System.Text;

namespace OneStopProgrammer.SybeRex
{
    public class String
    {
        public static string ByteToHexString(byte b)
        {
            return b.ToString("X2");
        }

        public static byte HexStringToByte(string hex)
        {
            return Convert.ToByte(hex, 16);
        }

        public static Int32 HexStringToInt32(string hex)
        {
            return Convert.ToInt32(hex, 16);
        }

        public static char[] StringToChars(string str)
        {
            return str.ToCharArray();
        }

        public static string CharsToString(char[] chars)
        {
            return new string(chars);
        }

        public static byte[] StringToBytes(string str)
        {
            return Encoding.Default.GetBytes(str);
        }

        public static string BytesToString(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }

        public static string StringToHexString(string str)
        {
            byte[] array = Encoding.UTF8.GetBytes(str);

            return Convert.ToHexString(array);
        }

        /// <summary>
        /// Dashes are removed first, so BitConverter-style "41-42" reads as "4142" and becomes
        /// bytes 0x41 and 0x42 before Encoding.Default decodes them. An odd trailing digit is
        /// dropped by the halving.
        /// </summary>
        public static string HexStringToString(string hex)
        {
            hex = hex.Replace("-", "");

            byte[] raw = new byte[hex.Length / 2];
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }

            return BytesToString(raw);
        }


        /// <summary>
        /// Unlike HexStringToString, this does not strip dashes, and an odd digit count throws
        /// instead of being dropped.
        /// </summary>
        public static byte[] HexStringToBytes(string hex)
        {
            if (hex.Length % 2 == 1)
                throw new Exception("The binary key cannot have an odd number of digits");

            byte[] arr = new byte[hex.Length >> 1];

            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                // Digit 2i gives the high four bits and digit 2i+1 the low four, so "3F" becomes 3
                // × 16 + 15 = 63.
                arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
            }

            return arr;
        }

        /// <summary>
        /// Maps a digit by its character code: '7' (55) − 48 = 7, 'C' (67) − 55 = 12, 'c' (99) − 87
        /// = 12. Other characters give values outside 0–15 without an error.
        /// </summary>
        public static int GetHexVal(char hex)
        {
            int val = hex;
            return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));
        }

        public static string BytesToHexString(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// Overwrites in place without changing the length, so ("abcdef", 2, "XY") gives "abXYef".
        /// A pos + newStr.Length past the end of orgStr throws.
        /// </summary>
        public static string ReplaceAtPosition(string orgStr, int pos, string newStr)
        {
            char[] charArray = orgStr.ToCharArray();
            char[] newChar = newStr.ToCharArray();
            for (int i = 0; i < newStr.Length; i++)
            {
                charArray[pos + i] = newChar[i];
            }
            return new string(charArray);
        }
    }
}
