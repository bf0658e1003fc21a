/*
 * Patches a device ID into an Intel HEX image held as text. The constructor reads the whole file
 * into memory. ReplaceDeviceID hex-encodes both the placeholder and the new ID and hands them to
 * ReplaceString, which overwrites the first match and then recomputes the checksum of the record
 * holding it. SaveFile writes the changed text out. If the read fails, the text stays null and
 * each edit or save then returns false.
 */
using System;
using System.Diagnostics;

namespace OneStopProgrammer
{
    class IntelHexFile
    {
        /// <summary>
        /// Path given to the constructor; the parameterless SaveFile writes back to this same file.
        /// </summary>
        string FilePath;
        string AllText;

        public IntelHexFile(string filePath)
        {
            try
            {
                FilePath = filePath;
                AllText = System.IO.File.ReadAllText(filePath);
            }
            catch (Exception ex)
            {
                // The exception is only logged, so a caller learns of the failure only when a
                // later call returns false.
                Debug.WriteLine(filePath + ", " + ex.Message);
            }
        }

        /// <summary>
        /// Both strings become uppercase hex of their UTF-8 bytes. An ID of a different length
        /// is refused, since it is written over the placeholder in place.
        /// </summary>
        public bool ReplaceDeviceID(string deviceId)
        {
            return ReplaceString(SybeRex.String.StringToHexString("ABC123BACH"), SybeRex.String.StringToHexString(deviceId));
        }

        public bool ReplaceString(string oldString, string newString)
        {
            try
            {
                if (AllText == null)
                {
                    Debug.WriteLine("AllText is null.");
                    return false;
                }
                if (newString.Length != oldString.Length)
                {
                    Debug.WriteLine(newString + ", Length differs from " + oldString + ".");
                    return false;
                }

                // Only the first occurrence in the text is patched.
                int pos = AllText.IndexOf(oldString);
                if (pos < 0)
                {
                    Debug.WriteLine(oldString + ", Not Found.");
                    return false;
                }

                AllText = SybeRex.String.ReplaceAtPosition(AllText, pos, newString);

                // Searches from 42 characters back, or from the start of the text, for the record's
                // colon. This assumes the placeholder lies within that window of a line start.
                var lineStartPos = AllText.IndexOf(":", Math.Max(0, pos - 42));
                if (lineStartPos < 0)
                {
                    Debug.WriteLine("Line Start(:), Not Found.");
                    return false;
                }

                // Takes a fixed 40 hex digits after the colon, that is 20 bytes: in Intel HEX the
                // byte count, two address bytes, the record type and 16 data bytes. The checksum
                // position written below is right for records that carry 16 data bytes.
                var line = AllText.Substring(lineStartPos + 1, 40);
                var bytes = SybeRex.String.HexStringToBytes(line);
                byte checksum = (byte)ComputeChecksum(bytes);
                AllText = SybeRex.String.ReplaceAtPosition(AllText, lineStartPos + 1 + 40, checksum.ToString("X2"));
                 
                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
        }

        public bool SaveFile()
        {
            return SaveFile(FilePath);
        }

        public bool SaveFile(string filePath)
        {
            try
            {
                if (AllText == null)
                {
                    Debug.WriteLine("AllText is null.");
                    return false;
                }

                System.IO.File.WriteAllText(filePath, AllText);
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(filePath + ", " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Returns the Intel HEX record checksum, the two's complement of the low byte of the sum.
        /// For bytes 0x10, 0x00, 0x00, 0x00 the sum is 0x10, which becomes 0xEF after the XOR and
        /// 0xF0 after adding one.
        /// </summary>
        public int ComputeChecksum(byte[] data)
        {
            Int32 checksum = 0;

            for (int i = 0; i < data.Length; i++)
            {
                checksum = checksum + data[i];
            }
            // The XOR flips only the low eight bits, and higher carry bits survive until the final
            // mask: a sum of 0x1F0 gives 0x10F, then 0x110, then 0x10.
            checksum = checksum ^ 0xFF;
            checksum = checksum + 1;
            checksum = checksum & 0xFF;

            return checksum;
        }

    }
}
