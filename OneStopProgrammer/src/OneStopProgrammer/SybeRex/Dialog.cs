/*
 * Asks the user for one line of text in a modal dialog and returns the answer, or null unless the
 * dialog is accepted.
 */
using SybeRex;
using System.Windows;
using System.Windows.Controls;

namespace OneStopProgrammer.SybeRex
{
    public class Dialog
    {
        public static string GetString(string question, string caption = null)
        {
            var dlg = new GetStringDialog(question, caption, "");
            if (dlg.ShowDialog() == true)
            {
                return dlg.Answer;
            }

            return null;
        }
    }
}
