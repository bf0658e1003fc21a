/*
 * Routes trace and debug text into a WPF text box, putting the local time in front of each Write.
 * On the box's own thread, Write queues the append at background priority and runs a nested
 * dispatcher loop until that item has run, so the text is in place when Write returns. From any
 * other thread the append is only posted to the box's dispatcher and Write returns at once.
 * WriteLine adds a newline and goes through Write, so each line gets one time stamp.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace OneStopProgrammer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

    // Custom TraceListener to monitor debug output
    internal class MyTraceListener : System.Diagnostics.TraceListener
    {
        /// <summary>
        /// Target control; every append goes through its Dispatcher.
        /// </summary>
        TextBoxBase output;

        public MyTraceListener(TextBoxBase output)
        {
            Name = "Trace";
            this.output = output;
        }

        [System.Security.Permissions.SecurityPermissionAttribute(
           System.Security.Permissions.SecurityAction.Demand,
           Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public override void Write(string message)
        {
            // Nested loop that keeps the UI thread pumping messages while Write waits for its own
            // queued append.
            DispatcherFrame frame = new DispatcherFrame();
            Action append = () =>
            {
                output.AppendText(string.Format("[{0}] ", DateTime.Now.ToString()));
                output.AppendText(message);
            };
            if (output.Dispatcher.CheckAccess())
            {
                output.Dispatcher.BeginInvoke(
                    DispatcherPriority.Background,
                    new Action(() =>
                    {
                        // Clearing Continue lets PushFrame return after this item, once the text
                        // has been appended.
                        frame.Continue = false;
                        append();
                    }));

                // Blocks here while the dispatcher handles queued work, including any at higher
                // priority than Background, until the item above runs.
                Dispatcher.PushFrame(frame);
            }
            else
            {
                // Off the UI thread the text is posted to the control's own thread.
                output.Dispatcher.BeginInvoke(append);
            }
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }
    }
}
