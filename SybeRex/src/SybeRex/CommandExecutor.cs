/*
 * Runs an external program with no window and can capture its output and error text. The
 * constructor only configures the process. Redirection must be switched on with the two Enable
 * methods before Run. Run starts the process, reads whichever streams are redirected, waits for
 * exit, stores the exit code and disposes the process. Results are left in the public fields.
 */
using System.Diagnostics;

namespace SybeRex
{
    public class CommandExecutor
    {
        protected Process mProcess;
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
            // .NET allows stream redirection only when shell execution is off.
            mProcess.StartInfo.UseShellExecute = false;

            if (!string.IsNullOrEmpty(currentDirectory))
                mProcess.StartInfo.WorkingDirectory = currentDirectory;
            mProcess.StartInfo.CreateNoWindow = true;
        }

        public bool EnableRedirectStandardOutput()
        {
            if (mProcess == null) return false;
            mProcess.StartInfo.RedirectStandardOutput = true;
            return true;
        }
        public bool EnableRedirectStandardError()
        {
            if (mProcess == null) return false;
            mProcess.StartInfo.RedirectStandardError = true;
            return true;
        }

        public int Run()
        {
            if (mProcess == null) return -1;

            mProcess.Start();

            // Standard error is read on its own task while output is read here, so a child that
            // fills either pipe cannot stall the other.
            var error = mProcess.StartInfo.RedirectStandardError ? mProcess.StandardError.ReadToEndAsync() : null;
            if (mProcess.StartInfo.RedirectStandardOutput) {
                // mOutput and mError stay null for any stream that was not redirected.
                mOutput = mProcess.StandardOutput.ReadToEnd();
            }
            if (mProcess.StartInfo.RedirectStandardError) {
                mError = error.Result;
            }
            // The wait comes after both reads, so the pipes are already drained when exit is
            // awaited.
            mProcess.WaitForExit();

            mExitCode = mProcess.ExitCode;
            mProcess.Dispose();

            return mExitCode;
        }
    }
}
