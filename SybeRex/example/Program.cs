using System;
using SybeRex;

namespace SybeRexExample
{
    /// <summary>
    /// Runs the command line given as arguments and prints its exit code and output, and the
    /// output as hex.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: SybeRexExample <Program> [Arguments...]");
                return;
            }

            var cmdExe = new CommandExecutor(args[0], string.Join(" ", args, 1, args.Length - 1), null);
            cmdExe.EnableRedirectStandardOutput();
            int exitCode = cmdExe.Run();

            Console.WriteLine("Exit code : " + exitCode);
            Console.WriteLine("Output : " + cmdExe.mOutput);
            Console.WriteLine("Output as hex : " + SybeRex.String.StringToHexString(cmdExe.mOutput));
        }
    }
}
