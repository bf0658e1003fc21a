/*
 * Loads an Intel HEX file as text, swaps one hex string for another of the same length, then sets
 * the checksum of the record that holds it and writes the text back. If the constructor fails to
 * read the file, AllText stays null and both ReplaceString and SaveFile return false. Expected
 * order: construct, call ReplaceDeviceID or ReplaceString, then SaveFile.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace OneStopProgrammer
{
    class IntelHexFile
    {
        string FilePath;
        string AllText;

        public IntelHexFile(string filePath)
        {
            try
            {
                this.FilePath = filePath;
                // The whole file is kept as one string, and edits change the text in place.
                this.AllText = File.ReadAllText(filePath);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(filePath + ", " + ex.Message);
            }
        }

        // Replace Device ID at firmware file
        public bool ReplaceDeviceID(string deviceId)
        {
            // Marker and ID are compared as hex text; an ID of another length is refused.
            return ReplaceString(SybeRex.String.StringToHexString("ABC123BACH"), SybeRex.String.StringToHexString(deviceId));
        }

        public bool ReplaceString(string oldString, string newString)
        {
            try
            {
                if (this.AllText == null)
                {
                    Debug.WriteLine("AllText is null.");
                    return false;
                }
                // Equal length keeps every later character, and so every record, at its position.
                if (newString.Length != oldString.Length)
                {
                    Debug.WriteLine(newString + ", Length differs from " + oldString + ".");
                    return false;
                }

                // Only the first occurrence is changed.
                int index = AllText.IndexOf(oldString);
                if (index < 0)
                {
                    Debug.WriteLine(oldString + ", Not Found.");
                    return false;
                }

                this.AllText = SybeRex.String.ReplaceAtPosition(this.AllText, index, newString);

                // The start (:) of the record holding the string lies no more than 42 characters before it
                int lineStartIndex = AllText.IndexOf(":", Math.Max(0, index - 42));
                if (lineStartIndex < 0)
                {
                    Debug.WriteLine("Line Start(:), Not Found.");
                    return false;
                }
                // The 40 hex digits after the start (count, address, type, data) are followed by the record checksum
                string line = AllText.Substring(lineStartIndex + 1, 40);
                byte[] data = SybeRex.String.HexStringToBytes(line);
                byte checkSum = (byte)this.ComputeChecksum(data);
                // The checksum overwrites the two digits right after those 40, at 41 characters
                // past the colon.
                this.AllText = SybeRex.String.ReplaceAtPosition(this.AllText, lineStartIndex + 1 + 40, checkSum.ToString("X2"));
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
        }

        public bool SaveFile()
        {
            return SaveFile(this.FilePath);
        }

        public bool SaveFile(string filePath)
        {
            try
            {
                if (this.AllText == null)
                {
                    Debug.WriteLine("AllText is null.");
                    return false;
                }

                File.WriteAllText(filePath, this.AllText);
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(filePath + ", " + ex.Message);
                return false;
            }
        }

        // Two's complement of the byte sum, as used by Intel HEX records
        public int ComputeChecksum(byte[] data)
        {
            int CheckSum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                CheckSum += data[i];
            }
            CheckSum ^= 0xFF;
            CheckSum++;
            CheckSum &= 0xFF;
            return CheckSum;
        }
    }
}
