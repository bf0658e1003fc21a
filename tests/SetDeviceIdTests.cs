using System;
using System.IO;
using System.Linq;
using SybeRex;
using Xunit;

namespace OneStopProgrammer.Tests
{
    /// <summary>
    /// Runs the built SetDeviceID program with its three arguments, as its users do.
    /// </summary>
    public class SetDeviceIdTests
    {
        // The placeholder ABC123BACH stands as hex text in the third record, after two others,
        // as in a firmware file.
        const string HexFile =
            ":020000040800F2\n" +
            ":10000000000102030405060708090A0B0C0D0E0F78\n" +
            ":10001000001141424331323342414348223344556E\n" +
            ":00000001FF\n";

        readonly string mDir = Directory.CreateTempSubdirectory().FullName;

        string RunSetDeviceId(string arguments)
        {
            var cmdExe = new CommandExecutor("dotnet", "SetDeviceID.dll " + arguments, AppContext.BaseDirectory);
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.Run();
            return cmdExe.mOutput;
        }

        [Fact]
        public void WritesTheIdOverThePlaceholderWithRightChecksums()
        {
            File.WriteAllText(Path.Combine(mDir, "in.hex"), HexFile);

            RunSetDeviceId($"\"{mDir}/in.hex\" AB125000A1 \"{mDir}/out.hex\"");

            string[] lines = File.ReadAllLines(Path.Combine(mDir, "out.hex"));
            Assert.Equal(4, lines.Length);
            Assert.StartsWith(":1000100000114142313235303030413122334455", lines[2]);
            foreach (string line in lines)
            {
                // The bytes of a record, its checksum included, add up to 0 in the low 8 bits.
                Assert.Equal(0, SybeRex.String.HexStringToBytes(line.Substring(1)).Sum(b => b) & 0xFF);
            }
        }

        [Fact]
        public void WritesTheIdInTheFirstRecord()
        {
            File.WriteAllText(Path.Combine(mDir, "in.hex"), HexFile.Substring(HexFile.IndexOf(":1000100")));

            RunSetDeviceId($"\"{mDir}/in.hex\" AB125000A1 \"{mDir}/out.hex\"");

            Assert.Equal(":1000100000114142313235303030413122334455C4", File.ReadAllLines(Path.Combine(mDir, "out.hex"))[0]);
        }

        [Fact]
        public void WritesNoFileWithoutThePlaceholderOrForAnIdOfAnotherLength()
        {
            File.WriteAllText(Path.Combine(mDir, "in.hex"), HexFile.Replace("4142433132334241", "0000000000000000"));

            // The program ran: it prints 41 and 0A first.
            Assert.StartsWith("41", RunSetDeviceId($"\"{mDir}/in.hex\" AB125000A1 \"{mDir}/out.hex\""));
            Assert.False(File.Exists(Path.Combine(mDir, "out.hex")));

            // The ID is written over the placeholder in place, so it must be as long.
            File.WriteAllText(Path.Combine(mDir, "in.hex"), HexFile);
            RunSetDeviceId($"\"{mDir}/in.hex\" AB1250 \"{mDir}/out.hex\"");
            Assert.False(File.Exists(Path.Combine(mDir, "out.hex")));
        }

        [Fact]
        public void PrintsTheUsageForTwoArguments()
        {
            Assert.Contains("Usage: SetDeviceID <HexFile> <DeviceID> <OutFile>", RunSetDeviceId("in.hex AB125000A1"));
        }
    }
}
