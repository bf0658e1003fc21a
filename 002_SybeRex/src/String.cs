/*
 * Static helpers that convert between bytes, 32-bit integers, text and hexadecimal strings, and
 * replace one character of a string. Hex output is lowercase, two digits per byte. Digit-by-digit
 * parsing goes through GetHexVal, while HexStringToBytes parses pairs with Convert.ToByte. No
 * state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;



namespace SybeRex
{
    public class String
    {
        /// <summary>
        /// ByteToHexString
        /// </summary>
        public static string
        ByteToHexString(byte b)
        {
            string str;
            char[] c = {
                '0','1','2','3',
                '4','5','6','7',
                '8','9','a','b',
                'c','d','e','f'
            };

            // The high nibble picks the first digit and the low nibble the second, so 0xA7 (167)
            // gives "a7".
            str = c[(b & 0xF0) >> 4].ToString() +
                    c[b & 0xF].ToString();

            return str;

        }

        /// <summary>
        /// 将Hex字符串转换为byte
        /// </summary>
        public static byte
        HexStringToByte(string hex)
        {
            byte b = 0;
            // Only the first two characters are read: "3f" gives 0x3f (63), and a string shorter
            // than two characters gives 0.
            if (hex.Length < 2) return 0;

            b = (byte)GetHexVal(hex[1]);

            b |= (byte)((GetHexVal(hex[0]) << 4) & 0xf0);

            return b;

        }


        /// <summary>
        /// 将Hex字符串转换为int
        /// </summary>
        public static int
        HexStringToInt32(string hex)
        {
            int integer = 0;
            int len = hex.Length;
            int val = 0;


            // Digits are read from the right, each shifted four bits further left. For "1A", 'A'
            // gives 10 and '1' gives 1 << 4 = 16, so the total is 26.
            for (int i = len - 1, j = 0; i >= 0; --i, ++j)
            {
                // Only the rightmost eight digits fit in 32 bits, so any digits further left are
                // ignored.
                if (j >= 8) break;//溢出 停止
                val = GetHexVal(hex[i]);
                integer |= val << (j * 4);
            }

            return integer;
        }


        /// <summary>
        /// string to chars
        /// </summary>
        public static char[] StringToChars(string str)
        {
            return str.ToCharArray();
        }

        public static string CharsToString(char[] chars)
        {
            return new string(chars, 0, chars.Length);
        }

        public static byte[] StringToBytes(string str)
        {
            // Encoding.Default is used here and in BytesToString, so the byte form depends on the
            // runtime's default encoding.
            return System.Text.Encoding.Default.GetBytes(str);
        }

        public static string BytesToString(byte[] bytes)
        {
            return System.Text.Encoding.Default.GetString(bytes);
        }

        //Unicode
        /// <summary>
        /// string to HexString
        /// </summary>
        public static string StringToHexString(string str)
        {
            string result = "";
            char[] chars = StringToChars(str);
            string tmp;
            foreach (char c in chars)
            {
                // The x2 format pads to at least two digits, and characters above 0xFF produce
                // more than two.
                tmp = string.Format("{0:x2}", (int)c);
                result += tmp;
            }
            return result;
        }

        /// <summary>
        /// HexString to string
        /// </summary>
        public static string HexStringToString(string hex)
        {
            char[] chars = new char[hex.Length / 2];
            byte[] bytes = HexStringToBytes(hex);
            // Each byte becomes the character with the same code.
            chars = bytes.Select(byt => (char)byt).ToArray();

            return CharsToString(chars);
        }

        public static byte[] HexStringToBytes(string hex)
        {
            // Length / 2 means a trailing odd character is dropped. Convert.ToByte throws
            // FormatException on a pair that is not valid hex.
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// 获取hex的值
        /// </summary>
        public static int GetHexVal(char hex)
        {
            int val;

            val = hex;

            // '0'-'9' map to 0-9, 'A'-'F' to 10-15 and 'a'-'f' to 10-15. Any result outside 0-15
            // throws.
            if (hex <= '9')
                val -= '0';
            else if (hex <= 'F')
                val -= 'A' - 10;
            else if (hex <= 'f')
                val -= 'a' - 10;

            if (val < 0 || val >= 16) throw new Exception("outof 0-f");
            return val;

        }

        public static string BytesToHexString(byte[] bytes)
        {
            string[] s = new string[bytes.Length];
            string str = "";

            // An empty array gives an empty string.
            for (int i = 0; i < bytes.Length; i++)
            {
                s[i] = ByteToHexString(bytes[i]);
            }
            //combine
            foreach (string v in s)
            {
                str += v;
            }

            return str;
        }

        /// <summary>
        /// Replact a character at a position
        /// </summary>
        public static string ReplaceAtPosition(string orgStr, int pos, string newStr)
        {
            string str = orgStr;
            System.Text.StringBuilder strBld = new System.Text.StringBuilder(str);

            // A position outside the string returns the original unchanged.
            if (pos >= strBld.Length || pos < 0) return orgStr;

            // One character is removed and newStr, of any length, goes in its place, so ("abc", 1,
            // "XY") gives "aXYc".
            strBld.Remove(pos, 1);
            strBld.Insert(pos, newStr);

            return strBld.ToString();
        }
    }
}
