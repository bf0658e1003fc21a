using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace OneStopProgrammer
{
    /// <summary>
    /// A message box that closes itself after a timeout. It blocks the calling thread, which may
    /// be the UI thread or a worker thread, until it is closed.
    /// </summary>
    public class AutoClosingMessageBox
    {
        private const int WM_CLOSE = 0x0010;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns after timeout milliseconds, or earlier when the user closes the box.
        /// </summary>
        public static void Show(string text, string caption, int timeout)
        {
            // The timer is disposed when the box returns, so a box closed by the user is not
            // followed by a close message to another window.
            using (new Timer(state =>
            {
                // "#32770" is the window class of a message box.
                IntPtr hWnd = FindWindow("#32770", caption);
                if (hWnd != IntPtr.Zero)
                    SendMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }, null, timeout, Timeout.Infinite))
            {
                System.Windows.MessageBox.Show(text, caption);
            }
        }
    }
}
