/*
 * Shows the platform message box in three fixed forms and returns the button the user pressed:
 * information with OK, error with OK, and a Yes/No question.
 */
using System.Windows;

namespace OneStopProgrammer.SybeRex
{
    public class MessageBox
    {
        public static MessageBoxResult Information(string messageBoxText, string caption = null)
        {
            // A null caption falls back to the main window's title, so
            // Application.Current.MainWindow must exist whenever no caption is passed; an empty
            // caption is shown as given.
            if (caption == null)
            {
                return System.Windows.MessageBox.Show(messageBoxText, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                return System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        public static MessageBoxResult Error(string messageBoxText, string caption = null)
        {
            if (caption == null)
            {
                return System.Windows.MessageBox.Show(messageBoxText, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                return System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The programming flows compare this result with MessageBoxResult.Yes and treat anything
        /// else as a refusal.
        /// </summary>
        public static MessageBoxResult YesNo(string messageBoxText, string caption = null)
        {
            if (caption == null)
            {
                return System.Windows.MessageBox.Show(messageBoxText, Application.Current.MainWindow.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
            else
            {
                return System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
        }
    }
}
