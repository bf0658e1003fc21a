/*
 * A dialog window that asks one question and returns the text typed in reply through Answer.
 */
using System.Windows;

namespace SybeRex
{
    /// <summary>
    /// Interaction logic for GetStringDialog.xaml
    /// </summary>
    public partial class GetStringDialog : Window
    {
        public GetStringDialog(string question, string caption = null, string defaultAnswer = "")
        {
            InitializeComponent();
            // With no caption, the dialog uses the main window's title.
            if (caption == null)
                this.Title = Application.Current.MainWindow.Title;
            else
                this.Title = caption;
            lblQuestion.Content = question;
            txtAnswer.Text = defaultAnswer;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a dialog opened with ShowDialog, which then returns
            // true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Reads the text box each time it is called, so it still works after the dialog closes.
        /// </summary>
        public string Answer
        {
            get { return txtAnswer.Text; }
        }
    }
}
