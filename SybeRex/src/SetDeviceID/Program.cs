/*
 * Command-line tool that loads an Intel HEX file, swaps in the given device ID and writes the
 * result to a second path.
 */
using System;
using OneStopProgrammer;

namespace SetDeviceID
{
    class Program
    {
        static void Main(string[] args)
        {
            // These lines print 41 and 0A, the two values in two-digit uppercase hex, before any
            // argument is checked.
            byte ABC = 65;
            byte SybeRex = 10;
            Console.WriteLine(ABC.ToString("X2"));
            Console.WriteLine(SybeRex.ToString("X2"));

            if (args.Length != 3)
            {
                Console.WriteLine("Usage: SetDeviceID <HexFile> <DeviceID> <OutFile>");
            }
            else
            {
                var intelHexFile = new IntelHexFile(args[0]);
                // The output file is written only if the ID was patched; failures show only in
                // debug output.
                if (intelHexFile.ReplaceDeviceID(args[1]))
                {
                    intelHexFile.SaveFile(args[2]);
                }
            }
        }
    }
}
