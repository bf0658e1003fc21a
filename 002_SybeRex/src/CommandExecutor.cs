using System.Diagnostics;

namespace SybeRex
{
    /// <summary>
    /// Run any commands then get the output or error
    /// </summary>
    public class CommandExecutor
    {
        protected Process mProcess;
        public string mOutput;
        public string mError;
        public int mExitCode;

        public bool EnableRedirectStandardOutput()
        {
            mProcess.StartInfo.RedirectStandardOutput = true;

            return true;
        }

        public bool EnableRedirectStandardError()
        {
            mProcess.StartInfo.RedirectStandardError = true;

            return true;
        }

        /// <summary>
        /// Run any commands,only need to define what to run.
        /// To get the result,mOutPut will contain the standard output
        /// and mError is standard error,mExitCode is exit code
        /// mProcess contains all infomation about the process.
        /// </summary>
        /// <returns>0 for success</returns>
        public int Run()
        {
            int ExitCode = -1;
            // Returns -1 without reading any stream when Start reports no new process was started,
            // leaving mOutput, mError and mExitCode unchanged.
            if (!mProcess.Start()) return (-1);

            // Standard error is read asynchronously while standard output is read synchronously,
            // so neither pipe can fill up and block the child while the other is drained.
            System.Threading.Tasks.Task<string> errorTask = null;
            if (mProcess.StartInfo.RedirectStandardError)
                errorTask = mProcess.StandardError.ReadToEndAsync();

            if (mProcess.StartInfo.RedirectStandardOutput)
                mOutput = mProcess.StandardOutput.ReadToEnd();

            // Called after ReadToEnd so output is complete before the exit code is read.
            mProcess.WaitForExit();

            if (errorTask != null)
                mError = errorTask.Result;

            // Exit code is copied only when the process has exited; otherwise Run returns -1.
            if (mProcess.HasExited)
            {
                mExitCode = mProcess.ExitCode;
                ExitCode = mExitCode;
            }


            return ExitCode;
        }
    }

}
