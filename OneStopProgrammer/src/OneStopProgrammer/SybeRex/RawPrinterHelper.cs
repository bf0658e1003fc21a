/*
 * Opens the named printer, starts one RAW document with one page, writes the UTF-8 bytes of the
 * text, then ends the page and the document and closes the printer in a finally block. The answer
 * is true only when the count of bytes written equals the count of bytes encoded.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OneStopProgrammer.SybeRex
{
    /// <summary>
    /// Sends text that the printer reads itself, such as a ZPL label, to a printer through the
    /// Windows spooler as one RAW document.
    /// </summary>
    public class RawPrinterHelper
    {
        /// <summary>
        /// Sequential layout with Unicode strings matches the DOC_INFO_1 structure that
        /// StartDocPrinter reads at level 1, so the three fields must stay in this order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DocInfo1
        {
            public string pDocName;
            public string pOutputFile;
            public string pDatatype;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int level, [In] DocInfo1 pDocInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// Returns true when every byte of the text was written to the printer.
        /// </summary>
        public static bool SendStringToPrinter(string printerName, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            int written = 0;

            // A failed open leaves no handle, so this returns before the try block that would
            // close it.
            if (!OpenPrinter(printerName, out IntPtr hPrinter, IntPtr.Zero))
                return false;

            try
            {
                var docInfo = new DocInfo1 { pDocName = "OneStopProgrammer", pDatatype = "RAW" };
                // StartDocPrinter gives 0 on failure. The return inside try still runs the finally
                // block, which closes the printer.
                if (StartDocPrinter(hPrinter, 1, docInfo) == 0)
                    return false;

                // When the page cannot start, written stays 0, so the result is false unless the
                // text was empty.
                if (StartPagePrinter(hPrinter))
                {
                    WritePrinter(hPrinter, bytes, bytes.Length, out written);
                    EndPagePrinter(hPrinter);
                }
                EndDocPrinter(hPrinter);
            }
            finally
            {
                ClosePrinter(hPrinter);
            }

            return written == bytes.Length;
        }
    }
}
