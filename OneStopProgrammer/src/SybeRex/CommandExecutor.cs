/*
 * Starts an external program with no window and no shell, and can capture its standard output and
 * error as text in public fields. It also records the exit code. Enable the redirects after
 * construction and before Run. Run starts the process, reads the captured streams, waits for the
 * exit, stores the code and disposes the process, so an instance is set up for one run.
 */
using System.Diagnostics;

namespace SybeRex
{
    public class CommandExecutor
    {
        protected Process mProcess;
        /// <summary>
        /// Null unless standard output was redirected before Run.
        /// </summary>
        public string mOutput;
        public string mError;
        public int mExitCode;

        public CommandExecutor(string binaryFilename, string arguments, string currentDirectory)
        {
            mProcess = new Process();
            mProcess.StartInfo.FileName = binaryFilename;
            mProcess.StartInfo.Arguments = arguments;
            mProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            mProcess.StartInfo.RedirectStandardOutput = false;
            mProcess.StartInfo.RedirectStandardError = false;
            mProcess.StartInfo.UseShellExecute = false;
            // Without a directory, the new process uses the default working directory.
            if (!string.IsNullOrEmpty(currentDirectory))
                mProcess.StartInfo.WorkingDirectory = currentDirectory;
            mProcess.StartInfo.CreateNoWindow = true;
        }

        public bool EnableRedirectStandardOutput()
        {
            if (mProcess == null)
                return false;

            mProcess.StartInfo.RedirectStandardOutput = true;
            return true;
        }

        public bool EnableRedirectStandardError()
        {
            if (mProcess == null)
                return false;

            mProcess.StartInfo.RedirectStandardError = true;
            return true;
        }

        public int Run()
        {
            if (mProcess == null)
                return -1;

            mProcess.Start();
            // Error is read on its own task while output is drained here, so a tool that fills
            // either pipe cannot block the other.
            var error = mProcess.StartInfo.RedirectStandardError ? mProcess.StandardError.ReadToEndAsync() : null;
            if (mProcess.StartInfo.RedirectStandardOutput)
            {
                mOutput = mProcess.StandardOutput.ReadToEnd();
            }
            if (mProcess.StartInfo.RedirectStandardError)
            {
                // Result blocks until the error stream has been read to its end.
                mError = error.Result;
            }
            // Waiting after both streams have been read to the end, so neither pipe is still
            // unread while the process is waited on.
            mProcess.WaitForExit();
            mExitCode = mProcess.ExitCode;
            mProcess.Dispose();
            return mExitCode;
        }
    }
}
