/*
 * Programs a device with two external command-line tools started through CommandExecutor: one
 * handles the MCU firmware and the device-ID memory, the other the Bluetooth firmware. Each step
 * points a tool at a command file or hex file, runs it, and judges success by the exit code or the
 * output text. Both flows read the ID slot at 0803FC00 before flashing, then write the ID from the
 * window's ID text block and report through MainWindow. Tool paths come from stored settings, a
 * default install path or a file picker. Programming output is appended to a per-device log.
 */
using SybeRex;
using OneStopProgrammer.SybeRex;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace OneStopProgrammer
{
    /// <summary>
    /// Runs the programming sequences on a worker thread. Every UI change is posted with
    /// win.Dispatcher.BeginInvoke, so it runs later on the UI thread in posting order, and this
    /// thread does not wait for it; only the manual flow waits for the ID write.
    /// </summary>
    public class ThreadWork
    {
        /// <summary>
        /// Number shown in the auto flow's detection message. It advances at the end of each auto
        /// run that no failure cuts short, including runs the user cancelled.
        /// </summary>
        static int devNum;

        /// <summary>
        /// Manual flow: check the ID slot, flash the MCU firmware, write the ID, optionally flash
        /// Bluetooth, then report success and print the barcode. An exception fails the run.
        /// </summary>
        public static void ThreadFunction_Normal(MainWindow win, string deviceId, string deviceType, string firmwarePath, string bluetoothPath)
        {
            // Wraps the window's status box, and every write through it below is posted to the UI
            // thread with the Dispatcher.
            var trace = new MyTraceListener(win.textBoxStatus);

            try
            {
                var skipFirmware = false;

                // DeviceID 쓰여진 상태를 확인한다.
                var state = CheckDeviceId();
                // CheckDeviceId returns exactly "empty", "occupied-<id>" or "error", and an empty
                // slot goes straight on to flashing.
                if (state == "empty")
                {   // 비어있다.
                }
                else if (state.Contains("occupied"))
                {   // DeviceID가 쓰여져 있다.
                    // The stored ID follows the first '-': for "occupied-0123456789", IndexOf
                    // gives 8 and the substring starts at 9.
                    var writtenDevId = state.Substring(state.IndexOf('-') + 1);
                    // The question box is shown from this worker thread and blocks it until the
                    // user answers.
                    var res = OneStopProgrammer.SybeRex.MessageBox.YesNo($"DeviceId : {writtenDevId} already exist. \r\nDo you want to overwrite?", "One-Stop Programmer");
                    if (res == MessageBoxResult.Yes)
                    { // continue
                    }
                    else
                    { // cancel
                        // Reports a cancel without a message. skipFirmware then skips flashing and
                        // the ID write, yet the Bluetooth step below still runs when a path was
                        // given.
                        win.Dispatcher.BeginInvoke((Action)(() => { win.OnProgramFailedNoMsg(); }));
                        skipFirmware = true;
                    }
                }
                else
                {   // "error": whether an ID is written is unknown.
                    // "error" comes from a missing programmer path or a positive exit code, and in
                    // the second case CheckDeviceId has already shown the tool output.
                    win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                    return;
                }

                if (!skipFirmware)
                {
                    // DoProgramFirmware repeats the connection check and shows its own error box
                    // when the tool reports a positive exit code.
                    if (!DoProgramFirmware(deviceId, firmwarePath)) // Write Firmware (MCU)
                    {
                        win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                        return;
                    }
                    else
                    {
                        win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("MCU firmware, successfully prorammed.")));
                    }

                    win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("Writing DeviceId in progress...")));
                    // WriteDeviceId must run on the UI thread because it reads textBlockDeviceID.
                    // Invoke at Normal priority runs it after the posts above and waits for its
                    // result, so a failed write fails the run.
                    if (!win.Dispatcher.Invoke(() => ThreadWork.WriteDeviceId(win), DispatcherPriority.Normal))
                    {
                        win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(bluetoothPath))
                { // Write Bluetooth
                    if (OneStopProgrammer.SybeRex.MessageBox.YesNo("Are you ready to program a bluetooth firmware?", "One-Stop Programmer")
                        == MessageBoxResult.Yes)
                    {
                        win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("Bluetooth firmware programming in progress...")));

                        // DoProgramBluetooth shows no error box of its own, and its tool output
                        // goes to the device log.
                        if (!DoProgramBluetooth(win, deviceId, bluetoothPath))
                        {
                            win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                            return;
                        }
                        else
                        {
                            win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("Bluetooth firmware, successfully programmed.")));
                        }
                    }
                    else
                    {
                        // Answering No fails the whole run even when the MCU steps have already
                        // succeeded, and no barcode is printed.
                        win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                        return;
                    }
                }

                // A declined overwrite was reported as cancelled above; it gets no success and no
                // barcode.
                if (skipFirmware)
                    return;

                // These are posted in this order, so the UI thread reports success before it
                // prints the barcode.
                win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramSuccessful()));
                win.Dispatcher.BeginInvoke((Action)(() => win.PrintBarcode(deviceId)));
            }
            catch (Exception e)
            {
                // Exceptions from posted actions are not caught here, because they run later on
                // the UI thread. Dispatcher.Invoke above does rethrow its delegate's exception
                // into this block.
                Debug.WriteLine(e.Message);
                win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
            }
        }

        /// <summary>
        /// Unattended flow for one detected device: check the connection and show a self-closing
        /// notice, check the ID slot, flash the MCU and queue the ID write. It then reports success
        /// without a message, prints the barcode and announces the wait for the next device. It has
        /// no Bluetooth step.
        /// </summary>
        public static void ThreadFunction_Auto(MainWindow win, string deviceId, string firmwarePath)
        {
            var trace = new MyTraceListener(win.textBoxStatus);
            // Set when the user declines an overwrite. The try block then ends normally, so the
            // waiting message and devNum++ still happen while success and barcode are skipped.
            var cancelled = false;

            try
            {
                // firmware programmer 및 firmware의 사용 가능 확인
                if (CheckFirmware())
                {
                    win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("Device #" + devNum.ToString()
                        + " detected. Firmware programming in progress...")));
                    AutoClosingMessageBox.Show("Firmware programming in progress...", "OneStopProgrammer", 3000);
                }
                else
                {
                    // CheckFirmware has already shown the specific connection error, or it
                    // returned quietly because no programmer path was found.
                    win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                    return;
                }

                // DeviceID 쓰여진 상태를 확인한다.
                var state = CheckDeviceId();
                if (state == "empty")
                {   // 비어있다.
                }
                else if (state.Contains("occupied"))
                {   // DeviceID가 쓰여져 있다.
                    var writtenDevId = state.Substring(state.IndexOf('-') + 1);
                    var res = OneStopProgrammer.SybeRex.MessageBox.YesNo($"DeviceID : {writtenDevId} is already written in the memory. \r\nDo you want to overwrite?", "One-Stop Programmer");
                    if (res == MessageBoxResult.Yes)
                    { // continue
                    }
                    else
                    { // cancel
                        win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailedNoMsg()));

                        AutoClosingMessageBox.Show("Firmware programming is cancelled by user.\r\nWaiting for next device...", "OneStopProgrammer", 7000);
                        cancelled = true;
                    }
                }
                else
                {   // "error": whether an ID is written is unknown.
                    win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                    return;
                }

                if (!cancelled)
                {
                    // The connection check runs a second time here, because DoProgramFirmware
                    // calls CheckFirmware itself.
                    if (!DoProgramFirmware(deviceId, firmwarePath))
                    {
                        win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                        return;
                    }
                    else
                    {
                        win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("MCU firmware, successfully prorammed.")));
                    }

                    win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("Writing DeviceId in progress...")));
                    // This is only posted, not awaited, so it runs on the UI thread after the two
                    // trace lines above and before the success report posted below.
                    win.Dispatcher.BeginInvoke((Action)(() => ThreadWork.WriteDeviceId(win)));
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramFailed()));
                // Returning here skips the waiting message and devNum++, so the next device gets
                // the same number.
                return;
            }

            if (!cancelled)
            {
                win.Dispatcher.BeginInvoke((Action)(() => win.OnProgramSuccessfulNoMsg()));
                win.Dispatcher.BeginInvoke((Action)(() => win.PrintBarcode(deviceId)));
            }

            win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("Waiting for next device..")));
            devNum++;
        }

        // firmware programmer 및 firmware의 사용 가능 확인
        public static bool CheckFirmware()
        {
            // When no programmer path is found, including a cancelled file picker, this returns
            // false without a message.
            var firmwareProgrammer = GetFirmwareProgrammer();
            if (string.IsNullOrEmpty(firmwareProgrammer))
            {
                return false;
            }

            // The quotes keep a base directory that contains spaces together as one argument.
            CommandExecutor cmdExe = new CommandExecutor(firmwareProgrammer, "-CommandFile \"" + SybeRex.Module.GetCurrentModuleFilePath() + "ConnectCheck.txt\"", ".");
            cmdExe.EnableRedirectStandardError();
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.Run();

            string result = cmdExe.mOutput;

            // Only the output text decides here. The first matching phrase shows its error and
            // returns false, and output with none of the three phrases counts as connected
            // whatever the exit code.
            if (result.Contains("Cannot connect to target"))
            {
                OneStopProgrammer.SybeRex.MessageBox.Error("Device is not connected", "Firmware Programmer");
                Debug.WriteLine(false);
                return false;
            }
            else if (result.Contains("Cannot connect to J-Link"))
            {
                OneStopProgrammer.SybeRex.MessageBox.Error("Cannot connect to J-Link", "Firmware Programmer");
                Debug.WriteLine(false);
                return false;
            }
            else if (result.Contains("Failed to attach to CPU"))
            {
                OneStopProgrammer.SybeRex.MessageBox.Error("Failed to attach to CPU", "Firmware Programmer");
                Debug.WriteLine(false);
                return false;
            }
            Debug.WriteLine(true);
            return true;
        }


        // DeviceID 쓰여진 상태를 확인한다.
        public static string CheckDeviceId()
        {
            var firmwareProgrammer = GetFirmwareProgrammer();
            if (string.IsNullOrEmpty(firmwareProgrammer))
            {
                return "error";
            }

            CommandExecutor cmdExe = new CommandExecutor(firmwareProgrammer, "-CommandFile \"" + SybeRex.Module.GetCurrentModuleFilePath() + "CheckDeviceID.txt\"", ".");
            cmdExe.EnableRedirectStandardError();
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.Run();

            // Only a positive exit code counts as failure, and the whole tool output is shown as
            // the error text.
            if (cmdExe.mExitCode > 0)
            {
                OneStopProgrammer.SybeRex.MessageBox.Error(cmdExe.mOutput, "Firmware Programmer");
                return "error";
            }

            var Output = cmdExe.mOutput;
            // Spaces are removed so the memory dump line can be matched as one unbroken string.
            var noSpaceOutput = Output.Replace(" ", "");
            Debug.WriteLine(Output);

            // The slot counts as empty only when the ten bytes at 0803FC00 all read FF.
            if (noSpaceOutput.Contains("0803FC00=FFFFFFFFFFFFFFFFFFFF"))
            {
                return "empty";
            }
            else
            {
                var lookFor = "0803FC00=";
                // Start index Length − 1 with count Length searches the whole string backwards, so
                // the last "0803FC00=" in the output is the one used.
                int index = noSpaceOutput.LastIndexOf(lookFor, noSpaceOutput.Length - 1, noSpaceOutput.Length);
                // The 39-character slice starts with the 9-character "0803FC00=", which leaves 30
                // characters, and the last 10 of those are returned as the ID.
                var devStr = noSpaceOutput.Substring(index, 39);
                var devId = devStr.Substring(devStr.Length - 10);
                Debug.WriteLine("Mem Written DeviceId : " + devId);
                return $"occupied-{devId}";
            }
        }

        /// <summary>
        /// Returns false with no message when no programmer path is found. Otherwise it rebuilds
        /// the command file from the window's current ID before each tool run, and a positive exit
        /// code shows the tool output.
        /// </summary>
        public static bool WriteDeviceId(MainWindow win)
        {
            var firmwareProgrammer = GetFirmwareProgrammer();
            if (string.IsNullOrEmpty(firmwareProgrammer))
            {
                return false;
            }

            FileWrite(win);

            Thread.Sleep(500);

            CommandExecutor cmdExe = new CommandExecutor(firmwareProgrammer, "-CommandFile \"" + SybeRex.Module.GetCurrentModuleFilePath() + "WriteDeviceID.txt\"", ".");
            cmdExe.EnableRedirectStandardError();
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.Run();

            Debug.WriteLine(cmdExe.mOutput);

            if (cmdExe.mExitCode > 0)
            {
                OneStopProgrammer.SybeRex.MessageBox.Error(cmdExe.mOutput, "Firmware Programmer");
                return false;
            }

            return true;
        }

        // File.Write에서 사용하는 명령어 텍스트파일 생성
        public static bool FileWrite(MainWindow win)
        {
            // Each byte of the ID text becomes two uppercase hex digits, so "A1" gives "4131". The
            // Substring calls below need at least 20 digits (10 bytes), throw on a shorter ID and
            // ignore digits past 20.
            string hexStr = getHex(win.textBlockDeviceID.Text).Trim();

            if (hexStr == null)
            {
                Debug.WriteLine(false);
                return false;
            }

            // The 4, 8 and 8 digit pieces are 2, 4 and 4 bytes, matching the spacing of 0803FC00,
            // 0803FC02 and 0803FC06. Together they span 0803FC00–0803FC09, the range the script
            // erases.
            string pt1 = hexStr.Substring(0, 4);
            string pt2 = hexStr.Substring(4, 8);
            string pt3 = hexStr.Substring(12, 8);

            string path = SybeRex.Module.GetCurrentModuleFilePath() + "WriteDeviceID.txt";
            
            if (File.Exists(path))
            {
                // Emptying the file matters because FileMode.OpenOrCreate does not truncate, so a
                // shorter script would leave old text at its end.
                File.WriteAllText(path, null);
            }

            FileStream fs = new FileStream(path, FileMode.OpenOrCreate);
            StreamWriter sw = new StreamWriter(fs);

            sw.WriteLine("usb");
            sw.WriteLine("device stm32l431cc");
            sw.WriteLine("si 1");
            sw.WriteLine("speed 4000");
            sw.WriteLine("mem 0803FC00 A");
            sw.WriteLine("r");
            sw.WriteLine("erase 0803FC00 0803FC09");
            sw.WriteLine("h");
            sw.WriteLine("be");
            sw.WriteLine("w2 0803FC00 " + pt1);
            sw.WriteLine("w4 0803FC02 " + pt2);
            sw.WriteLine("w4 0803FC06 " + pt3);
            sw.WriteLine("mem 0803FC00 A");
            sw.WriteLine("le");
            sw.WriteLine("g");
            sw.WriteLine("r");
            sw.Write("qc");

            // Closing the writer flushes the script to disk before WriteDeviceId runs the tool on
            // it.
            sw.Close();
            fs.Close();

            return true;
        }

        // Hex 문자열 변환
        public static string getHex(string strData)
        {
            // Empty input gives an empty string.
            string hex = "";
            byte[] asciiBytes = System.Text.Encoding.Default.GetBytes(strData);

            foreach (byte b in asciiBytes)
            {
                hex += string.Format("{0:X2}", b);
            }

            Debug.WriteLine("DeviceID in hex : " + hex);

            return hex;
        }

        // Firmware Programming
        public static bool DoProgramFirmware(string deviceId, string firmwarePath)
        {
            var firmwareProgrammer = GetFirmwareProgrammer();
            if (string.IsNullOrEmpty(firmwareProgrammer))
            {
                return false;
            }

            // firmware programmer 및 firmware의 사용 가능 확인
            if (!CheckFirmware())
            {
                return false;
            }
            // firmwarePath is handed to the tool as its command file, together with a fixed target
            // device name.
            CommandExecutor cmdExe = new CommandExecutor(firmwareProgrammer,
                           "-device " + "STM32L431CC"
                           + " -CommandFile \"" + firmwarePath + "\"", ".");
            cmdExe.EnableRedirectStandardError();
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.Run();

            // The log is appended before the exit code is checked, so failed runs are logged as
            // well.
            WriteLog(deviceId, cmdExe.mOutput);

            Debug.WriteLine(cmdExe.mOutput);

            if (cmdExe.mExitCode > 0)
            {
                OneStopProgrammer.SybeRex.MessageBox.Error(cmdExe.mOutput, "Firmware Programmer");
                return false;
            }

            return true;
        }

        // Bluetooth Programming
        public static bool DoProgramBluetooth(MainWindow win, string deviceId, string bluetoothPath)
        {
            var trace = new MyTraceListener(win.textBoxStatus);

            var firmwareProgrammer = GetBluetoothProgrammer();
            if (string.IsNullOrEmpty(firmwareProgrammer))
            {
                return false;
            }

            // The ID is patched into the loaded hex data, which is saved as bluetooth.hex in the
            // application directory and programmed from there. If either step fails, this returns
            // false before the tool runs.
            IntelHexFile ihFile = new IntelHexFile(bluetoothPath);
            if (!ihFile.ReplaceDeviceID(deviceId))
            {
                return false;
            }
            string hexFile = SybeRex.Module.GetCurrentModuleFilePath() + "bluetooth.hex";
            if (!ihFile.SaveFile(hexFile))
            {
                return false;
            }

            CommandExecutor cmdExe = new CommandExecutor(firmwareProgrammer,
                           "-f nrf52 --program \"" + hexFile
                           + "\" --chiperase --verify", ".");
            cmdExe.EnableRedirectStandardError();
            cmdExe.EnableRedirectStandardOutput();
            cmdExe.Run();

            // This text only adds a status line, and the exit code below decides success.
            if (cmdExe.mOutput.Contains("Program file - Done programming"))
            {
                win.Dispatcher.BeginInvoke((Action)(() => trace.WriteLine("Program file - Done programming")));
            }

            WriteLog(deviceId, cmdExe.mOutput);

            if (cmdExe.mExitCode > 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Lookup order: the stored FirmwareProgrammer path if that file exists, otherwise the
        /// default install path (saved when found), otherwise the file picker. A stored path that
        /// no longer exists goes straight to the picker without trying the default.
        /// </summary>
        public static string GetFirmwareProgrammer()
        {
            var programmerPath = OspReg.GetString("FirmwareProgrammer");
            if (string.IsNullOrEmpty(programmerPath))
            {
                // Default Location
                programmerPath = @"C:\Program Files (x86)\SEGGER\JLink\JLink.exe";
                if (File.Exists(programmerPath))
                {
                    OspReg.SetString("FirmwareProgrammer", programmerPath);
                    return programmerPath;
                }
                else
                {
                    return FindProgrammer("Firmware Programmer", "FirmwareProgrammer");
                }
            }
            else
            {
                if (File.Exists(programmerPath))  
                {
                    return programmerPath;
                }
                else
                {
                    return FindProgrammer("Firmware Programmer", "FirmwareProgrammer");
                }
            }
        }

        /// <summary>
        /// Same lookup as GetFirmwareProgrammer, under the BluetoothProgrammer key and with its own
        /// default path.
        /// </summary>
        public static string GetBluetoothProgrammer()
        {
            var programmerPath = OspReg.GetString("BluetoothProgrammer");
            if (string.IsNullOrEmpty(programmerPath))
            {
                // Default Location
                programmerPath = @"C:\Program Files (x86)\Nordic Semiconductor\nrf-command-line-tools\bin\nrfjprog.exe";
                if (File.Exists(programmerPath))
                {
                    OspReg.SetString("BluetoothProgrammer", programmerPath);
                    return programmerPath;
                }
                else
                {
                    return FindProgrammer("Bluetooth Programmer", "BluetoothProgrammer");
                }
            }
            else
            {
                if (File.Exists(programmerPath)) 
                {
                    return programmerPath;
                }
                else
                {
                    return FindProgrammer("Bluetooth Programmer", "BluetoothProgrammer");
                }
            }
        }

        /// <summary>
        /// The chosen file is stored under regKeyName, so later lookups skip the picker while that
        /// file exists. Cancelling returns null, which callers treat as a failed step.
        /// </summary>
        public static string FindProgrammer(string dialogTitle, string regKeyName)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = dialogTitle;
            dlg.Multiselect = false;
            dlg.Filter = "Exe files (*.exe)|*.exe|All files (*.*)|*.*";
            if (dlg.ShowDialog() == true)
            {
                var pgmPath = dlg.FileName;
                OspReg.SetString(regKeyName, pgmPath);
                return pgmPath;
            }

            return null;
        }

        /// <summary>
        /// Appends a separator line and the tool output to logs\&lt;deviceId&gt;.log in the
        /// application directory, creating the folder when needed. Any error only reaches debug
        /// output, so logging never fails a programming run.
        /// </summary>
        public static void WriteLog(string deviceId, string logString)
        {
            try
            {
                string folderPath = SybeRex.Module.GetCurrentModuleFilePath() + "logs";
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                var logPath = folderPath + "\\" + deviceId + ".log";

                File.AppendAllText(logPath, "\n================================================\n");
                File.AppendAllText(logPath, logString);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }
    }
}
