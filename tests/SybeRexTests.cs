/*
 * Checks the SybeRex hex and text conversions and CommandExecutor. CommandExecutor starts a
 * process, collects its redirected output and error text, and keeps the exit code.
 */
using System;
using SybeRex;
using Xunit;

namespace OneStopProgrammer.Tests
{
    public class SybeRexTests
    {
        [Fact]
        public void StringConvertsBetweenTextHexAndBytes()
        {
            // Each character becomes its byte as two uppercase hex digits: A is 41, B is 42 and 1
            // is 31.
            Assert.Equal("414231", SybeRex.String.StringToHexString("AB1"));
            Assert.Equal("AB1", SybeRex.String.HexStringToString("41-42-31"));
            Assert.Equal(new byte[] { 0x1F, 0xA0 }, SybeRex.String.HexStringToBytes("1Fa0"));
            Assert.Equal("1FA0", SybeRex.String.BytesToHexString(new byte[] { 0x1F, 0xA0 }));
            Assert.Equal("0A", SybeRex.String.ByteToHexString(10));
            Assert.Equal(0x1F, SybeRex.String.HexStringToByte("1f"));
            // Leading zeros and an odd digit count are accepted here: 0001A is 0x1A, which is 26.
            Assert.Equal(26, SybeRex.String.HexStringToInt32("0001A"));
        }

        [Fact]
        public void StringRefusesAnOddLengthHexString()
        {
            Assert.Throws<Exception>(() => SybeRex.String.HexStringToBytes("ABC"));
        }

        [Fact]
        public void ReplaceAtPositionKeepsTheLength()
        {
            // Two characters from index 2 are overwritten, so the result keeps six characters.
            Assert.Equal("ABxyEF", SybeRex.String.ReplaceAtPosition("ABCDEF", 2, "xy"));
        }

        [Fact]
        public void CommandExecutorCapturesOutputErrorAndExitCode()
        {
            var cmdExe = new CommandExecutor("sh", "-c \"echo out; echo err >&2; exit 3\"", null);
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.EnableRedirectStandardError();

            Assert.Equal(3, cmdExe.Run());
            Assert.Equal("out\n", cmdExe.mOutput);
            Assert.Equal("err\n", cmdExe.mError);
            Assert.Equal(3, cmdExe.mExitCode);
        }

        [Fact]
        public void CommandExecutorReturnsWhenTheErrorOutputFillsItsPipe()
        {
            // 200000 bytes of error output come before any standard output.
            var cmdExe = new CommandExecutor("sh", "-c \"head -c 200000 /dev/zero >&2; echo out\"", null);
            // With both streams redirected, the child blocks once its unread error pipe is full
            // and would never reach echo out. Run returning within 30 seconds therefore shows that
            // error text is read while output is awaited.
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.EnableRedirectStandardError();

            var run = System.Threading.Tasks.Task.Run(() => cmdExe.Run());
            Assert.True(run.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal("out\n", cmdExe.mOutput);
            Assert.Equal(200000, cmdExe.mError.Length);
        }
    }
}
