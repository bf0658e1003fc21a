/*
 * Drives a device-programming station: it builds a device ID from a two-character signature, the
 * device type, a two-digit year and a five-digit hex index, records it in the Devices table and
 * starts a worker thread from ThreadWork to flash the firmware. A Start click first asks
 * ThreadWork.CheckFirmware whether a device is present, then runs one pass in manual mode or
 * repeated blocking passes in auto mode. The OnProgram* methods end a pass: success advances the
 * index, failure deletes the inserted row, and both re-enable the Start button. mDeviceIndex,
 * mYearShort and mDeviceFieldsChanged are shared by all these steps, and settings are restored on
 * load and saved on close through OspReg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using OneStopProgrammer.SybeRex;
using OneStopProgrammer.ViewModels;
using RenneRa;
using System.Printing;
using System.Windows.Threading;
using MessageBox = OneStopProgrammer.SybeRex.MessageBox;
using String = OneStopProgrammer.SybeRex.String;
namespace OneStopProgrammer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private Types
        #endregion

        #region Private Constants
        #endregion

        #region Private Fields
        /// <summary>
        /// Sequence number shown as five hex digits at the end of the device ID, e.g. 10 becomes
        /// "0000A"; it restarts at 1 when the year changes.
        /// </summary>
        private int            mDeviceIndex;

        /// <summary>
        /// Last two digits of the year in use, compared by setYearString against the clock to
        /// detect a new year.
        /// </summary>
        private int            mYearShort;

        /// <summary>
        /// Set when the signature or device type is edited, so the next programming pass recomputes
        /// the index from the database before inserting.
        /// </summary>
        private bool           mDeviceFieldsChanged;
        private MainWindowViewModel mMainWindowViewModel;

        private string         mFilePathFirmware  = "";
        private string         mFilePathBluetooth = "";
        #endregion

        #region Private Delegates
        #endregion

        #region Public Classes
        #endregion

        #region Public Methods
        /// <summary>
        /// setYearString runs before the view model exists and before Window_Loaded, which then
        /// overwrites the year and index with the stored values.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            mDeviceFieldsChanged = false;

            setYearString();

            mMainWindowViewModel = new MainWindowViewModel();

            DataContext = mMainWindowViewModel;
        }

        /// <summary>
        /// The ID is rebuilt here from the current controls, so a year rollover found by
        /// setYearString (index back to 1) takes effect before the row is inserted.
        /// </summary>
        private void buttonStartToProgram_Click(object sender, RoutedEventArgs e)
        {
            MyTraceListener debugOut = new MyTraceListener(textBoxStatus);
            setYearString();
            textBlockDeviceID.Text = textBoxSignature.Text + comboBoxDeviceType.Text + textBlockYearString.Text + textBlockDeviceIndex.Text;
            bool isConnectSafeTag = ThreadWork.CheckFirmware();
            if (checkAuto.IsChecked == false)
            {
                if (isConnectSafeTag)
                {
                    startToProgram();
                }
                else
                {
                    debugOut.WriteLine("No device connected. Stopping firmware programming.");
                }
            }
            else
            {
                // In auto mode a pass runs only with a device connected and blocks until its
                // worker thread ends; the click is then posted again behind the worker's updates,
                // so the handler keeps repeating for as long as CheckFirmware reports a device.
                if (!isConnectSafeTag)
                {
                    debugOut.WriteLine("No device connected. Stopping firmware programming.");
                }
                else
                {
                    startToProgramLoop();
                    Dispatcher.BeginInvoke((Action)(() => buttonStartToProgram.RaiseEvent(new RoutedEventArgs(Button.ClickEvent))));
                }
            }

        }


        /// <summary>
        /// Manual pass: insert the Devices row first, and only if that succeeds start the worker;
        /// the Start button stays disabled until an OnProgram* method re-enables it.
        /// </summary>
        public void startToProgram()
        {
            MyTraceListener debugOut = new MyTraceListener(textBoxStatus);

            // After a signature or type edit, the stored index may belong to another prefix, so
            // continue from the highest ID already in the database for the new prefix.
            if (mDeviceFieldsChanged)
            {
                // Re-allocate DeviceID
                reallocateDeviceID();

                // Reset device ID
                resetDeviceID();

                mDeviceFieldsChanged = false;
            }
            
            
            // A failed insert (for instance an ID already in the table) moves the index past the
            // database maximum, so the next click tries a fresh ID.
            if (!InsertRowIntoTableDevices())
            {
                MessageBox.Error("Can't insert a row into 'Devices' table for " + textBlockDeviceID.Text + ".");
                debugOut.WriteLine("Can't insert a row into 'Devices' table for " + textBlockDeviceID.Text + ".");

                // Re-allocate DeviceID
                reallocateDeviceID();

                // Reset device ID
                resetDeviceID();
            }
            else
            {
                // Its result is not checked; the pass goes on whether or not the SkDevice row was
                // added.
                InsertTableSkDevice();
                
                buttonStartToProgram.IsEnabled = false;
                
                // ID and type are copied into locals before the thread starts, so the worker
                // receives plain strings and does not read the WPF controls from another thread.
                string deviceId = textBlockDeviceID.Text;
                string deviceType = comboBoxDeviceType.Text;
                Thread newThread = new Thread(() => ThreadWork.ThreadFunction_Normal(this, deviceId, deviceType, mFilePathFirmware, mFilePathBluetooth));
                newThread.Start();

                Debug.WriteLine("DeviceID : " + deviceId);

                ThreadWork.getHex(deviceId);
            }
        }

        /// <summary>
        /// Auto pass: same insert logic as startToProgram but without an error dialog, so a
        /// repeating loop is not stopped by a modal box; only the firmware path goes to the worker.
        /// </summary>
        public void startToProgramLoop()
        {
            MyTraceListener debugOut = new MyTraceListener(textBoxStatus);

            if (mDeviceFieldsChanged)
            {
                // Re-allocate DeviceID
                reallocateDeviceID();

                // Reset device ID
                resetDeviceID();

                mDeviceFieldsChanged = false;
            }

            if (!InsertRowIntoTableDevices())
            {
                debugOut.WriteLine("Can't insert a row into 'Devices' table for " + textBlockDeviceID.Text + ".");

                // Re-allocate DeviceID
                reallocateDeviceID();

                // Reset device ID
                resetDeviceID();
            }
            else
            {
                buttonStartToProgram.IsEnabled = false;
                string deviceId   = textBlockDeviceID.Text;
                string deviceType = comboBoxDeviceType.Text;
                Thread newThread = new Thread(() => ThreadWork.ThreadFunction_Auto(this, deviceId, mFilePathFirmware));
                
                newThread.Start();
                // Join blocks the UI thread until the worker ends, which is what lets the click
                // handler post the next auto pass only after this one is over.
                newThread.Join();
                Debug.WriteLine("DeviceID : " + deviceId);
                ThreadWork.getHex(deviceId);
            }
        }

        /// <summary>
        /// Builds a label command that starts with ^XA and ends with ^XZ, holding one barcode field
        /// whose data is LabelData's result, and sends it as raw text to a fixed queue on a print
        /// server.
        /// </summary>
        public void PrintBarcode(string deviceId)
        {
            AutoClosingMessageBox.Show("Printing Barcode...", "OneStopProgrammer", 3000);
            string strSend = string.Empty;
            string strLocalIP = @"\\172.30.1.13";
            deviceId = LabelData(deviceId);
            strSend = "^XA";
            strSend +="\r\n^FO0,30,BY1^BCN,50,Y,N,A^FD" + deviceId + "^FS";
            strSend += "\r\n^XZ";

            PrintDialog dialog = new PrintDialog();

            try
            {
                // Creating the print server or queue throws if either cannot be reached; the catch
                // below reports that as a missing printer.
                dialog.PrintQueue = new PrintQueue(new PrintServer(strLocalIP), "ZDesigner ZD230-203dpi ZPL");

                if (!RawPrinterHelper.SendStringToPrinter(dialog.PrintQueue.FullName, strSend))
                {
                    MessageBox.Error("Error");
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                MessageBox.Error("Cannot find printer");
            }
        }

        /// <summary>
        /// Returns the last entry of the host's address list as text; an empty list makes the index
        /// -1 and throws.
        /// </summary>
        public static string GetLocalIP()
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            string stringLocalIP = string.Empty;
            IPAddress[] outAddress = host.AddressList;
            stringLocalIP = outAddress[outAddress.Length - 1].ToString();
            return stringLocalIP;
        }

        /// <summary>
        /// Prefixes the device ID with a model tag and a yyMMdd stamp, e.g. "C3-" + year + month +
        /// day + "-" + deviceId; if checkC15 is checked it wins over checkC3, and with neither
        /// checked the result is null.
        /// </summary>
        public string LabelData(string deviceId)
        {
            //date parsing
            string tday = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Debug.WriteLine("today : " + tday);
            // Splitting "yyyy-MM-dd HH:mm:ss" on '-' gives three parts: the year, the month, and
            // the day followed by the time, which is why the day is cut to its first two
            // characters.
            string[] tdays = tday.Split('-');
            string year = tdays[0].Substring(2, 2);
            string month = tdays[1];
            string date = tdays[2].Substring(0, 2);
            string deviceCode;
            if (checkC15.IsChecked == true)
            {
                deviceCode = "C1.5-" + year + month + date + "-" + deviceId;
                Debug.WriteLine("Barcode Id : " + deviceCode);
                return deviceCode;
            }
            else if (checkC3.IsChecked == true)
            {
                deviceCode = "C3-" + year + month + date + "-" + deviceId;
                Debug.WriteLine("Barcode Id : " + deviceCode);
                return deviceCode;
            }
            else
                return null;
            
        }

        /// <summary>
        /// Any exception, including a failed connection, is turned into false, which the callers
        /// treat like a rejected insert.
        /// </summary>
        public bool InsertRowIntoTableDevices()
        {
            // insert it into table
            try
            {
                TableDevices td = new TableDevices(ConfigData.ConnectionString);
                Debug.WriteLine("RenneRa, opened.");
                // In auto mode no Bluetooth file name is recorded, matching
                // ThreadWork.ThreadFunction_Auto, which receives only the firmware path.
                if(checkAuto.IsChecked == true)
                {
                    return td.InsertRow(textBlockDeviceID.Text, comboBoxDeviceType.Text, Path.GetFileNameWithoutExtension(mFilePathFirmware), null, comboBoxCompany.Text, comboBoxSite.Text) >= 0;
                }
                else
                {
                    return td.InsertRow(textBlockDeviceID.Text, comboBoxDeviceType.Text, Path.GetFileNameWithoutExtension(mFilePathFirmware), Path.GetFileNameWithoutExtension(mFilePathBluetooth), comboBoxCompany.Text, comboBoxSite.Text) >= 0;
                }
                
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds the current device ID to the SkDevice table, but only when the selected company
        /// appears in the company list fetched for one fixed user id; otherwise it returns false
        /// without inserting.
        /// </summary>
        public bool InsertTableSkDevice()
        {
            try
            {
                TableHandler th = new TableHandler(ConfigData.ConnectionString, "SkDevice");

                List<ColumnValue> list = new List<ColumnValue>();
                list.Add(new ColumnValue("deviceId", textBlockDeviceID.Text));

                Debug.WriteLine("RenneRa, opened");

                // 회사 목록을 받아와서 대상 회사인지 검사 
                DataConnection dc = new DataConnection(ConfigData.ConnectionString);
                // The connection is closed right after the query, before the insert, so only the
                // TableHandler is still in use afterwards.
                List<string> companyList = dc.QueryTable2("select company from usercompany where userid='sklink'");
                dc.Close();

                Debug.WriteLine("sklink company list: " + companyList?.ToString());

                if (companyList.Contains(comboBoxCompany.Text))
                    return th.InsertRow(list) >= 0;
                else
                {
                    Debug.WriteLine("지정 고객사 아님");
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }

        }
        /// <summary>
        /// Uses the first five characters of the current ID, the signature, type and year when the
        /// type is one character, followed by five '_' characters as the lookup pattern; the
        /// current ID must therefore have at least five characters.
        /// </summary>
        public void reallocateDeviceID()
        {
            TableDevices td = new TableDevices(ConfigData.ConnectionString);

            string deviceIdMax = td.GetMaxDeviceID(textBlockDeviceID.Text.Substring(0, 5) + "_____");

            if (string.IsNullOrEmpty(deviceIdMax))
            {
                mDeviceIndex = 1;
            }
            else
            {
                // The five characters after the prefix are read as hex, e.g. a maximum ending in
                // "0001F" gives 31, so the next index is 32.
                int deviceIndex = String.HexStringToInt32(deviceIdMax.Substring(5));

                mDeviceIndex = deviceIndex + 1;
            }
        }

        /// <summary>
        /// Advances the index so the next device gets the next ID, e.g. 31 becomes 32, shown as
        /// "00020", then rebuilds the ID and re-enables Start.
        /// </summary>
        public void OnProgramSuccessful()
        {
            MyTraceListener debugOut = new MyTraceListener(textBoxStatus);
            debugOut.WriteLine("Successfully programmed.");

            mDeviceIndex++;
            textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");

            // Reset device ID
            resetDeviceID();

            buttonStartToProgram.IsEnabled = true;
        }

        /// <summary>
        /// Auto-mode counterpart of OnProgramSuccessful: it shows a timed notice in place of a
        /// status line, then advances the index in the same way.
        /// </summary>
        public void OnProgramSuccessfulNoMsg()
        {
            AutoClosingMessageBox.Show("Waiting for next device...", "OneStopProgrammer", 7000);
            mDeviceIndex++;
            textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");

            // Reset device ID
            resetDeviceID();

            buttonStartToProgram.IsEnabled = true;
        }

        /// <summary>
        /// Removes the Devices row inserted for this ID so the same ID can be used again; the index
        /// is not advanced, so the retry reuses it.
        /// </summary>
        public void OnProgramFailed()
        {
            MyTraceListener debugOut = new MyTraceListener(textBoxStatus);

            debugOut.WriteLine("Can't be programmed properly.");

            string deviceIdFailed = textBlockDeviceID.Text;
            TableDevices td = new TableDevices(ConfigData.ConnectionString);

            td.DeleteRow(deviceIdFailed);

            buttonStartToProgram.IsEnabled = true;
        }

        /// <summary>
        /// Same cleanup as OnProgramFailed, with a cancellation message; it reads the ID from
        /// textBlockDeviceID, so that text must not change before this runs.
        /// </summary>
        public void OnProgramFailedNoMsg()
        {
            MyTraceListener debugOut = new MyTraceListener(textBoxStatus);

            debugOut.WriteLine("Firmware programming is cancelled by user.");

            string deviceIdFailed = textBlockDeviceID.Text;
            TableDevices td = new TableDevices(ConfigData.ConnectionString);

            td.DeleteRow(deviceIdFailed);

            buttonStartToProgram.IsEnabled = true;
        }

        #endregion

        #region Private Methods
        private void buttonFirmware_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Firmware File";

            openFileDialog.Multiselect = false;

            openFileDialog.Filter = "files (*.hex, *.txt)|*.hex;*.txt|All files (*.*)|*.*";

            // A cancelled dialog leaves the earlier firmware path unchanged, unlike the Bluetooth
            // picker, which clears its path.
            if (openFileDialog.ShowDialog() == true)
            {
                mFilePathFirmware = openFileDialog.FileName;

                textBlockFirmware.Text = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
            }
        }

        private void buttonBluetooth_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Bluetooth File";

            openFileDialog.Multiselect = false;

            openFileDialog.Filter = "Hex files (*.hex)|*.hex|All files (*.*)|*.*";

            // An invalid file keeps the previous selection, while cancelling clears the Bluetooth
            // path, so a pass can then run without a Bluetooth image.
            if (openFileDialog.ShowDialog() == true)
            {
                if (isValidBluetoothFirmware(openFileDialog.FileName))
                {
                    mFilePathBluetooth = openFileDialog.FileName;

                    textBlockBluetooth.Text = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                }
            } else
            {
                mFilePathBluetooth = "";
                textBlockBluetooth.Text = "";
            }
        }

        /// <summary>
        /// Accepts a file only if its text contains the placeholder ID "ABC123BACH" in the encoding
        /// produced by String.StringToHexString; a read error also counts as invalid.
        /// </summary>
        private bool isValidBluetoothFirmware(string filePathBluetooth)
        {
            try
            {
                string strHexStrFromFile = System.IO.File.ReadAllText(filePathBluetooth);

                if (strHexStrFromFile.IndexOf(String.StringToHexString("ABC123BACH")) < 0)
                {
                    MessageBox.Error("Default DeviceID (ABC123BACH), Not Found in '" + filePathBluetooth + "'");
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
        }

        private void textBoxSignature_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A complete two-character signature marks the fields as changed, so the next pass
            // recomputes the index for the new prefix.
            if (textBoxSignature.Text.Length == 2)
            {
                mDeviceFieldsChanged = true;

                resetDeviceID();
            }
            // 입력할 때 2글자가 넘어가는지 실시간 검사, 넘을 시 리턴.
            else if(textBoxSignature.Text.Length > 2)
            {
                string subStr = textBoxSignature.Text.Substring(0, 2);
                // Setting Text raises this handler again with length 2, and that second call marks
                // the change and rebuilds the ID.
                textBoxSignature.Text = subStr;
                return;
            }
        }

        /// <summary>
        /// The null checks allow calls made before the named controls are assigned, as can happen
        /// when a handler fires during InitializeComponent; in that case nothing is updated.
        /// </summary>
        private void resetDeviceID()
        {
            if (null == textBoxSignature)
            {
                return;
            }

            if (null == comboBoxDeviceType)
            {
                return;
            }

            if (null == textBlockYearString)
            {
                return;
            }
                
            if (null == textBlockDeviceIndex)
            {
                return;
            }

            try
            {
                // Rewriting the index text first keeps the shown index and the combined ID in step
                // with mDeviceIndex.
                textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");
                textBlockDeviceID.Text = textBoxSignature.Text
                                       + comboBoxDeviceType.Text
                                       + textBlockYearString.Text
                                       + textBlockDeviceIndex.Text;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Compares the clock's two-digit year with mYearShort and, only on a mismatch, restarts
        /// numbering at 1 and updates both year and index texts, e.g. a year of 7 is shown as "07".
        /// </summary>
        private void setYearString()
        {
            DateTime today = DateTime.Now;
            int      yearShort  = today.Year % 100;

            if (yearShort != mYearShort)
            {
                mYearShort = yearShort;

                mDeviceIndex = 1;

                textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");
                textBlockYearString.Text  = mYearShort.ToString("d2");
            }
        }

        private void comboBoxDeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void comboBoxDeviceType_DropDownClosed(object sender, EventArgs e)
        {
            // The flag is set before the null and empty checks, so even an empty selection makes
            // the next pass recompute the index.
            mDeviceFieldsChanged = true;
            if (null == comboBoxDeviceType)
            {
                return;
            }

            if (string.IsNullOrEmpty(comboBoxDeviceType.Text))
            {
                return;
            }

            resetDeviceID();
        }

        /// <summary>
        /// The company is set before ReloadSites so the site list belongs to it, and the site is
        /// set only after the reload; an exception skips every later step.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                textBoxSignature.Text      = OspReg.GetString ("ProgrammerSignature");
                // The stored device type is a list position, so it depends on the combo box items
                // keeping their order.
                comboBoxDeviceType.SelectedIndex = OspReg.GetDWord("DeviceType");

                mYearShort                 = OspReg.GetDWord  ("YearShort");
                textBlockYearString.Text   = mYearShort.ToString("d2");

                mDeviceIndex               = OspReg.GetDWord  ("DeviceIndex");
                textBlockDeviceIndex.Text  = mDeviceIndex.ToString("X5");

                mFilePathFirmware          = OspReg.GetString ("FirmwarePath");
                textBlockFirmware.Text     = Path.GetFileNameWithoutExtension(mFilePathFirmware);

                mFilePathBluetooth         = OspReg.GetString ("BluetoothPath");
                textBlockBluetooth.Text    = Path.GetFileNameWithoutExtension(mFilePathBluetooth);

                comboBoxCompany.Text       = OspReg.GetString ("Company");

                mMainWindowViewModel.ReloadSites(comboBoxCompany.Text);

                comboBoxSite.Text          = OspReg.GetString ("Site");

                resetDeviceID();
            }
            catch (Exception ee)
            {
                Debug.WriteLine(ee.Message);
            }
        }

        /// <summary>
        /// Saves the same keys that Window_Loaded reads, including the current index, so numbering
        /// resumes where it stopped.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                OspReg.SetString ("ProgrammerSignature", textBoxSignature.Text        );
                OspReg.SetDWord  ("DeviceType",          comboBoxDeviceType.SelectedIndex);
                OspReg.SetDWord  ("YearShort",           mYearShort              );
                OspReg.SetDWord  ("DeviceIndex",         mDeviceIndex            );
                OspReg.SetString ("FirmwarePath",        mFilePathFirmware       );
                OspReg.SetString ("BluetoothPath",       mFilePathBluetooth      );
                OspReg.SetString ("Company",             comboBoxCompany.Text    );
                OspReg.SetString ("Site",                comboBoxSite.Text       );
            }
            catch (Exception ee)
            {
                Debug.WriteLine(ee.Message);
            }
        }

        /// <summary>
        /// A site can be added only under a selected company; an empty or cancelled input adds
        /// nothing.
        /// </summary>
        private void buttonAddSite_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(comboBoxCompany.Text))
            {
                string strNewSite = Dialog.GetString("Please input the name of a site:");

                if (!string.IsNullOrEmpty(strNewSite))
                {
                    mMainWindowViewModel.AddSite(comboBoxCompany.Text, strNewSite);

                    comboBoxSite.Text = strNewSite;
                }
            }
            else
            {
                MessageBox.Information("Please select the name of a company in 'comboBoxCompany'.");
            }
        }

        private void buttonAddCompany_Click(object sender, RoutedEventArgs e)
        {
            string strNewCompany = Dialog.GetString("Please input the name of a company:");

            if (!string.IsNullOrEmpty(strNewCompany))
            {
                mMainWindowViewModel.AddCompany(strNewCompany);

                comboBoxCompany.Text = strNewCompany;
            }
        }

        private void comboBoxSite_DropDownClosed(object sender, EventArgs e)
        {
        }

        private void comboBoxCompany_DropDownClosed(object sender, EventArgs e)
        {
            // Keeps the site list in line with the company chosen in the drop-down.
            mMainWindowViewModel.ReloadSites(comboBoxCompany.Text);
        }
        private void checkAuto_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void checkAuto_UnChecked(object sender, RoutedEventArgs e)
        {
        }

        private void checkC15_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void checkC3_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void textBoxStatus_TextChanged(object sender, EventArgs e)
        {
            // Keeps the latest status line visible as text is appended.
            textBoxStatus.ScrollToEnd();
        }
        #endregion
    }
}
