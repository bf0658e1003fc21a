/*
 * Static helpers that convert among strings, bytes, chars and hex text. Hex output is uppercase
 * with no separators, and both hex parsers accept either letter case. ReplaceAtPosition overwrites
 * characters without changing the string's length, which the Intel HEX patcher relies on.
 */
using System;
using System.Text;

namespace SybeRex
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
            return chars == null ? null : new string(chars);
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
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            return Convert.ToHexString(bytes);
        }

        public static string HexStringToString(string hex)
        {
            // Dashes are removed so BitConverter-style text such as 48-49 parses. An odd trailing
            // digit is dropped because the byte count is the halved length.
            hex = hex.Replace("-", "");
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return BytesToString(bytes);
        }

        public static byte[] HexStringToBytes(string hex)
        {
            if (hex.Length % 2 == 1)
            {
                throw new Exception("The binary key cannot have an odd number of digits");
            }

            byte[] bytes = new byte[hex.Length >> 1];
            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                // Example: "4A" gives (4 << 4) + 10 = 74.
                bytes[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
            }
            return bytes;
        }

        public static int GetHexVal(char hex)
        {
            int val = hex;
            // Digits sit below 58 and uppercase letters below 97. So '7' gives 55 - 48 = 7, 'B'
            // gives 66 - 55 = 11 and 'b' gives 98 - 87 = 11. Other characters are not checked.
            return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));
        }

        public static string BytesToHexString(byte[] bytes)
        {
            // BitConverter yields text such as "0A-FF"; removing the dashes leaves "0AFF".
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        public static string ReplaceAtPosition(string orgStr, int pos, string newStr)
        {
            char[] charsOrg = orgStr.ToCharArray();
            char[] charsNew = newStr.ToCharArray();

            // Example: ("ABCDEF", 2, "xy") gives "ABxyEF". pos plus the new length must not pass
            // the end, or the array index throws.
            for (int i = 0; i < newStr.Length; i++)
            {
                charsOrg[pos + i] = charsNew[i];
            }

            return new string(charsOrg);
        }
    }
}
