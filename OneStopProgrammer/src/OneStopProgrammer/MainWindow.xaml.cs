/*
 * Runs the window that programs devices one at a time and records each in a Devices database
 * table. A device ID is built as signature, device type text, two-digit year and a five-digit hex
 * index. The start button inserts a database row and starts a worker thread through ThreadWork.
 * The OnProgram callbacks then either advance the index or delete the row, and they re-enable the
 * button. In auto mode each click programs one device, waits for it, and posts another click. Form
 * values and file paths are restored from the registry on load and saved on close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Printing;
using Microsoft.Win32;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Diagnostics; // Debug.WriteLine()
using RenneRa;
using OneStopProgrammer.ViewModels;

namespace OneStopProgrammer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sequence number shown as the ID suffix. It is formatted as five uppercase hex digits (26
        /// becomes "0001A") and is reset to 1 when the year changes.
        /// </summary>
        private int mDeviceIndex;
        /// <summary>
        /// Last two digits of the year, compared on each start to detect a new year.
        /// </summary>
        private int mYearShort;
        private string mFilePathFirmware = "";
        private string mFilePathBluetooth = "";
        /// <summary>
        /// Set when the signature or device type is edited. The next programming run then asks the
        /// database for the highest index under the new prefix before inserting.
        /// </summary>
        private bool mDeviceFieldsChanged;
        private MainWindowViewModel mMainWindowViewModel;

        public MainWindow()
        {
			InitializeComponent();
			// setYearString runs after InitializeComponent because it writes to the year and index
			// text blocks.
			mDeviceFieldsChanged = false;
            // The index field starts at zero, so the first call always sees a change, sets the
            // index to 1 and fills both text blocks. Window_Loaded later overwrites them from the
            // registry.
            setYearString();
			mMainWindowViewModel = new MainWindowViewModel();
			DataContext = mMainWindowViewModel;  //  obtain data context for binding.
		}

        // Start firmware programming.
        private void buttonStartToProgram_Click(object sender, RoutedEventArgs e)
        {
            MyTraceListener myTraceListener = new MyTraceListener(textBoxStatus);

            setYearString();
            // The ID is rebuilt from the controls before CheckFirmware, so the "no device"
            // messages and the row insert below use the current values.
            textBlockDeviceID.Text = textBoxSignature.Text + comboBoxDeviceType.Text + textBlockYearString.Text + textBlockDeviceIndex.Text;
            
            // Check if a device connected or not.
            bool deviceOk = ThreadWork.CheckFirmware();

			// Manual mode programs one device and returns at once, while the worker keeps running.
			if(checkAuto.IsChecked == false)
			{
				if(deviceOk == true)
				{
					startToProgram();
				}
				else
				{
					myTraceListener.WriteLine("No device connected. Stopping firmware programming.");
				}
			}
			else
			{
				if(deviceOk == false)
				{
					myTraceListener.WriteLine("No device connected. Stopping firmware programming.");
					return;
				}

				// Runs synchronously, because startToProgramLoop joins its worker before
				// returning.
				startToProgramLoop(); 

				// Click is posted again once the previous worker has been joined, behind the
				// updates it posted. Each cycle checks the connection again, so the loop ends when
				// CheckFirmware reports no device.
				Dispatcher.BeginInvoke((Action)(() => buttonStartToProgram.RaiseEvent(new RoutedEventArgs(Button.ClickEvent))));
			}
		}

		// Program a single device.
		public void startToProgram()
        {
            MyTraceListener myTraceListener = new MyTraceListener(textBoxStatus);

			// Increment device ID if Device Fields Changed.
			if (mDeviceFieldsChanged == true) {
				// The index is recomputed from the database so the new prefix continues after its
				// highest stored index; resetDeviceID then rebuilds the displayed ID.
				reallocateDeviceID();
				resetDeviceID();
				mDeviceFieldsChanged = false;
			}

			// Insert a device into database.
			bool result = InsertRowIntoTableDevices();
			if (result == false) {
				// On a failed insert the index is recomputed from the database. This way a
				// rejected ID (for example one already stored) is replaced before the next
				// attempt.
				SybeRex.MessageBox.Error("Can't insert a row into 'Devices' table for " + textBlockDeviceID.Text + ".");
                myTraceListener.WriteLine("Can't insert a row into 'Devices' table for " + textBlockDeviceID.Text + ".");
				reallocateDeviceID();
				resetDeviceID();
				return;
			}

			// Stays disabled until one of the OnProgram methods below sets it enabled again.
			buttonStartToProgram.IsEnabled = false;

			// Start firmware programming in a worker thread.
			string deviceId = textBlockDeviceID.Text;
			string deviceType = comboBoxDeviceType.Text;
			Thread threadOfSync = new Thread(() => ThreadWork.ThreadFunction_Normal(this, deviceId, deviceType, mFilePathFirmware, mFilePathBluetooth));
			threadOfSync.Start();

            Debug.WriteLine("DeviceID : " + deviceId);

			// Called right after Start, so it runs alongside the worker and does not wait for it.
			ThreadWork.getHex(deviceId);
		}

		// Program a device and wait until it is done.
		public void startToProgramLoop()
		{
			// Same sequence as startToProgram, with two differences: an insert failure is only
			// logged, and the worker is joined.
			MyTraceListener myTraceListener = new MyTraceListener(textBoxStatus);

			// Increment device ID if Device Fields Changed.
			if (mDeviceFieldsChanged == true)
			{
				reallocateDeviceID();
				resetDeviceID();
				mDeviceFieldsChanged = false;
			}

			// Insert a device into database.
			bool result = InsertRowIntoTableDevices();
			if (result == false)
			{
				myTraceListener.WriteLine("Can't insert a row into 'Devices' table for " + textBlockDeviceID.Text + ".");
				reallocateDeviceID();
				resetDeviceID();
				return;
			}

			buttonStartToProgram.IsEnabled = false;

			// Start firmware programming in a worker thread.
			string deviceId = textBlockDeviceID.Text;
			string deviceType = comboBoxDeviceType.Text;
			// The auto worker gets only the firmware path. The matching insert stores null for the
			// Bluetooth file.
			Thread threadOfSync = new Thread(() => ThreadWork.ThreadFunction_Auto(this, deviceId, mFilePathFirmware));
			threadOfSync.Start();

			// Join blocks the calling UI thread until the worker ends, so the click handler can
			// post the next cycle only after this device is finished.
			threadOfSync.Join();

			Debug.WriteLine("DeviceID : " + deviceId);

			ThreadWork.getHex(deviceId);
		}


		//  Print Barcode 
		public void PrintBarcode(String deviceId)
        {
			String ZPLEncodedString = string.Empty;

			// Returns null when neither C15 nor C3 is checked, and then the label data is empty.
			deviceId = LabelData(deviceId);

			// The label is ZPL: ^XA and ^XZ open and close the format, ^FO sets the field origin,
			// ^BCN draws a 50-dot Code 128 barcode with its text printed below it, and ^FD...^FS
			// carries the data.
			ZPLEncodedString = "^XA";

			ZPLEncodedString = ZPLEncodedString + "\r\n^FO150,10,BY1^BCN,50,Y,N,N^FD" + deviceId + "^FS";


			ZPLEncodedString += "\r\n^XZ";

			PrintDialog printDialog = new PrintDialog();

			// An unreachable print server throws here; the label is still sent to the printer by name.
			try
			{
				printDialog.PrintQueue = new PrintQueue(new PrintServer(@"\\172.30.1.49"), "ZDesigner ZD230-203dpi ZPL");
			}
			catch (Exception exception)
			{
				Debug.WriteLine(exception.Message);
			}


			// The raw ZPL string goes straight to the named printer. A false result shows a
			// generic error box; success shows a notice that closes itself after 3 seconds.
			if (SybeRex.RawPrinterHelper.SendStringToPrinter("ZDesigner ZD230-203dpi ZPL", ZPLEncodedString) == false)
			{
				MessageBox.Show("Error");
			}
			else
			{
				AutoClosingMessageBox.Show("Printing Barcode...", "OneStopProgrammer", 3000);
			}
        }

		public string LabelData(string deviceId)
		{
			// The invariant culture pins the "yyyy-MM-dd HH:mm:ss" layout. Splitting on '-' gives
			// the year, the month and "dd HH:mm:ss", so the date part becomes YYMMDD.
			String today = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			Debug.WriteLine("today : " + today);

			String[] splitDate = today.Split('-');

			String year = splitDate[0].Substring(2, 2);
			String month = splitDate[1];
			String day = splitDate[2].Substring(0, 2);

			String barcodeId = "";
			// C15 is checked first, so if both boxes are ticked the C15 prefix wins.
			if (checkC15.IsChecked == true)
			{
				barcodeId = "C15-" + year + month + day + "-" + deviceId;
				Debug.WriteLine("Barcode Id : " + barcodeId);
				return barcodeId;
			}
			if (checkC3.IsChecked == true)
			{
				barcodeId = "C3-" + year + month + day + "-" + deviceId;
				Debug.WriteLine("Barcode Id : " + barcodeId);
				return barcodeId;
			}

			return null;
		}

		public bool InsertRowIntoTableDevices()
        {
            try
            {
				TableDevices tableDevices = new TableDevices(ConfigData.ConnectionString);
				Debug.WriteLine("RenneRa, opened.");

				// In auto mode no Bluetooth image is used, so null goes in that column. Both
				// branches count a return value of zero or more as success.
				if (checkAuto.IsChecked == true)
                {
					return tableDevices.InsertRow(textBlockDeviceID.Text, comboBoxDeviceType.Text, Path.GetFileNameWithoutExtension(mFilePathFirmware), null, comboBoxCompany.Text, comboBoxSite.Text) >= 0;
				}

				return tableDevices.InsertRow(textBlockDeviceID.Text, comboBoxDeviceType.Text, Path.GetFileNameWithoutExtension(mFilePathFirmware), Path.GetFileNameWithoutExtension(mFilePathBluetooth), comboBoxCompany.Text, comboBoxSite.Text) >= 0;
			} catch (Exception exception)
            {
                Debug.WriteLine(exception.Message);
                return false;
            }
        }
        
        public void reallocateDeviceID()
        {
            TableDevices tableDevices = new TableDevices(ConfigData.ConnectionString);
            // The pattern is the current ID's first five characters followed by five underscores.
            // The last five characters of the result are read as hex; a suffix of "0000F" gives
            // 15, so the index becomes 16.
            string maxDeviceID = tableDevices.GetMaxDeviceID(this.textBlockDeviceID.Text.Substring(0, 5) + "_____");
            if (string.IsNullOrEmpty(maxDeviceID))
            {
                // When no ID matches the prefix, numbering starts at 1.
                mDeviceIndex = 1;
                return;
            }
            int hexIndex = OneStopProgrammer.SybeRex.String.HexStringToInt32(maxDeviceID.Substring(5));
            mDeviceIndex = hexIndex + 1;
        }

		public void OnProgramSuccessful()
        {
            MyTraceListener myTraceListener = new MyTraceListener(textBoxStatus);

            myTraceListener.WriteLine("Successfully programmed.");
            // The index advances only after a success, and the next ID is shown right away.
            mDeviceIndex++;
            textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");
			resetDeviceID();
            buttonStartToProgram.IsEnabled = true;
        }
		/// <summary>
		/// The auto-mode success path. Its message box closes itself after 7 seconds, so the loop
		/// can go on without user input.
		/// </summary>
		public void OnProgramSuccessfulNoMsg()
		{
			AutoClosingMessageBox.Show("Waiting for next device...", "OneStopProgrammer", 7000);

			mDeviceIndex++;
			textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");
			resetDeviceID();
			buttonStartToProgram.IsEnabled = true;
		}
		public void OnProgramFailed()
        {
            MyTraceListener myTraceListener = new MyTraceListener(textBoxStatus);

            myTraceListener.WriteLine("Can't be programmed properly.");
            string deviceID = this.textBlockDeviceID.Text;
            TableDevices tableDevices = new TableDevices(ConfigData.ConnectionString);
            // The row inserted before programming is deleted, so the same ID can be used again on
            // retry.
            tableDevices.DeleteRow(deviceID);
            buttonStartToProgram.IsEnabled = true;
        }
		public void OnProgramFailedNoMsg()
		{
			MyTraceListener myTraceListener = new MyTraceListener(textBoxStatus);

			myTraceListener.WriteLine("Firmware programming is cancelled by user.");
			string deviceID = this.textBlockDeviceID.Text;
			TableDevices tableDevices = new TableDevices(ConfigData.ConnectionString);
			tableDevices.DeleteRow(deviceID);
			buttonStartToProgram.IsEnabled = true;
		}
		private void buttonFirmware_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = "Firmware File";
			openFileDialog.Multiselect = false;
			openFileDialog.Filter = "files (*.hex, *.txt)|*.hex;*.txt|All files (*.*)|*.*";
			if (openFileDialog.ShowDialog() == true)
			{
				// The full path is kept for programming; only the bare file name is shown.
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
            if (openFileDialog.ShowDialog() == true)
            {
				// A file without the default ID marker is rejected, and the previous selection
				// stays as it was.
				if (isValidBluetoothFirmware(openFileDialog.FileName))
				{
					mFilePathBluetooth = openFileDialog.FileName;
					textBlockBluetooth.Text = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
				}
            }
            else
            {
                // Cancelling the dialog clears the Bluetooth selection.
                mFilePathBluetooth = "";
                textBlockBluetooth.Text = "";
            }
        }
        private bool isValidBluetoothFirmware(string filePathBluetooth)
        {
            try
            {
                string text = File.ReadAllText(filePathBluetooth);
                // The file text is searched for the StringToHexString form of the default ID. An
                // unreadable file counts as invalid.
                if (text.IndexOf(OneStopProgrammer.SybeRex.String.StringToHexString("ABC123BACH")) < 0)
                {
                    SybeRex.MessageBox.Error("Default DeviceID (ABC123BACH), Not Found in '" + filePathBluetooth + "'");
                    return false;
                }
                return true;
            } catch (Exception exception)
            {
                Debug.WriteLine(exception.Message);
                return false;
            }
        }
        private void textBoxSignature_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a complete two-character signature marks the fields as changed and rebuilds the
            // ID.
            if (this.textBoxSignature.Text.Length == 2)
            {
				mDeviceFieldsChanged = true;
				resetDeviceID();
            }
            else if (this.textBoxSignature.Text.Length > 2)
            {
                string sig = this.textBoxSignature.Text.Substring(0, 2);
                // Assigning the truncated text raises this handler again with length 2, which
                // takes the branch above.
                this.textBoxSignature.Text = sig;
            }
        }
        private void resetDeviceID()
        {
            // Returns quietly while any control it reads is still null, so it can be called from
            // handlers that run before every named control is assigned.
            if (this.textBoxSignature == null)
            {
                return;
            }
            if (this.comboBoxDeviceType == null)
            {
                return;
            }
            if (this.textBlockYearString == null)
            {
                return;
            }
            if (this.textBlockDeviceIndex == null)
            {
                return;
            }
            try
            {
                textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");
                textBlockDeviceID.Text = textBoxSignature.Text + comboBoxDeviceType.Text + textBlockYearString.Text + textBlockDeviceIndex.Text;

            } catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception.Message);
            }
        }
        private void setYearString()
        {
            DateTime now = DateTime.Now;
            // For example, 2025 % 100 gives 25, and "d2" pads a value such as 5 to "05".
            int yearShort = now.Year % 100;

            if (yearShort == mYearShort)
                return;

            mYearShort = yearShort;
            // A new year starts the index over at 1.
            mDeviceIndex = 1;
            textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");
            textBlockYearString.Text = mYearShort.ToString("d2");
        }
        private void comboBoxDeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void comboBoxDeviceType_DropDownClosed(object sender, EventArgs e)
        {
            // The flag is set before the null and empty checks, so the next run recomputes the
            // index even when the ID is not rebuilt here.
            mDeviceFieldsChanged = true;
            if (comboBoxDeviceType == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(comboBoxDeviceType.Text))
            {
                return;
            }
            resetDeviceID();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                textBoxSignature.Text = OspReg.GetString("ProgrammerSignature");
                // GetDWord casts the stored value to int, so a missing value throws. The catch
                // below then skips every later restore step.
                comboBoxDeviceType.SelectedIndex = OspReg.GetDWord("DeviceType");
                mYearShort = OspReg.GetDWord("YearShort");
                textBlockYearString.Text = mYearShort.ToString("d2");
                mDeviceIndex = OspReg.GetDWord("DeviceIndex");
                textBlockDeviceIndex.Text = mDeviceIndex.ToString("X5");
                mFilePathFirmware = OspReg.GetString("FirmwarePath");
                textBlockFirmware.Text = Path.GetFileNameWithoutExtension(mFilePathFirmware);
                mFilePathBluetooth = OspReg.GetString("BluetoothPath");
                textBlockBluetooth.Text = Path.GetFileNameWithoutExtension(mFilePathBluetooth);
                comboBoxCompany.Text = OspReg.GetString("Company");
				// Sites are reloaded for the restored company before the site text is set.
				mMainWindowViewModel.ReloadSites(comboBoxCompany.Text);
				comboBoxSite.Text = OspReg.GetString("Site");
				resetDeviceID();
            } catch (Exception exception)
            {
                Debug.WriteLine(exception.Message);
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // These are the same keys Window_Loaded reads. A failed write is only logged and
                // does not stop the window from closing.
                OspReg.SetString("ProgrammerSignature", textBoxSignature.Text);
                OspReg.SetDWord("DeviceType", comboBoxDeviceType.SelectedIndex);
                OspReg.SetDWord("YearShort", mYearShort);
                OspReg.SetDWord("DeviceIndex", mDeviceIndex);

                OspReg.SetString("FirmwarePath", mFilePathFirmware);
                OspReg.SetString("BluetoothPath", mFilePathBluetooth);
                OspReg.SetString("Company", comboBoxCompany.Text);
                OspReg.SetString("Site", comboBoxSite.Text);
            } catch (Exception exception)
            {
                Debug.WriteLine(exception.Message);
            }
        }

        private void buttonAddSite_Click(object sender, RoutedEventArgs e)
        {
			// A site is always added under a company, so one must be chosen first.
			if (string.IsNullOrEmpty(comboBoxCompany.Text))
            {
				SybeRex.MessageBox.Information("Please select the name of a company in 'comboBoxCompany'.");
				return;
			}
            string name = OneStopProgrammer.SybeRex.Dialog.GetString("Please input the name of a site:");
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            mMainWindowViewModel.AddSite(comboBoxCompany.Text, name);
			comboBoxSite.Text = name;
        }

        private void buttonAddCompany_Click(object sender, RoutedEventArgs e)
        {
            string name = OneStopProgrammer.SybeRex.Dialog.GetString("Please input the name of a company:");
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            mMainWindowViewModel.AddCompany(name);
			comboBoxCompany.Text = name;
        }
        private void comboBoxSite_DropDownClosed(object sender, EventArgs e)
        {

        }
        private void comboBoxCompany_DropDownClosed(object sender, EventArgs e)
        {
			// Keeps the site list in step with the chosen company.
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
			// Scroll to TextBox End
			textBoxStatus.ScrollToEnd();
		}
    }
}
