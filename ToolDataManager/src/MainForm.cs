/*
 * Runs a desktop window that finds nearby Bluetooth devices through Communication, connects to
 * one, and reads or writes a fixed set of tool fields over its stream as 17-byte ASCII frames that
 * start with ESC. The dataList table drives everything field-related: it creates the grid rows in
 * Load, sets the order of reads and writes, and supplies each field's width and its editable and
 * protect flags, while validation, password unlock and colouring act on those flags. A handful of
 * flags (searchEnable, searchInProgress, connectEnable, deviceConnected) are the shared state that
 * RefreshControl turns into button states after each step. Settings must be loaded before the grid
 * is built, a connection must exist before Read or Write, and a write run ends with a commit frame
 * only when every item was acknowledged. Pairings made during the session are remembered so they
 * can be released one at a time when a limit is exceeded, or all together at exit.
 */
using CommunicationLibrary;
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ToolDataEnv;
using ToolDataLibrary;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;

namespace ToolDataManager
{
    /// <summary>
    /// Holds every piece of UI and connection state for the session. Event handlers change the
    /// flags below and then call RefreshControl, which is the one place that derives button states
    /// from them.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// These texts are shown in the Item column and are also the keys used to find a DataUnit
        /// by Item, so a change here changes the label and every lookup together.
        /// </summary>
        private const string SERIAL_NO = "Serial No.";
        private const string DEVICE_TYPE = "Model No.";
        private const string COUNTER_VALUE = "Counter";
        private const string LOT_NO = "Lot No.";

        /// <summary>
        /// The ten history rows share a single validation branch in dgvData_RowValidating and are
        /// not touched by SetFunctionMode, so they keep the protect flag from the table.
        /// </summary>
        private const string BROKEN_HISTORY_1 = "Service History1";
        private const string BROKEN_HISTORY_2 = "Service History2";
        private const string BROKEN_HISTORY_3 = "Service History3";
        private const string BROKEN_HISTORY_4 = "Service History4";
        private const string BROKEN_HISTORY_5 = "Service History5";
        private const string BROKEN_HISTORY_6 = "Service History6";
        private const string BROKEN_HISTORY_7 = "Service History7";
        private const string BROKEN_HISTORY_8 = "Service History8";
        private const string BROKEN_HISTORY_9 = "Service History9";
        private const string BROKEN_HISTORY_10 = "Service History10";

        /// <summary>
        /// The three coefficient items and the counter are the only fields whose read and write go
        /// through special formatting; every other item is sent and received as plain padded text.
        /// </summary>
        private const string ALPHA_COEFFICIENT = "αCoefficient";
        private const string BETA_COEFFICIENT = "βCoefficient";
        private const string GAMMA_COEFFICIENT = "γCoefficient";
        /// <summary>
        /// The only item built as a combo-box row, with its value restricted to the keys of
        /// buzzerTimeList.
        /// </summary>
        private const string BUZZER_TIMER = "Buzzer timer";
        /*
         *  DEVICES ITEM
         */
        private List<string> macAddressList = new List<string>();
        /// <summary>
        /// Filled only after a successful connect and emptied by ReleaseDeviceOldest or
        /// ReleaseDeviceAll. ReleaseDeviceAll walks this dictionary to know what to unpair at exit.
        /// </summary>
        private Dictionary<string, string> usedMacDeviceList = new Dictionary<string, string>();
        /// <summary>
        /// Keeps MACs in the order of their first successful connection, so Dequeue always hands
        /// back the oldest pairing of the session.
        /// </summary>
        private Queue<string> usedMacList = new Queue<string>();

        /*
         *  DATA ITEM
         */

        static public Dictionary<string, string> buzzerTimeList = new Dictionary<string, string>()
        {
            {"0", "0010"},
            {"0.5", "0250"},
            {"1", "0500"},
            {"1.5", "0750"},
            {"2", "1000"},
            {"2.5", "1250"},
            {"3", "1500"},
            {"3.5", "1750"},
            {"4", "2000"},
            {"4.5", "2250"},
            {"5", "2500"},
        };

        /// <summary>
        /// Set to false in Load when there is no Bluetooth client, which keeps RefreshControl from
        /// enabling Start. DisconnectDevice sets it back to true.
        /// </summary>
        private bool searchEnable { get; set; }
        /// <summary>
        /// True from the start of a search until a single-shot search ends or Stop is pressed.
        /// While it is set, RefreshControl leaves Start as the caller left it.
        /// </summary>
        private bool searchInProgress { get; set; }
        /// <summary>
        /// Set by a search that found at least one device. While disconnected, it decides whether
        /// the three Connect controls are enabled.
        /// </summary>
        private bool connectEnable { get; set; }
        private bool connectInProgress { get; set; }
        /// <summary>
        /// The main switch in RefreshControl. Read and Write handlers also check it to decide
        /// whether to turn their buttons back on after a run.
        /// </summary>
        private bool deviceConnected { get; set; }
        /// <summary>
        /// MAC of the device row selected for the last connect or remove. It is picked from
        /// macAddressList by grid row index.
        /// </summary>
        private string macAddress { get; set; }

        /// <summary>
        /// Taken from settings by SetFunctionMode. With 0, no password is needed and Clear is
        /// enabled on connect. With 1, the Clear button is hidden in Load.
        /// </summary>
        public int functionMode = 0;
        /// <summary>
        /// Once true it stays true for the rest of the session. It is set either by mode 0 or by a
        /// correct password in dgvData_CellClick.
        /// </summary>
        public bool authenticated = false;

        /// <summary>
        /// Row in the device grid used for the current or last connection. It is kept after
        /// connecting so DisconnectDevice can mark that row as disconnected.
        /// </summary>
        private int dgvDeviceIndex = 0;
        /// <summary>
        /// Milliseconds to sleep after sending a read request and before reading the reply.
        /// </summary>
        private int readDelay { get; set; }
        /// <summary>
        /// Milliseconds to sleep after each acknowledged write frame and after the commit frame.
        /// </summary>
        private int writeDelay { get; set; }
        private int writeTimeout { get; set; }
        /// <summary>
        /// Maximum number of pairings kept from this session before the oldest is released. 0 means
        /// no limit.
        /// </summary>
        private int maxPairingDevice = 0; //0 means unlimited.

        /// <summary>
        /// Set only as the last step of Load. FormClosing checks it so a window that failed during
        /// load closes without touching Bluetooth or the log.
        /// </summary>
        private bool initOK = false;

        /// <summary>
        /// Gives access to the Bluetooth client and its peerStream. ConnectDevice replaces it with
        /// a fresh instance when a connect attempt throws. A null client means no Bluetooth was
        /// found at startup.
        /// </summary>
        private Communication com = new Communication();

        /// <summary>
        /// When set, closing skips every prompt: it disconnects, logs and exits even while a device
        /// is connected.
        /// </summary>
        public bool testMode = false;

        /// <summary>
        /// When set, Load deletes the existing log before creating a new one.
        /// </summary>
        public bool initLog = false;

        /// <summary>
        /// InitializeComponent has to run first, since it creates every control used afterwards.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // A provisional period from the application settings. SetTimes overwrites it in Load
            // from the tool settings.
            EnvForm.searchPeriod = ToolDataManager.Properties.Settings.Default.searchPeriod;
            // Defaults in milliseconds, used until SetTimes loads the configured values.
            readDelay = 200;
            writeDelay = 200;
        }

        /// <summary>
        /// Table of device fields. Its order fixes both the grid row order and the read and write
        /// order. The flags [editable,protect] combine as the comment says: [true,true] needs a
        /// password, [true,false] is free to edit, [false,…] is read-only. The fifth argument is
        /// the field width used for reads, validation and Clear.
        /// </summary>
        DataUnit[] dataList =
        /*
         *  DATA ITEM
         */
            {
                /*
                 *  [editable,protect]
                 *      [true,true], authenticationMode
                 *      [true,false], noAuthenticateMode
                 *      [false,false], Disabled edit
                */
                new DataUnit(SERIAL_NO,   "           ", "Alphanumeric,'-','_' 10 digits", "l1",10 ,false ,true),
                new DataUnit(DEVICE_TYPE, "           ", "Alphanumeric,'-','_' 10 digits", "l2",10 ,false ,true),
                new DataUnit(COUNTER_VALUE,"      ",      "Numeric 6 digits"              , "c0", 6 ,false ,true),
                new DataUnit(LOT_NO,      "        ",     "Alphanumeric 8 digits"         , "l0", 8 ,false ,true),

                new DataUnit(BROKEN_HISTORY_1, "        ", "Alphanumeric 8 digits"        , "r0", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_2, "        ", "Alphanumeric 8 digits"        , "r1", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_3, "        ", "Alphanumeric 8 digits"        , "r2", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_4, "        ", "Alphanumeric 8 digits"        , "r3", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_5, "        ", "Alphanumeric 8 digits"        , "r4", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_6, "        ", "Alphanumeric 8 digits"        , "r5", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_7, "        ", "Alphanumeric 8 digits"        , "r6", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_8, "        ", "Alphanumeric 8 digits"        , "r7", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_9, "        ", "Alphanumeric 8 digits"        , "r8", 8 ,true , false),
                new DataUnit(BROKEN_HISTORY_10,"        ", "Alphanumeric 8 digits"        , "r9", 8 ,true , false),
                
                new DataUnit(ALPHA_COEFFICIENT,"    ", "Numeric 4 digits"                 , "a0", 4 ,true , true),
                new DataUnit(BETA_COEFFICIENT,"    ", "Numeric 4 digits"                  , "a1", 4 ,true , true),
                new DataUnit(GAMMA_COEFFICIENT,"    ", "Numeric 2, Decimal 1 places"      ,"a2", 4 ,true , true),
                
                new DataUnit(BUZZER_TIMER, "0"      , "[sec 0 - 5]"                       , "a9", 4 ,true , false),
            };


        /// <summary>
        /// The order matters. Settings are loaded first because SetTimes, SetDataListEditable and
        /// SetFunctionMode read them. Those three must finish before the rows are added, because
        /// AddRow_dgvData reads the Editable, Protect and authenticated values they set.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Loads EnvSettings, which every settings read below depends on.
            setMainFormControls();

            if (initLog)
            {
                LogFile.SysLogDelete();
            }
            // A log that cannot be opened is reported, but loading goes on.
            if (!LogFile.SysLogCreate())
            {
                MessageBox.Show("Cannot open log file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                    LogFile.SysLogWrite("System start.", LogFile.LogType.Info);
            }

            SetVisibleStopSearch();
            // Delays and search period must be in place before any search or read can start.
            SetTimes();
            // Must run before the rows are built, because AddRow_dgvData locks the rows whose
            // Editable is false.
            SetDataListEditable();
            // The pairing limit must be an integer when present. int.Parse throws on other text.
            if (EnvSettings.SystemDataToolData.MaxPairingDeviceItem != null)
            {
                maxPairingDevice = int.Parse(EnvSettings.SystemDataToolData.MaxPairingDeviceItem);
            }
            else
            {
                maxPairingDevice = 0;
            }
            // Sets authenticated and the per-item Protect flags that decide which rows start
            // yellow and read-only.
            SetFunctionMode();
            
            if (functionMode == 1)
            {
                btnClear.Visible = false;
            }

            // The grid rows are created in dataList order, which is what lets row index and
            // DataUnit.Index be used interchangeably.
            foreach (DataUnit data in dataList)
            {
                // Only the buzzer row uses a combo cell. Every other item becomes a text row.
                if (data.Item != BUZZER_TIMER)
                {
                    AddRow_dgvData(data.Item, data.Value, data.Description, data.Editable, data.Protect);
                }
                else
                {
                    AddRowComb_dgvData(data.Item, data.Value, data.Description, data.Editable);
                }
            }

            // Item, description 編集不可
            dgvData.Columns["Item"].ReadOnly = true;
            // Only the Value column stays editable, and that is further limited per row by
            // AddRow_dgvData.
            dgvData.Columns["Description"].ReadOnly = true;

            // Starting state: search is allowed, there is nothing to connect to yet, and no device
            // is connected.
            searchEnable = true;
            searchInProgress = false;
            connectEnable = false;
            connectInProgress = false;
            deviceConnected = false;

            // Clears the progress bar, the status text and the message before RefreshControl sets
            // the status label to "Not connected".
            StopProgressBar();
            DisplayStatus("");
            DisplayMessage("", false);
            RefreshControl();

            int x;
            int y;

            // Half the primary screen size. With a 1920x1080 screen this gives the centre point
            // (960, 540).
            x = Screen.PrimaryScreen.Bounds.Width / 2;
            y = Screen.PrimaryScreen.Bounds.Height / 2;

            // Centres the form on the primary screen.
            this.Location = new Point(x - this.Size.Width / 2, y - this.Size.Height / 2);

            // 初期化時チェックを実施し標準入出力管理クラスが生成されたかどうかで課題の存在を確認
            if (com.client == null)
            {
                // Without a Bluetooth client, both Start and Stop are disabled. Setting
                // searchEnable to false keeps later RefreshControl calls from turning Start back
                // on.
                DisplayMessage("Cannot detect Bluetooth device.", false);
                searchEnable = false;
                ControlStartSearchEnable(false);
                ControlStopSearchEnable(false);
                this.Refresh();
            }

            // Everything up to here must succeed before the close handler will run its Bluetooth
            // cleanup.
            initOK = true;

        }

        /// <summary>
        /// If Load did not finish, close without any Bluetooth cleanup. While connected, closing is
        /// refused unless testMode is set. Otherwise Yes releases every pairing this session made,
        /// No only disconnects, and Cancel keeps the form open.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Load did not finish, so the form closes with no further steps.
            if (!initOK)
            {
                return;
            }

            if (com.client != null)
            {
                // Closing while connected is refused with a warning, so the user has to disconnect
                // first.
                if (com.client.Connected)
                {
                    // Test mode closes straight away, even while connected, and keeps the
                    // session's pairings.
                    if (testMode)
                    {
                        DisconnectDevice();
                        LogFile.SysLogWrite("System exit.", LogFile.LogType.Info);
                        return;
                    }

                    MessageBox.Show("Connected to paired device. Disconnect and close the application."
                                          , "Warning"
                                          , MessageBoxButtons.OK
                                          , MessageBoxIcon.Warning);
                    // Cancelling the close keeps the form open and the connection intact.
                    e.Cancel = true;
                    return;
                }
            }

            /* device not connected */
            if (testMode)
            {
                // With no device connected, test mode also skips the exit prompt.
                DisconnectDevice();
                LogFile.SysLogWrite("System exit.", LogFile.LogType.Info);
                return;
            }

            // Button3 is Cancel, so pressing Enter keeps the window open.
            DialogResult result = MessageBox.Show("Yes: delete paired device and exit.\nNo: exit only"
                                    , "Confirm exit"
                                    , MessageBoxButtons.YesNoCancel
                                    , MessageBoxIcon.Question
                                    , MessageBoxDefaultButton.Button3);

            if (result == DialogResult.Yes)
            {
                // Disconnects first so the current tool's link is closed before its pairing is
                // removed.
                DisconnectDevice();
                ReleaseDeviceAll();
                // Gives the removals started by ReleaseDeviceAll time to proceed before the
                // process exits.
                Thread.Sleep(1000);
                LogFile.SysLogWrite("System exit.", LogFile.LogType.Info);
            }
            else if (result == DialogResult.No)
            {
                // Closes the link but leaves every pairing from the session in place.
                DisconnectDevice();
                LogFile.SysLogWrite("System exit.", LogFile.LogType.Info);
            }
            else if (result == DialogResult.Cancel)
            {
                // Cancel leaves both the form and the pairings untouched.
                e.Cancel = true;
            }


        }

        /// <summary>
        /// Only prints the chosen folder path to the console. Nothing is saved.
        /// </summary>
        private void saveAsAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();

            folderBrowserDialog1.Description = "Please specifiy folder.";
            folderBrowserDialog1.RootFolder = Environment.SpecialFolder.Desktop;
            folderBrowserDialog1.SelectedPath = "";
            folderBrowserDialog1.ShowNewFolderButton = true;

            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                Console.WriteLine(folderBrowserDialog1.SelectedPath);
            }
        }

        /// <summary>
        /// The button, toolbar and menu handlers for each action all route to the same method, so
        /// the behaviour is defined in one place.
        /// </summary>
        private void btnStartSearch_Click(object sender, EventArgs e)
        {
            StartSearchAsync();
        }

        private void btnStopSearch_Click(object sender, EventArgs e)
        {
            StopSearch();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            ConnectAndRead(sender, e);
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            DisconnectDevice();
        }

        /// <summary>
        /// Buttons are turned back on only if the device is still connected, because a failed read
        /// or write disconnects it.
        /// </summary>
        async private void btnRead_Click(object sender, EventArgs e)
        {
            // Disables Read, Write and Disconnect while the await is pending, so a second run
            // cannot start on the same stream.
            SetReadWriteButton(false);

            await ReadDataAll();

            if (deviceConnected)
            {
                SetReadWriteButton(true);
            }
        }

        /// <summary>
        /// Same pattern as Read. The buttons come back only if the write run did not disconnect.
        /// </summary>
        async private void btnWrite_Click(object sender, EventArgs e)
        {
            SetReadWriteButton(false);
            // Repaints now, because the write loop uses blocking writes and Thread.Sleep on the UI
            // thread and the window would not redraw during it.
            Refresh();

            await WriteDataAll();

            if (deviceConnected)
            {
                SetReadWriteButton(true);
            }
        }
        /// <summary>
        /// Each action has up to three controls: a button, a toolbar button and a menu item. All of
        /// them are switched together.
        /// </summary>
        private void SetReadWriteButton(bool enabled)
        {
            btnWrite.Enabled = enabled;
            btnRead.Enabled = enabled;
            btnDisconnect.Enabled = enabled;
            tmItemDisconnect.Enabled = enabled;
            tsBtnDisconnect.Enabled = enabled;
        }
        /// <summary>
        /// With searchPeriod &gt; 0 the timer runs the search again every period and Start stays
        /// disabled until Stop is pressed. With 0 it runs once and re-enables Start.
        /// </summary>
        private async void StartSearchAsync()
        {
            #region ProgressStart
            // While a periodic search is active, the timer calls this method again on each tick,
            // so the log gets one start entry per round.
            LogFile.SysLogWrite("Device search start.", LogFile.LogType.Info);

            if (EnvForm.searchPeriod > 0)
            {
                // searchPeriod is in seconds, so 30 becomes 30000 ms.
                timerSearchPeriod.Interval = EnvForm.searchPeriod * 1000;
                timerSearchPeriod.Enabled = true;
            }

            // The grid and macAddressList are cleared together so that row i and macAddressList[i]
            // keep referring to the same device.
            dgvDeviceList.Rows.Clear();
            macAddressList.Clear();

            DisplayMessage("Info:Searching", false);
            StartProgressBar(ProgressBarStyle.Marquee);

            // Start is disabled for the whole search. RefreshControl then enables Stop as its
            // opposite.
            this.searchInProgress = true;
            connectEnable = false;
            ControlStartSearchEnable(false);

            RefreshControl();
            #endregion  ProgressStop

            #region process
            // The UI thread is free while the search runs, and the controls set above keep it from
            // being started twice.
            List<DeviceUnit> deviceUnitList = await com.SearchDeviceAsync();

            // A null filter setting shows every device. Otherwise only names matching the regular
            // expression are listed.
            String pattern = ToolDataLibrary.EnvSettings.SystemDataToolData.SearchDeviceFilterItem;
            // A null setting turns the filter off. An empty pattern matches every name.
            bool enableFilter = (pattern != null) ? true : false;
            Regex deviceNameFilter = null;

            if (enableFilter)
            {
                // The pattern is compiled once per search round and then applied to each device
                // name.
                deviceNameFilter = new Regex(pattern);
            }

            // Counts only the rows actually added, so grid row and list index stay equal even when
            // the filter skips devices.
            int i = 0;
            foreach (DeviceUnit deviceUnit in deviceUnitList)
            {   /* search filter */
                if (!enableFilter || deviceNameFilter.IsMatch(deviceUnit.DeviceName))
                {
                    dgvDeviceList.Rows.Add();
                    dgvDeviceList.Rows[i].Cells[0].Value = deviceUnit.DeviceName;
                    dgvDeviceList.Rows[i].Cells[1].Value = deviceUnit.MacAddress;
                    dgvDeviceList.Rows[i].Cells[2].Value = deviceUnit.Status ? "Connected" : "Disconnected";
                    // Kept in step with the row just added. ConnectDevice and tmItemRemove index
                    // this list with the grid row.
                    macAddressList.Add(deviceUnit.MacAddress);
                    i += 1;
                }
            }

            // Connect is enabled from the unfiltered count, so it can be on while the filtered
            // list is empty.
            if (deviceUnitList.Count() > 0)
            {
                connectEnable = true;
                RefreshControl();
            }

            // A single-shot search ends here and Start comes back. With a period set, Start stays
            // disabled until StopSearch.
            if (EnvForm.searchPeriod == 0)
            {
                this.searchInProgress = false;
                ControlStartSearchEnable(true);
                RefreshControl();
            }
            #endregion process
            #region ProgressStop
            // Runs on every round, so a periodic search only shows the marquee while a search is
            // in flight.
            StopProgressBar();
            DisplayMessage("", false);
            Refresh();
            #endregion  ProgressStop
        }

        /// <summary>
        /// Stops future rounds only. A search already awaiting its result still finishes and
        /// refills the grid.
        /// </summary>
        private void StopSearch()
        {
            LogFile.SysLogWrite("Device search stop.", LogFile.LogType.Info);
            timerSearchPeriod.Enabled = false;
            searchInProgress = false;
            RefreshControl();
        }

        /// <summary>
        /// An unparsable FuncMode falls back to mode 0. Mode 0 treats the user as already
        /// authenticated and hides password change. Any other mode starts unauthenticated.
        /// </summary>
        private void SetFunctionMode()
        {
            // TryParse sets the out value to 0 when parsing fails, and the explicit assignment
            // keeps that fallback clear.
            if (!int.TryParse(EnvSettings.SystemDataToolData.FuncMode, out functionMode))
            {
                functionMode = 0;
            }

            if (functionMode == 0)
            {
                authenticated = true;
                // Mode 0 has no password at all, so changing it is hidden.
                tmItemChangePassword.Visible = false;
            }
            else
            {
                authenticated = false;
            }

            // Only these seven items take their protect flag from settings. The history rows and
            // the buzzer keep the flag from the table.
            SetFunctionModeEachItem(SERIAL_NO, EnvSettings.SystemDataToolData.SerialNoPassItem);
            SetFunctionModeEachItem(DEVICE_TYPE, EnvSettings.SystemDataToolData.DeviceTypePassItem);
            SetFunctionModeEachItem(COUNTER_VALUE, EnvSettings.SystemDataToolData.CounterValuePassItem);
            SetFunctionModeEachItem(LOT_NO, EnvSettings.SystemDataToolData.LotNoPassItem);
            SetFunctionModeEachItem(ALPHA_COEFFICIENT, EnvSettings.SystemDataToolData.Coeff1PassItem);
            SetFunctionModeEachItem(BETA_COEFFICIENT, EnvSettings.SystemDataToolData.Coeff2PassItem);
            SetFunctionModeEachItem(GAMMA_COEFFICIENT, EnvSettings.SystemDataToolData.Coeff3PassItem);
        }

        /// <summary>
        /// A null setting clears protection. "true" or "false", in any case, sets it. Any other
        /// text leaves the value from the table unchanged.
        /// </summary>
        private void SetFunctionModeEachItem(string item, string settingItem)
        {
            // First throws if the item is not in dataList.
            var select = dataList.First(x => x.Item == item);
            // Index equals the item's position in dataList, so it can be used as the array index
            // below.
            int index = select.Index;

            if (settingItem == null)
            {
                // A missing setting removes protection, so that field needs no password.
                dataList[index].Protect = false;
                return;
            }

            if (settingItem.ToLower() == "true")
            {
                dataList[index].Protect = true;
                return;
            }

            if (settingItem.ToLower() == "false")
            {
                dataList[index].Protect = false;
                return;
            }
        }

        /// <summary>
        /// Fills each value with zeros of the field width, taken from an 11-character string; gamma
        /// gets "00.0" and the buzzer gets "0". The button is hidden in mode 1.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            // Clear only changes the grid. Nothing reaches the tool until Write is pressed.
            foreach (DataUnit data in dataList)
            {

                // Gamma is cleared in its display form so that it still passes its own validation
                // pattern.
                if (data.Item == GAMMA_COEFFICIENT)
                {
                    dgvData.Rows[data.Index].Cells[1].Value = "00.0";
                }
                else if (data.Item == BUZZER_TIMER)
                {
                    dgvData.Rows[data.Index].Cells[1].Value = "0";
                }
                else
                {
                    // Takes as many zeros as the field width. Width 8 gives "00000000" and width
                    // 10 gives ten zeros.
                    dgvData.Rows[data.Index].Cells[1].Value = "00000000000".Substring(0, data.Digit);
                }

                // Protected rows stay yellow until a password is entered. Rows that match neither
                // branch keep their colour.
                if (data.Protect && (!authenticated))
                {
                    dgvData.Rows[data.Index].ErrorText = null;
                    dgvData.Rows[data.Index].Cells[1].Style.BackColor = Color.Yellow;
                }
                else if (data.Editable)
                {
                    dgvData.Rows[data.Index].ErrorText = null;
                    dgvData.Rows[data.Index].Cells[1].Style.BackColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Sends the commit frame: ESC, "ee" and twelve zeros, then CR LF. WriteDataAll calls it
        /// only after every item was written, so a failed run never commits a partial set.
        /// Returns whether the tool acknowledged it.
        /// </summary>
        public bool WriteEEPROM()
        {
            // ESC, "ee", twelve zeros and CR LF make 1+2+12+2 = 17 bytes, the same frame length as
            // the read and write requests.
            String str = String.Format("{0}ee000000000000\r\n", Convert.ToChar(027).ToString());
            Byte[] data = System.Text.Encoding.ASCII.GetBytes(str);

            // A blocking write, then a blocking one-byte acknowledgement read.
            com.peerStream.Write(data, 0, data.Length);
            bool ack = ReadACK();
            // The pause comes after the acknowledgement so the tool has time before anything else
            // is sent.
            Thread.Sleep(writeDelay);
            return ack;
        }

        /// <summary>
        /// Search is stopped first so the periodic timer cannot rebuild the device list during the
        /// connection. A missing AutoReading setting is treated as "false".
        /// </summary>
        private void ConnectAndRead(object sender, EventArgs e)
        {
            // Stopped before the connection so that a search round cannot clear the grid while a
            // row is being used.
            StopSearch();
            ConnectDevice();

            // The default is stored back into the settings object, so later connects see "false"
            // as well.
            if (EnvSettings.SystemDataToolData.AutoReading == null)
            {
                EnvSettings.SystemDataToolData.AutoReading = "false";
            }

            if (deviceConnected &&
                EnvSettings.SystemDataToolData.AutoReading.ToLower() == "true")
            {
                // The read handler is async void, so this call returns as soon as the read starts,
                // not when it ends.
                btnRead_Click(sender, e);
            }
        }
        /// <summary>
        /// Pairings are tracked in two collections: a FIFO queue that orders releases, and a
        /// dictionary from MAC address to device name that is used for messages. The ContainsKey
        /// check keeps one entry per MAC in both.
        /// </summary>
        private void ConnectDevice()
        {
            // Set before the empty-list check, so an empty list returns with it still true.
            connectInProgress = true;
            RefreshControl();

            // Returns with connectInProgress still set when the device list is empty.
            if (dgvDeviceList.Rows.Count == 0)
            {
                return;
            }

            // Forces the disconnected layout during the attempt, so the data grid and the Read and
            // Write buttons stay off.
            deviceConnected = false;
            RefreshControl();

            // Connect is turned off while the blocking connect runs, to prevent a second attempt.
            btnConnect.Enabled = false;
            tsBtnConnect.Enabled = false;
            tmItemConnect.Enabled = false;

            // Repaints the disabled controls before ConnectByMac blocks the UI thread.
            this.Refresh();

            // CurrentRow lines up with macAddressList because both were filled in the same
            // filtered order in StartSearchAsync.
            dgvDeviceIndex = dgvDeviceList.CurrentRow.Index;
            // This MAC belongs to the selected row only because of the shared fill order kept in
            // StartSearchAsync.
            macAddress = macAddressList[dgvDeviceIndex];

            try
            {
                // Returns false on a refused connection. Thrown exceptions are handled in the
                // catch below.
                if (com.ConnectByMac(macAddress))
                {
                    // Reconnecting to the same device does not queue it again, so it is released
                    // at most once.
                    if (usedMacDeviceList.ContainsKey(macAddress) == false)
                    {
                        usedMacList.Enqueue(macAddress);
                        // The device name comes from column 0 of the selected row and is later
                        // used in release messages.
                        usedMacDeviceList[macAddress] = dgvDeviceList.Rows[dgvDeviceIndex].Cells[0].Value.ToString();
                    }

                    // Marks the row so the list shows which device is in use.
                    dgvDeviceList.Rows[dgvDeviceIndex].Cells[2].Value = "Connected";
                    // The device list is locked while connected, so the selected row, and with it
                    // dgvDeviceIndex, cannot change.
                    dgvDeviceList.Enabled = false;
                    connectInProgress = false;
                    deviceConnected = true;

                    RefreshControl();

                    LogFile.SysLogWrite("Connected to " + dgvDeviceList.Rows[dgvDeviceIndex].Cells[0].Value + ".",
                                            LogFile.LogType.Info);
                }
                else
                {    // 接続失敗
                    // Passing true starts the hold timer, so the error clears itself after the
                    // timer interval.
                    DisplayMessage("Error: Cannot connect.", true);
                    LogFile.SysLogWrite("Cannot connect to " + dgvDeviceList.Rows[dgvDeviceIndex].Cells[0].Value + ".",
                                            LogFile.LogType.Err);
                    connectInProgress = false;
                    RefreshControl();
                }
            }
            catch (Exception)
            {
                // CommandSetに作成していたインスタンスが何らかの理由で不正になっている
                // とりあえず作り直してみます。
                if (com.client != null)
                {
                    // The old client is closed before it is dropped, so its socket is released.
                    com.client.Close();
                }
                // A new Communication is built for the next attempt. Searches and connects after
                // this use the new client.
                com = new Communication();

                DisplayMessage("Error: Cannot connect.", true);
                LogFile.SysLogWrite("Cannot connect to " + dgvDeviceList.Rows[dgvDeviceIndex].Cells[0].Value + ".",
                                        LogFile.LogType.Err);
                connectInProgress = false;
                RefreshControl();
            }
        }

        /// <summary>
        /// Can be called with no connection. The status cell update is wrapped because
        /// dgvDeviceIndex may be past the end after the list was rebuilt.
        /// </summary>
        private void DisconnectDevice()
        {
            // Closing only happens when a client exists and is connected, so calling this twice in
            // a row does nothing the second time.
            if (com.client != null)
            {
                if (com.client.Connected)
                {
                    com.client.Close();
                    LogFile.SysLogWrite("Disconnected.", LogFile.LogType.Info);
                }
            }
            try
            {
                dgvDeviceList.Rows[dgvDeviceIndex].Cells[2].Value = "Disconnected";
            }
            catch (Exception){}

            // Clears the values before the grid is disabled, so data from one tool is not shown
            // next to another.
            ClearWithBlank();
            dgvDeviceList.Enabled = true;
            deviceConnected = false;
            // Lets RefreshControl offer Start again, even when Load had turned it off for a
            // missing client.
            searchEnable = true;

            // With a limit set, only the oldest session pairing is dropped once the count goes
            // over it. For example, with a limit of 2 and 3 pairings, one is released.
            if (maxPairingDevice != 0)
            {
                // Counts only pairings made in this session. Pairings that existed before are
                // never counted.
                if (maxPairingDevice < usedMacList.Count)
                {
                    // Starts the release in the background. This method goes on without waiting
                    // for it to finish.
                    ReleaseDeviceOldest();
                }
            }

            // Rebuilds the buttons for the disconnected state: Read, Write, Clear and the data
            // grid are turned off.
            RefreshControl();
        }

        /// <summary>
        /// Reads each item in table order and fills the grid row whose index equals DataUnit.Index.
        /// Any exception stops the run, reports the item id and disconnects.
        /// </summary>
        private async Task ReadDataAll()
        {

            // A continuous bar, advanced below after each item is read.
            StartProgressBar(ProgressBarStyle.Continuous);

            // Holds the item currently being read, so the catch can name the one that failed.
            string id = "";

            try
            {
                foreach (DataUnit data in dataList)
                {
                    id = data.Item;
                    // Each reply is awaited before the next request is sent, so frames never
                    // overlap on the stream.
                    String value = await ReadCommand(data.Identifier);

                    // Uses Index, which starts at 0, so the bar reaches at most (100*16)/17 = 94
                    // before it is hidden.
                    ssProgressBar.Value = (100 * data.Index) / dataList.Count();

                    // Splits the reply into text elements. For ASCII replies each character is one
                    // element, so the offsets below act as character positions.
                    StringInfo si = new StringInfo(value);
                    // Each branch below takes a slice that starts after the four-character header
                    // and turns it into the form the grid shows.
                    if (data.Item == ALPHA_COEFFICIENT || data.Item == BETA_COEFFICIENT)
                    {
                        // Alpha and Beta are shown as integers, so "0012" is displayed as 12.
                        dgvData.Rows[data.Index].Cells[1].Value = int.Parse(si.SubstringByTextElements(4, data.Digit));
                    }
                    else if (data.Item == GAMMA_COEFFICIENT)
                    {
                        // Inverse of the gamma write. "0125" shows as "12.5". For "0050" the
                        // leading zero is dropped, giving "5.0".
                        String tmp = si.SubstringByTextElements(4, data.Digit);
                        // For tmp "0125", characters 1 and 2 give "12" and character 3 gives "5".
                        // Character 0 is the padding that the write side adds.
                        String integer = tmp.Substring(1, 2);
                        if (integer[0] == '0')
                        {
                            // Drops the leading zero of a one-digit integer part, so "05" becomes
                            // "5".
                            integer = integer.Substring(1, 1);
                        }
                        String decimals1 = tmp.Substring(3, 1);

                        // Rebuilds the display form with a dot, which is the form the gamma
                        // validation pattern expects.
                        dgvData.Rows[data.Index].Cells[1].Value = integer + "." + decimals1;

                    }
                    else if (data.Item == BUZZER_TIMER)
                    {
                        // Reverse lookup from the four-character code to its seconds key. An
                        // unknown code makes First throw, which lands in the catch and
                        // disconnects.
                        var vkp = buzzerTimeList.First(x => x.Value == si.SubstringByTextElements(4, data.Digit));
                        // The cell gets the seconds key, which is one of the combo box's items.
                        dgvData.Rows[data.Index].Cells[1].Value = vkp.Key;
                    }
                    else if (data.Item == COUNTER_VALUE)
                    {
                        // Skips the two leading "00" that the write side adds. "00001234" shows as
                        // 1234.
                        dgvData.Rows[data.Index].Cells[1].Value = int.Parse(si.SubstringByTextElements(6, data.Digit));

                    }
                    else
                    {
                        // Takes the field width from element 4. For the serial number that is ten
                        // characters, ending at element 14 of the 17-byte reply.
                        string value_ = si.SubstringByTextElements(4, data.Digit);
                        // Only letters, digits, whitespace, '_' and '-' are accepted. Anything
                        // else is thrown so the catch can report which item failed.
                        Regex ascii1 = new Regex(@"^[a-zA-Z\d\s_-]+$");
                        // Padding spaces pass because \s is allowed, so a short value is kept with
                        // its trailing spaces.
                        if (ascii1.IsMatch(value_) == true)
                        {
                            dgvData.Rows[data.Index].Cells[1].Value = value_;

                        }
                        else
                        {
                            // Raised only to reach the catch, which logs the id of this item.
                            throw new Exception();
                        }
                    }

                    // Colours match the rules used when the rows were built: grey for read-only,
                    // yellow for locked, and white for editable.
                    if (data.Editable == false)
                    {
                        dgvData.Rows[data.Index].ErrorText = null;
                        dgvData.Rows[data.Index].Cells[1].Style.BackColor = Color.LightGray;
                    }
                    else if (data.Protect && (!authenticated))
                    {
                        dgvData.Rows[data.Index].ErrorText = null;
                        dgvData.Rows[data.Index].Cells[1].Style.BackColor = Color.Yellow;
                    }
                    else if (data.Editable)
                    {
                        dgvData.Rows[data.Index].ErrorText = null;
                        dgvData.Rows[data.Index].Cells[1].Style.BackColor = Color.White;
                    }
                }

                // Logged only when every item was read without an exception.
                LogFile.SysLogWrite("Data read.", LogFile.LogType.Info);
            }
            catch (Exception)
            {
                // Shown with the hold timer, so the message clears itself.
                DisplayMessage("Error:Cannot read:" + id, true);
                LogFile.SysLogWrite("Cannot read:" + id, LogFile.LogType.Err);
                // Any read failure ends the connection. The handler then leaves Read and Write
                // disabled.
                DisconnectDevice();
            }
            StopProgressBar();
        }

        /// <summary>
        /// The identifier is two characters: a letter and one digit. "r9" becomes ('r', 9). A
        /// non-digit second character makes int.Parse throw, and ReadDataAll catches it.
        /// </summary>
        async private Task<string> ReadCommand(string id)
        {
            /*
            * Example:
            *   readCommand("r0")
            *   readCommand("r1")
            *   readCommand("l1")
            */

            return await ReadCommand(id[0], int.Parse(id[1].ToString()));
        }

        /// <summary>
        /// Builds a 17-byte read request and reads one 17-byte reply. Example: ('l',1) gives ESC
        /// "rl1" "00000000000" CR LF, which is 1+1+1+1+11+2 = 17 bytes.
        /// </summary>
        async private Task<string> ReadCommand(char id0, int id1)
        {
            /*
            * Example:
            *   ReadCommand('r',0)
            *   ReadCommand('r',1)
            *   ReadCommand('l',1)
            */


            String request = String.Format("{0}r{1}{2}00000000000\r\n",
                Convert.ToChar(027).ToString(),
                id0.ToString(),
                id1.ToString());

            // ASCII keeps the byte count equal to the character count, which the 17-byte framing
            // depends on.
            Byte[] requestData = System.Text.Encoding.ASCII.GetBytes(request);
            // Only the request is sent asynchronously. The sleep below still blocks the UI thread
            // for readDelay.
            await com.peerStream.WriteAsync(requestData, 0, requestData.Length);


            /*
            *  Answer:
            *    "dddddddddddd"
            */
            Byte[] dataByte = new Byte[17];
            // The pause before the read gives the tool time to answer. readDelay comes from
            // settings, or 200 ms when they don't parse.
            Thread.Sleep(readDelay);
            // The reply may come in pieces: reads go on until all 17 bytes or the end of the stream.
            int count = 0;
            // Number of bytes returned by the latest read. A result of 0 means the stream ended
            // and stops the loop.
            int n;
            // Each read asks only for the bytes still missing. For example, after 10 of 17 bytes
            // the next read requests at most 7.
            while (count < dataByte.Length &&
                   (n = await com.peerStream.ReadAsync(dataByte, count, dataByte.Length - count)) > 0)
            {
                // Moves the write offset forward, so each piece lands right after the previous
                // one.
                count += n;
            }

            // Callers take the value from text element 4 onward, after the four header characters
            // echoed at the front of the reply.
            string data = System.Text.Encoding.ASCII.GetString(dataByte);

            // If the stream ended early, the bytes not filled remain 0 and decode as NUL
            // characters.
            return data;
        }

        /* ---For Write data---*/
        async private Task WriteDataAll()
        {
            // Carries each item's acknowledgement to the next loop test and to the commit check
            // after the loop.
            bool result;

            // Every item is sent on each Write, whether or not it changed, because the list holds
            // all of dataList with the grid text copied in.
            List<DataUnit> writeData = genWriteData();
            // Starts true so that the commit check after the loop needs every item to keep it
            // true.
            result = true;


            // A continuous bar, advanced at the start of each item.
            StartProgressBar(ProgressBarStyle.Continuous);

            int writeDataCounter = 0;

            foreach (DataUnit data in writeData)
            {/* handle number separately*/
                // The percentage is taken before the counter moves, so it runs 0..94 for 17 items
                // and never shows 100.
                ssProgressBar.Value = (100 * writeDataCounter) / writeData.Count();
                writeDataCounter += 1;

                // Each branch turns the grid text into the payload the tool expects, and pads it
                // to 11 characters with zeros or spaces.
                if (data.Item == ALPHA_COEFFICIENT || data.Item == BETA_COEFFICIENT)
                {
                    try
                    {

                        // Zero-padded to four digits, so 12 is sent as "0012". Non-numeric text
                        // makes int.Parse throw, which counts as a failure.
                        result = await WriteCommand(data.Identifier, string.Format("{0:D4}", int.Parse(data.Value)), "00000000000", false);


                    }
                    catch (System.Exception)
                    {
                        result = false;
                    }
                }
                else if (data.Item == GAMMA_COEFFICIENT)
                {
                    // Gamma is sent as four digits with the dot removed. "12.5" becomes "0125".
                    // "5.0" becomes "050", which is three long, so it is padded to "0050".
                    string value = '0' + data.Value.Replace(".", "");
                    // A length of 3 means a single integer digit. Two integer digits already give
                    // four characters.
                    if (value.Length == 3)
                    {
                        value = '0' + value;
                    }
                    // Gamma has no try block here. Errors raised inside the frame writer are
                    // handled by WriteCommand, which disconnects.
                    result = await WriteCommand(data.Identifier, value, "00000000000", false);

                }
                else if (data.Item == BUZZER_TIMER)
                {
                    // The cell holds a seconds key from buzzerTimeList. The indexer throws if the
                    // key is not in the table.
                    result = await WriteCommand(data.Identifier, buzzerTimeList[data.Value], "00000000000", false);

                }
                else if (data.Item == COUNTER_VALUE)
                {
                    try
                    {
                        // Sent as eight characters: "00" plus six digits, so 1234 becomes
                        // "00001234". ReadDataAll reads it back from element 6 for that reason.
                        result = await WriteCommand(data.Identifier, "00" + string.Format("{0:D6}", int.Parse(data.Value)), "00000000000", false);
                    }
                    catch (System.Exception)
                    {
                        result = false;
                    }

                }
                else
                {
                    // Text items are padded with spaces rather than zeros.
                    result = await WriteCommand(data.Identifier, data.Value, "           ", false);


                }
                // Stops at the first refusal or error, so later items are not sent.
                if (result == false)
                {
                    break;
                }
            } // End of foreach

            // WriteEEPROM runs only when every item was acknowledged, thanks to short-circuit
            // evaluation. A refused commit counts as a failed write.
            if (result == true && WriteEEPROM())
            {
                LogFile.SysLogWrite("Data write.", LogFile.LogType.Info);
            }
            else
            {
                // The same message covers both a refused item and a refused commit.
                DisplayMessage("Error:Cannot write", true);
                LogFile.SysLogWrite("Cannot write.", LogFile.LogType.Err);
            }

            StopProgressBar();
        }

        /// <summary>
        /// Wraps the frame writer. Any exception is shown, logged and ends the connection, then
        /// false comes back so WriteDataAll stops its loop; a frame the tool refuses gives false too.
        /// </summary>
        private async Task<bool> WriteCommand(string id, string data, string fill, bool asyncEnable)
        {
            /*
             * Example:
             *   writeCommand('r',0,"09170434")
             *   writeCommand('r',1,"09170435")
             *   writeCommand('l',1,"09170435")
             */
            bool ack;
            // Exceptions from parsing the identifier, writing the frame or reading the
            // acknowledgement all land in the same catch.
            try
            {
                // The identifier is two characters. The second must be a single digit, for example
                // "a2" gives 'a' and 2.
                ack = await WriteCommand(id[0], int.Parse(id[1].ToString()), data, fill, asyncEnable);
            }
            catch (Exception)
            {
                // Shown with the hold timer, so the message clears itself.
                DisplayMessage("Error:Cannot write.", true);
                LogFile.SysLogWrite("Cannot write.", LogFile.LogType.Err);
                // A thrown error ends the connection. btnWrite_Click then sees deviceConnected
                // false and keeps its buttons off.
                DisconnectDevice();
                // False here and a refused acknowledgement both stop WriteDataAll's loop.
                return false;
            }

            // False when the tool answered with anything other than acknowledgement.
            return ack;
        }

        /// <summary>
        /// Frame layout: ESC, 'w', the two identifier characters, exactly 11 payload characters,
        /// then CR LF. The payload is data padded with fill and cut to 11. Example: "09170434" plus
        /// eleven spaces gives "09170434   ", and "0123" plus zeros gives "01230000000". If
        /// data+fill is shorter than 11, Substring throws. Returns whether the tool acknowledged it.
        /// </summary>
        async private Task<bool> WriteCommand(char id0, int id1, string data, string fill, bool asyncEnable)
        {
            /*
            * Example:
            *  WriteCommand('r',0,"09170434")
            *  WriteCommand('r',1,"09170435")
            *  WriteCommand('l',1,"09170435")
            */

            string request = String.Format("{0}w{1}{2}{3}\r\n",
                Convert.ToChar(027).ToString(),
                id0.ToString(),
                id1.ToString(),
                (data + fill).Substring(0, 11)
                );

            // ASCII makes the 17 characters 17 bytes: 1+1+1+1+11+2.
            Byte[] dataByte = System.Text.Encoding.ASCII.GetBytes(request);

            // Every call in this form passes false, so writes go through the blocking Write.
            if (asyncEnable)
            {
                await com.peerStream.WriteAsync(dataByte, 0, dataByte.Length);
            }
            else
            {
                com.peerStream.Write(dataByte, 0, dataByte.Length);
            }
            // Waits for the single reply byte before the write delay, so the next frame is not
            // sent while the tool is still answering.
            bool ack = ReadACK();
            // The delay is added after every frame, accepted or not.
            Thread.Sleep(writeDelay);
            return ack;
        }

        /// <summary>
        /// Reads one byte. 0x06 means accepted. 0x15, any other byte, or a zero-length read gives
        /// false.
        /// </summary>
        private bool ReadACK()
        {
            // A one-byte buffer, so only the first byte of the reply is consumed.
            Byte[] dataByte = new Byte[1];
            // A blocking read on the UI thread. It waits until the tool sends a byte or the stream
            // ends.
            int n = com.peerStream.Read(dataByte, 0, dataByte.Length);

            // A zero-length read is treated as a refusal.
            if (n == 1)
            {
                if (dataByte[0] == '\x06')
                {
                    return true;
                }
                else if (dataByte[0] == '\x15')
                {
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /* --- dataList ---*/
        public List<DataUnit> CheckChangedData()
        {
            // Returns only the items whose grid text differs from the stored value. ChangeValue
            // also stores the new text, so each change is reported once.
            List<DataUnit> writeData = new List<DataUnit>();
            foreach (DataUnit data in dataList)
            {
                // The cell is found by Index, which works because rows were added in dataList
                // order.
                if (data.ChangeValue(dgvData.Rows[data.Index].Cells[1].Value))
                {
                    writeData.Add(data);

                }

            }
            return writeData;
        }
        /// <summary>
        /// Returns the same DataUnit objects as dataList, so their Value is overwritten with the
        /// grid text. writeData[data.Index] only works because Index equals position, and a null
        /// cell throws here.
        /// </summary>
        public List<DataUnit> genWriteData()
        {
            // Returns a new list, but its elements are the same DataUnit objects held in dataList.
            List<DataUnit> writeData = new List<DataUnit>();
            foreach (DataUnit data in dataList)
            {
                writeData.Add(data);
                writeData[data.Index].Value = dgvData.Rows[data.Index].Cells[1].Value.ToString();
            }
            // Items stay in dataList order, so writes go in the same order as reads.
            return writeData;
        }

        /// <summary>
        /// Rebuilds every button state from the flags. While disconnected, Stop is always the
        /// opposite of Start.
        /// </summary>
        private void RefreshControl()
        {
            // The connected layout: search and connect are off, while disconnect, read, write and
            // the data grid are on.
            if (deviceConnected)
            {
                ControlStartSearchEnable(false);
                ControlStopSearchEnable(false);

                btnConnect.Enabled = false;
                tsBtnConnect.Enabled = false;
                tmItemConnect.Enabled = false;

                btnDisconnect.Enabled = true;
                tsBtnDisconnect.Enabled = true;
                tmItemDisconnect.Enabled = true;

                btnRead.Enabled = true;
                btnWrite.Enabled = true;
                // Other modes leave Clear as it was. When disconnected, Clear is always turned
                // off.
                if (functionMode == 0)
                {
                    btnClear.Enabled = true;
                }
                dgvData.Enabled = true;

                SetConnectStatus(true);
            }
            else
            {
                // While a search is running, Start keeps the state StartSearchAsync gave it.
                if (searchInProgress == false)
                {
                    if (searchEnable)
                    {
                        ControlStartSearchEnable(true);
                    }
                    else
                    {
                        ControlStartSearchEnable(false);
                    }
                }

                // Stop follows Start, so exactly one of the two is enabled.
                if (btnStartSearch.Enabled)
                {
                    ControlStopSearchEnable(false);
                }
                else
                {
                    ControlStopSearchEnable(true);
                }

                if (connectEnable)
                {
                    btnConnect.Enabled = true;
                    tsBtnConnect.Enabled = true;
                    tmItemConnect.Enabled = true;
                }
                else
                {
                    btnConnect.Enabled = false;
                    tsBtnConnect.Enabled = false;
                    tmItemConnect.Enabled = false;
                }

                // While disconnected, Disconnect, Read, Write and Clear are all off.
                btnDisconnect.Enabled = false;
                tsBtnDisconnect.Enabled = false;
                tmItemDisconnect.Enabled = false;

                btnRead.Enabled = false;
                btnWrite.Enabled = false;
                btnClear.Enabled = false;

                // The data grid can't be edited without a connection.
                dgvData.Enabled = false;

                SetConnectStatus(false);

            }

            // Repaints at once, because several callers go on to block the UI thread.
            Refresh();
        }

        /// <summary>
        /// Sets the button, toolbar button and menu item together, so the three stay in step.
        /// </summary>
        private void ControlStartSearchEnable(bool enable)
        {
            btnStartSearch.Enabled = enable;
            tsBtnStartSearch.Enabled = enable;
            tmItemStartSearch.Enabled = enable;
        }

        /// <summary>
        /// Same as the Start group, applied to the Stop controls.
        /// </summary>
        private void ControlStopSearchEnable(bool enable)
        {
            btnStopSearch.Enabled = enable;
            tsBtnStopSearch.Enabled = enable;
            tmItemStopSearch.Enabled = enable;
        }

        /// <summary>
        /// With timerErase true, the message clears when timerMessageHold next ticks. The designer
        /// sets that timer to 5000 ms.
        /// </summary>
        public void DisplayMessage(string message, bool timerErase)
        {
            lbMessage.Text = message;
            // With false, the timer is stopped and the message stays until it is replaced.
            timerMessageHold.Enabled = timerErase;
        }

        /// <summary>
        /// Drives the status label shown in the status bar: green with "Connected", yellow with
        /// "Not connected".
        /// </summary>
        public void SetConnectStatus(bool connected)
        {
            if (connected)
            {
                DisplayStatus("Connected");
                lbStatus.BackColor = Color.LightGreen;
            }
            else
            {
                DisplayStatus("Not connected");
                lbStatus.BackColor = Color.Yellow;
            }
        }

        public void DisplayStatus(string status)
        {
            lbStatus.Text = status;
        }

        /// <summary>
        /// Marquee is used for searching and removal, and Continuous for read and write progress.
        /// </summary>
        public void StartProgressBar(ProgressBarStyle style)
        {
            ssProgressBar.Style = style;
            ssProgressBar.Enabled = true;
            ssProgressBar.Visible = true;
        }
        /// <summary>
        /// Hides the bar until StartProgressBar shows it again.
        /// </summary>
        public void StopProgressBar()
        {
            ssProgressBar.Enabled = false;
            ssProgressBar.Visible = false;
        }
        /// <summary>
        /// The result is inverted: true means the value did not match. On a match, validValue gets
        /// the "valid" group, which is the input without surrounding whitespace.
        /// </summary>
        private static bool InputValidation(string regexPattern, string value, ref string validValue)
        {

            // A new Regex is built for each call, so patterns that change per item, such as the
            // width put in for MAXLEN, are always current.
            Regex inputPattern = new Regex(@regexPattern);

            // On a mismatch validValue is left as it was. The caller passes "" in.
            if (inputPattern.IsMatch(value) == false)
            {
                return true;
            }
            else
            {
                // Matches a second time to get at the named group. The pattern is anchored, so
                // there is a single match.
                Match inputCheck = inputPattern.Match(value);

                // With the pattern "^\s*(?<valid>...)\s*$", input " AB12 " gives "AB12".
                validValue = inputCheck.Groups["valid"].Value;
                return false;
            }
        }

        /// <summary>
        /// Run on disconnect so values from one tool are not shown with the next one. The buzzer
        /// gets "0" because the combo needs a listed key.
        /// </summary>
        private void ClearWithBlank()
        {
            // Every row is emptied. The buzzer instead gets a value its combo box lists.
            foreach (DataUnit data in dataList)
            {
                if (data.Item == BUZZER_TIMER)
                {
                    dgvData.Rows[data.Index].Cells[1].Value = "0";
                }
                else
                {
                    // An empty string fails every validation pattern, so a row edited while blank
                    // is marked invalid.
                    dgvData.Rows[data.Index].Cells[1].Value = "";
                }
            }
        }

        /// <summary>
        /// Read-only rows are grey and get a fixed description. Protected rows stay read-only and
        /// yellow until a password is entered.
        /// </summary>
        private void AddRow_dgvData(string item, string value, string description, bool editable, bool protect)
        {
            // The new row is always last, because AllowUserToAddRows is false and there is no
            // placeholder row at the end.
            dgvData.Rows.Add();
            int rowCnt = dgvData.Rows.Count - 1;

            // Columns 0, 1 and 2 are Item, Value and Description, the same columns the name-based
            // lookups below refer to.
            dgvData.Rows[rowCnt].Cells[0].Value = item;
            dgvData.Rows[rowCnt].Cells[1].Value = value;
            dgvData.Rows[rowCnt].Cells[2].Value = description;

            // The Item and Description cells are always grey, as those columns are read-only.
            dgvData.Rows[rowCnt].Cells["Item"].Style.BackColor = Color.LightGray;
            dgvData.Rows[rowCnt].Cells["Description"].Style.BackColor = Color.LightGray;

            if (editable == false)
            {
                dgvData.Rows[rowCnt].Cells["Value"].Style.BackColor = Color.LightGray;
                dgvData.Rows[rowCnt].Cells["Value"].ReadOnly = true;
                // The description is replaced for locked rows. dgvData_CellClick only restores it
                // for protected editable rows.
                dgvData.Rows[rowCnt].Cells["Description"].Value = "Impossible to input";
                return;
            }

            // Locked until dgvData_CellClick gets a correct password. That handler makes these
            // cells white and editable again.
            if (protect && (!authenticated))
            {
                dgvData.Rows[rowCnt].Cells[1].Style.BackColor = Color.Yellow;
                dgvData.Rows[rowCnt].Cells[1].ReadOnly = true;
            }
        }

        /// <summary>
        /// The value cell becomes a combo box whose items are the keys of buzzerTimeList, in table
        /// order.
        /// </summary>
        private void AddRowComb_dgvData(string item, string value, string description, bool editable)
        {   /* only for no-editable */
            // The row is added as a text row first, then its Value cell is replaced.
            dgvData.Rows.Add();
            int rowCnt = dgvData.Rows.Count - 1;
            // Puts a combo cell in this row's Value column. The other rows keep text cells.
            dgvData["Value", rowCnt] = new DataGridViewComboBoxCell();

            dgvData.Rows[rowCnt].Cells[0].Value = item;
            // The initial value "0" is a key in buzzerTimeList, so it matches an item added below.
            dgvData.Rows[rowCnt].Cells[1].Value = value;
            dgvData.Rows[rowCnt].Cells[2].Value = description;

            dgvData.Rows[rowCnt].Cells[0].Style.BackColor = Color.LightGray;
            dgvData.Rows[rowCnt].Cells[2].Style.BackColor = Color.LightGray;

            // When the table marks the buzzer editable, its combo stays open to the user
            // regardless of authentication.
            if (editable == false)
            {
                dgvData.Rows[rowCnt].Cells[1].Style.BackColor = Color.LightGray;
                dgvData.Rows[rowCnt].Cells[1].ReadOnly = true;
            }

            // Items follow the dictionary's enumeration order, so the seconds appear as listed in
            // the table.
            foreach (string line in buzzerTimeList.Keys)
            {
                ((DataGridViewComboBoxCell)dgvData.Rows[rowCnt].Cells["Value"]).Items.Add(line);
            }
        }

        /// <summary>
        /// Opens the version dialog modally.
        /// </summary>
        private void tmVersion_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();
        }

        private void tsBtnStartSearch_Click(object sender, EventArgs e)
        {
            StartSearchAsync();
        }

        private void tsBtnStopSearch_Click(object sender, EventArgs e)
        {
            StopSearch();
        }

        private void tsBtnConnect_Click(object sender, EventArgs e)
        {
            ConnectAndRead(sender, e);
        }

        private void tsBtnDisconnect_Click(object sender, EventArgs e)
        {
            DisconnectDevice();
        }

        /// <summary>
        /// Disables itself on the first tick, so each message is cleared once.
        /// </summary>
        private void timerMessageHold_Tick(object sender, EventArgs e)
        {
            timerMessageHold.Enabled = false;
            lbMessage.Text = "";
        }

        /// <summary>
        /// Runs another search only while a periodic search is active, which is shown by Start
        /// being disabled.
        /// </summary>
        private void timerSearchPeriod_Tick(object sender, EventArgs e)
        {
            // A disabled Start means a periodic search is still active. After StopSearch, Start is
            // re-enabled and ticks do nothing.
            if (btnStartSearch.Enabled == false)
            {
                StartSearchAsync();
            }
        }
        /// <summary>
        /// Exit raises FormClosing, so the connected check and the exit prompt still apply and can
        /// keep the form open.
        /// </summary>
        private void tmItemExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void tmItemStartSearch_Click(object sender, EventArgs e)
        {
            StartSearchAsync();
        }

        private void tmItemStopSearch_Click(object sender, EventArgs e)
        {
            StopSearch();
        }

        /// <summary>
        /// After the dialog, only Stop visibility is refreshed. Delays and period are not reloaded
        /// here.
        /// </summary>
        private void tmItemPreference_Click(object sender, EventArgs e)
        {
            EnvForm envForm = new EnvForm();
            envForm.ShowDialog();
            SetVisibleStopSearch();
        }

        /// <summary>
        /// After the dialog, Stop visibility is refreshed the same way as for preferences.
        /// </summary>
        private void tmItemChangePassword_Click(object sender, EventArgs e)
        {
            ChgPassForm newForm = new ChgPassForm();
            newForm.ShowDialog();
            SetVisibleStopSearch();
        }

        /// <summary>
        /// A period of "0" means single-shot search, so every Stop control is hidden.
        /// </summary>
        private void SetVisibleStopSearch()
        {
            // Compares the raw setting text, so only exactly "0" hides Stop.
            if (ToolDataLibrary.EnvSettings.SystemDataToolData.SearchPeriod == "0")
            {
                btnStopSearch.Visible = false;
                tmItemStopSearch.Visible = false;
                tsBtnStopSearch.Visible = false;
            }
            else
            {
                btnStopSearch.Visible = true;
                tmItemStopSearch.Visible = true;
                tsBtnStopSearch.Visible = true;
            }
        }

        private void tmItemConnect_Click(object sender, EventArgs e)
        {
            ConnectAndRead(sender, e);
        }

        private void tmItemDisconnect_Click(object sender, EventArgs e)
        {
            DisconnectDevice();
        }

        private void tmItemRemove_Click(object sender, EventArgs e)
        {
            // Nothing is selected in an empty list, so there is nothing to remove.
            if (dgvDeviceList.Rows.Count == 0)
            {
                return;
            }

            // Switches to the disconnected layout before removing.
            deviceConnected = false;
            RefreshControl();

            // Row index and macAddressList stay aligned through the shared fill order in
            // StartSearchAsync.
            dgvDeviceIndex = dgvDeviceList.CurrentRow.Index;
            macAddress = macAddressList[dgvDeviceIndex];
            StartProgressBar(ProgressBarStyle.Marquee);
            RefreshControl();

            // Runs on the UI thread, so the window doesn't respond until DeleteDevice returns.
            com.DeleteDevice(macAddress);
            StopProgressBar();
        }

        private void dgvData_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Only dgvData is wired to this handler, so the sender is always that grid.
            DataGridView senderGrid = (DataGridView)sender;

            // Skips rows that were not edited. Leaving an untouched row, such as one filled by a
            // read, is not checked again.
            if (e.RowIndex == senderGrid.NewRowIndex || !senderGrid.IsCurrentRowDirty)
            {
                return;
            }

            // Only the Value column is checked. The other columns are read-only.
            if (senderGrid.Columns[e.ColumnIndex].Name == "Value")
            {
                string value;
                try
                {
                    // A null cell makes ToString throw. The empty string used instead then fails
                    // every pattern below.
                    value = senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                }
                catch (Exception)
                {
                    value = "";
                }
                // Receives the trimmed value when the input matches.
                string fixedValue = "";
                // True means invalid, following InputValidation's inverted result.
                bool result = false;

                // The row is found by its Item text, so the branches depend on the label
                // constants.
                string itemName = senderGrid.Rows[e.RowIndex].Cells["Item"].Value.ToString();
                DataUnit dataUnit;
                string regexStr;

                // Each branch reads the field width from dataList and puts it into its pattern.
                if (itemName == SERIAL_NO)
                {
                    // Index equals the position in dataList, so it can be used as the array index.
                    int nameIdx = dataList.First(x => x.Item == SERIAL_NO).Index;
                    dataUnit = dataList[nameIdx];

                    // Read-only rows are not validated, and the whole row check ends here.
                    if (dataUnit.Editable == false)
                    {
                        return;
                    }

                    // MAXLEN is replaced by the field width. For width 10 the pattern accepts 1 to
                    // 10 ASCII letters, digits, '_' or '-', the characters a frame can carry.
                    regexStr = @"^\s*(?<valid>[a-zA-Z0-9_-]{1,MAXLEN})\s*$";
                    // With width 10 the quantifier becomes {1,10}.
                    regexStr = regexStr.Replace("MAXLEN", dataUnit.Digit.ToString());

                    result = InputValidation(regexStr, value, ref fixedValue);
                }

                else if (itemName == DEVICE_TYPE)
                {
                    int nameIdx = dataList.First(x => x.Item == DEVICE_TYPE).Index;
                    dataUnit = dataList[nameIdx];

                    if (dataUnit.Editable == false)
                    {
                        return;
                    }

                    // Same rule as the serial number: 1 to 10 letters, digits, '_' or '-'.
                    regexStr = @"^\s*(?<valid>[a-zA-Z0-9_-]{1,MAXLEN})\s*$";
                    regexStr = regexStr.Replace("MAXLEN", dataUnit.Digit.ToString());

                    result = InputValidation(regexStr, value, ref fixedValue);
                }
                else if (itemName == COUNTER_VALUE)
                {
                    int nameIdx = dataList.First(x => x.Item == COUNTER_VALUE).Index;
                    dataUnit = dataList[nameIdx];

                    if (dataUnit.Editable == false)
                    {
                        return;
                    }

                    // With width 6, "1234567" fails. WriteDataAll can then pad the value with
                    // {0:D6} without losing digits.
                    regexStr = @"^\s*(?<valid>\d{1,MAXLEN})\s*$";
                    regexStr = regexStr.Replace("MAXLEN", dataUnit.Digit.ToString());

                    result = InputValidation(regexStr, value, ref fixedValue);
                }
                else if (itemName == LOT_NO)
                {
                    int nameIdx = dataList.First(x => x.Item == LOT_NO).Index;
                    dataUnit = dataList[nameIdx];

                    if (dataUnit.Editable == false)
                    {
                        return;
                    }

                    // Lot numbers allow only letters and digits, so '_' and '-' are rejected here.
                    regexStr = @"^\s*(?<valid>[a-zA-Z0-9]{1,MAXLEN})\s*$";
                    regexStr = regexStr.Replace("MAXLEN", dataUnit.Digit.ToString());

                    result = InputValidation(regexStr, value, ref fixedValue);
                }

                else if ((itemName == BROKEN_HISTORY_1 ||
                        itemName == BROKEN_HISTORY_2 ||
                        itemName == BROKEN_HISTORY_3 ||
                        itemName == BROKEN_HISTORY_4 ||
                        itemName == BROKEN_HISTORY_5 ||
                        itemName == BROKEN_HISTORY_6 ||
                        itemName == BROKEN_HISTORY_7 ||
                        itemName == BROKEN_HISTORY_8 ||
                        itemName == BROKEN_HISTORY_9 ||
                        itemName == BROKEN_HISTORY_10 ))
                {
                    // All ten history rows use the width of the first one, which is 8 for each of
                    // them.
                    int nameIdx = dataList.First(x => x.Item == BROKEN_HISTORY_1).Index;
                    // The history rows have no editable check here, because the table makes all
                    // ten editable.
                    dataUnit = dataList[nameIdx];

                    regexStr = @"^\s*(?<valid>[a-zA-Z0-9]{1,MAXLEN})\s*$";
                    regexStr = regexStr.Replace("MAXLEN", dataUnit.Digit.ToString());

                    result = InputValidation(regexStr, value, ref fixedValue);
                }

                else if (itemName == ALPHA_COEFFICIENT || itemName == BETA_COEFFICIENT)
                {
                    // Beta shares Alpha's width, which is 4 for both.
                    int nameIdx = dataList.First(x => x.Item == ALPHA_COEFFICIENT).Index;
                    dataUnit = dataList[nameIdx];

                    // For width 4, 0 to 9999 is accepted, so {0:D4} on write never gives more than
                    // four digits.
                    regexStr = @"^\s*(?<valid>\d{1,MAXLEN})\s*$";
                    regexStr = regexStr.Replace("MAXLEN", dataUnit.Digit.ToString());

                    result = InputValidation(regexStr, value, ref fixedValue);
                }

                else if (itemName == GAMMA_COEFFICIENT)
                {
                    // One or two integer digits and exactly one decimal, such as "5.0" or "12.5".
                    // This matches the four-character gamma encoding.
                    string regex = @"^\s*(?<valid>[0-9]{1,2}\.[0-9]{1})\s*$";
                    // "5" or "12.55" fail. "5.0" and "12.5" pass.
                    result = InputValidation(regex, value, ref fixedValue);
                }

                else if (itemName == BUZZER_TIMER)
                {
                    // The combo box only offers keys from buzzerTimeList, so there is nothing to
                    // check.
                    return;
                }

                // The invalid value is kept in the cell and marked with red and an error text, so
                // the user can correct it.
                if (result)
                {
                    // Shows the error glyph on the row header.
                    senderGrid.Rows[e.RowIndex].ErrorText = "Invalid data";
                    senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.Red;
                    // Write stays disabled while a row is invalid. A valid row turns it back on
                    // only when a device is connected.
                    btnWrite.Enabled = false;
                    return;
                }
                // Writes back the trimmed value, so " AB12 " is stored as "AB12".
                if (value != fixedValue)
                {
                    // Stores the trimmed text, which is what genWriteData later sends.
                    senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = fixedValue;
                }
                // Clears the error mark left by an earlier invalid entry.
                senderGrid.Rows[e.RowIndex].ErrorText = null;
                senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.White;

                // Write comes back only when there is a device to write to.
                if (deviceConnected)
                {
                    btnWrite.Enabled = true;
                }
            }
        }

        private void dgvData_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// e.RowIndex is used as an index into dataList. This relies on grid rows being added in
        /// dataList order.
        /// </summary>
        private void dgvData_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row and is excluded. Any click on a locked row opens the
            // password prompt.
            if (e.RowIndex >= 0 && dataList[e.RowIndex].Editable && dataList[e.RowIndex].Protect && !authenticated)
            {
                // Shown modally. Only an OK result unlocks the rows.
                PassForm passForm = new PassForm();
                // Checking the password itself is left to PassForm. This method only reads the
                // dialog result.
                if (passForm.ShowDialog() == DialogResult.OK)
                {
                    // One successful password entry unlocks every protected editable row for the
                    // rest of the session.
                    authenticated = true;

                    // authenticatedがTrueになった場合、authenticateModeの
                    // アイテムは黄色から白になる。
                    foreach (DataUnit data in dataList)
                    {
                        // Unlocks every protected editable row at once, not only the one clicked.
                        if (data.Editable && data.Protect)
                        {
                            dgvData.Rows[data.Index].Cells[1].Style.BackColor = Color.White;
                            dgvData.Rows[data.Index].Cells[1].ReadOnly = false;
                            // Puts back the row's table description.
                            dgvData.Rows[data.Index].Cells[2].Value = data.Description;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All three values are parsed together. If any one fails, all three fall back: no periodic
        /// search, and 200 ms for both delays.
        /// </summary>
        private void SetTimes()
        {
            // The three parses share one try, so an error in the last one also resets the two
            // already set.
            try
            {
                // Seconds. StartSearchAsync multiplies it by 1000 for the timer.
                EnvForm.searchPeriod = int.Parse(EnvSettings.SystemDataToolData.SearchPeriod);
                // Milliseconds, used by WriteCommand and WriteEEPROM after each acknowledgement.
                writeDelay = int.Parse(EnvSettings.SystemDataToolData.WriteDelayTime);
                readDelay = int.Parse(EnvSettings.SystemDataToolData.ReadDelayTime);

            }
            catch (Exception)
            {
                EnvForm.searchPeriod = 0;
                writeDelay = 200;
                readDelay = 200;
            }
        }

        /// <summary>
        /// Only these four items take their editable flag from settings. ToLower throws if a
        /// setting is null, so all four must be present.
        /// </summary>
        private void SetDataListEditable()
        {
            // Each lookup is by Item. Only exactly "true", ignoring case, makes the field
            // editable. Any other text locks it.
            int nameIdx = dataList.First(x => x.Item == SERIAL_NO).Index;
            dataList[nameIdx].Editable = (EnvSettings.SystemDataToolData.SerialNoItem.ToLower() == "true") ? true : false;

            nameIdx = dataList.First(x => x.Item == DEVICE_TYPE).Index;
            dataList[nameIdx].Editable = (EnvSettings.SystemDataToolData.DeviceTypeItem.ToLower() == "true") ? true : false;

            nameIdx = dataList.First(x => x.Item == COUNTER_VALUE).Index;
            dataList[nameIdx].Editable = (EnvSettings.SystemDataToolData.CounterValueItem.ToLower() == "true") ? true : false;

            nameIdx = dataList.First(x => x.Item == LOT_NO).Index;
            dataList[nameIdx].Editable = (EnvSettings.SystemDataToolData.LotNoItem.ToLower() == "true") ? true : false;
        }

        private void setMainFormControls()
        {
            // Initialize runs first so the settings object exists before the file is read.
            EnvSettings.Initialize();
            // A failed read is only reported. Load carries on, and settings read later may be
            // missing.
            if (!EnvSettings.ToolDataManagingReadSetting())
            {
                DisplayMessage("Cannot read the file.", true);
                MessageBox.Show("Cannot read the file.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /* delete paird device */
        private async void ReleaseDeviceOldest()
        {
            // An empty queue means there is nothing to release.
            if (usedMacList.Count > 0)
            {
                // Removes from the queue first, so the same MAC is never released twice.
                string mac = usedMacList.Dequeue();
                // The name is looked up before the Remove below, which would make it unavailable.
                DisplayMessage("info:Disconnecting from paired device " + usedMacDeviceList[mac], true);
                LogFile.SysLogWrite("Disconnecting from paired device " + usedMacDeviceList[mac], LogFile.LogType.Info);
                usedMacDeviceList.Remove(mac);
                // Runs on the thread pool. DisconnectDevice does not wait for it, because this
                // method is async void.
                await ReleaseDeviceAsync(mac);
            }
        }

        /// <summary>
        /// Synchronous removal, used by ReleaseDeviceAll while the form is closing.
        /// </summary>
        private void ReleaseDevice(string mac)
        {
            com.DeleteDevice(mac);
        }

        private async Task ReleaseDeviceAsync(string mac)
        {
            // Moves the blocking DeleteDevice call off the UI thread.
            await Task.Run(() => com.DeleteDevice(mac));
        }


        /* --- 画面を閉じる際に行われるペアリング解除 ---*/
        private void ReleaseDeviceAll()
        {
            // Returns without releasing anything when the device grid is empty and no pairings
            // were recorded.
            if (dgvDeviceList.Rows.Count == 0 && usedMacDeviceList.Count == 0)
            {
                return;
            }

            // The search results are replaced by a list of the session's pairings, which is what
            // the user sees while they are released.
            dgvDeviceList.Rows.Clear();
            macAddressList.Clear();
            // Forces the disconnected layout so nothing can be started during the release.
            deviceConnected = false;
            RefreshControl();
            DisplayMessage("info:Disconnecting from paired device", false);
            Refresh();

            int dgvIndex = 0;

            // Fills one row per recorded pairing, in the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> kvp in usedMacDeviceList)
            {
                dgvDeviceList.Rows.Add();
                dgvDeviceList.Rows[dgvIndex].Cells[0].Value = kvp.Value;
                dgvDeviceList.Rows[dgvIndex].Cells[1].Value = kvp.Key;
                dgvDeviceList.Rows[dgvIndex].Cells[2].Value = "";
                dgvIndex += 1;
            }

            dgvIndex = 0;
            // Walks the dictionary in the same order as above, so dgvIndex points at the row for
            // kvp.
            foreach (KeyValuePair<string, string> kvp in usedMacDeviceList)
            {
                // Highlights the device being released, and Refresh shows it at once.
                dgvDeviceList.Rows[dgvIndex].Selected = true;
                Refresh();
                LogFile.SysLogWrite("Disconnecting from paired device " + kvp.Value,
                                        LogFile.LogType.Info);
                // Blocking removal. The row is only relabelled after it returns.
                ReleaseDevice(kvp.Key);
                dgvDeviceList.Rows[dgvIndex].Cells[2].Value = "Disconnecting";
                dgvIndex += 1;
                Refresh();
            }
            // Both collections are emptied so that a later release cannot repeat these MACs.
            usedMacDeviceList.Clear();
            usedMacList.Clear();
            // The form is closing, so the UI thread simply waits one second.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Holds the two timers, so Dispose stops them along with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tmTools;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tmItemStartSearch;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnStopSearch;
        private System.Windows.Forms.Button btnStartSearch;
        /// <summary>
        /// The columns are DName, Mac and Status, in that order. Code elsewhere addresses them as
        /// cells 0, 1 and 2.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvDeviceList;
        private System.Windows.Forms.Button btnDisconnect;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Button btnRead;
        /// <summary>
        /// Columns Item, Value and Description sit at indexes 0, 1 and 2. Code uses both the names
        /// and the indexes.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvData;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.ToolStripStatusLabel lbMessage;
        private System.Windows.Forms.ToolStripButton tsBtnStopSearch;
        private System.Windows.Forms.ToolStripButton tsBtnConnect;
        private System.Windows.Forms.ToolStripButton tsBtnDisconnect;
        private System.Windows.Forms.ToolStripMenuItem aboutThisSoftwareToolStripMenuItem;
        /// <summary>
        /// The interval is set to 5000 ms in InitializeComponent. It clears timed messages.
        /// </summary>
        private System.Windows.Forms.Timer timerMessageHold;
        /// <summary>
        /// The interval set in InitializeComponent is overwritten in StartSearchAsync from
        /// searchPeriod.
        /// </summary>
        private System.Windows.Forms.Timer timerSearchPeriod;
        private System.Windows.Forms.ToolStripButton tsBtnStartSearch;
        private System.Windows.Forms.ToolStripMenuItem tmItemExit;
        private System.Windows.Forms.ToolStripStatusLabel lbStatus;
        private System.Windows.Forms.ToolStripMenuItem tmItemStopSearch;
        private System.Windows.Forms.ToolStripMenuItem tmItemConnect;
        private System.Windows.Forms.ToolStripMenuItem tmItemDisconnect;
        private System.Windows.Forms.ToolStripMenuItem tmItemPreference;
        private System.Windows.Forms.ToolStripMenuItem tmItemRemove;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripProgressBar ssProgressBar;
        private System.Windows.Forms.ToolStripMenuItem tmItemChangePassword;
        private System.Windows.Forms.DataGridViewTextBoxColumn Item;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn DName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Mac;
        private System.Windows.Forms.DataGridViewTextBoxColumn Status;

        /// <summary>
        /// Disposing the container also disposes the timers placed in it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control and wires each event handler. The constructor calls it before
        /// anything else runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tmTools = new System.Windows.Forms.ToolStripMenuItem();
            this.tmItemStartSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.tmItemStopSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.tmItemConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.tmItemDisconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.tmItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tmItemPreference = new System.Windows.Forms.ToolStripMenuItem();
            this.tmItemChangePassword = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutThisSoftwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsBtnStartSearch = new System.Windows.Forms.ToolStripButton();
            this.tsBtnStopSearch = new System.Windows.Forms.ToolStripButton();
            this.tsBtnConnect = new System.Windows.Forms.ToolStripButton();
            this.tsBtnDisconnect = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lbMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.ssProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.lbStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.btnConnect = new System.Windows.Forms.Button();
            this.dgvDeviceList = new System.Windows.Forms.DataGridView();
            this.DName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Mac = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnStopSearch = new System.Windows.Forms.Button();
            this.btnStartSearch = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.dgvData = new System.Windows.Forms.DataGridView();
            this.Item = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timerMessageHold = new System.Windows.Forms.Timer(this.components);
            this.timerSearchPeriod = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeviceList)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.tmTools,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(554, 26);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmItemExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.fileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F)));
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(57, 22);
            this.fileToolStripMenuItem.Text = "File(&F)";
            // 
            // tmItemExit
            // 
            this.tmItemExit.Name = "tmItemExit";
            this.tmItemExit.Size = new System.Drawing.Size(115, 22);
            this.tmItemExit.Text = "Exit(&E)";
            this.tmItemExit.ToolTipText = "Exit";
            this.tmItemExit.Click += new System.EventHandler(this.tmItemExit_Click);
            // 
            // tmTools
            // 
            this.tmTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmItemStartSearch,
            this.tmItemStopSearch,
            this.tmItemConnect,
            this.tmItemDisconnect,
            this.tmItemRemove,
            this.toolStripSeparator1,
            this.tmItemPreference,
            this.tmItemChangePassword});
            this.tmTools.Name = "tmTools";
            this.tmTools.Size = new System.Drawing.Size(68, 22);
            this.tmTools.Text = "Tools(&T)";
            // 
            // tmItemStartSearch
            // 
            this.tmItemStartSearch.Name = "tmItemStartSearch";
            this.tmItemStartSearch.Size = new System.Drawing.Size(200, 22);
            this.tmItemStartSearch.Text = "Search device(&S) ";
            this.tmItemStartSearch.ToolTipText = "Start search";
            this.tmItemStartSearch.Click += new System.EventHandler(this.tmItemStartSearch_Click);
            // 
            // tmItemStopSearch
            // 
            this.tmItemStopSearch.Name = "tmItemStopSearch";
            this.tmItemStopSearch.Size = new System.Drawing.Size(200, 22);
            this.tmItemStopSearch.Text = "Stop(&E)";
            this.tmItemStopSearch.ToolTipText = "Stop search";
            this.tmItemStopSearch.Click += new System.EventHandler(this.tmItemStopSearch_Click);
            // 
            // tmItemConnect
            // 
            this.tmItemConnect.Name = "tmItemConnect";
            this.tmItemConnect.Size = new System.Drawing.Size(200, 22);
            this.tmItemConnect.Text = "Connect(&C)";
            this.tmItemConnect.ToolTipText = "Connect";
            this.tmItemConnect.Click += new System.EventHandler(this.tmItemConnect_Click);
            // 
            // tmItemDisconnect
            // 
            this.tmItemDisconnect.Name = "tmItemDisconnect";
            this.tmItemDisconnect.Size = new System.Drawing.Size(200, 22);
            this.tmItemDisconnect.Text = "Disconnect(&D)";
            this.tmItemDisconnect.ToolTipText = "Disconnect";
            this.tmItemDisconnect.Click += new System.EventHandler(this.tmItemDisconnect_Click);
            // 
            // tmItemRemove
            // 
            this.tmItemRemove.Name = "tmItemRemove";
            this.tmItemRemove.Size = new System.Drawing.Size(200, 22);
            this.tmItemRemove.Text = "Remove(&R)";
            this.tmItemRemove.Visible = false;
            this.tmItemRemove.Click += new System.EventHandler(this.tmItemRemove_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(197, 6);
            // 
            // tmItemPreference
            // 
            this.tmItemPreference.Name = "tmItemPreference";
            this.tmItemPreference.Size = new System.Drawing.Size(200, 22);
            this.tmItemPreference.Text = "Preference(&P)";
            this.tmItemPreference.ToolTipText = "Preference";
            this.tmItemPreference.Click += new System.EventHandler(this.tmItemPreference_Click);
            // 
            // tmItemChangePassword
            // 
            this.tmItemChangePassword.Name = "tmItemChangePassword";
            this.tmItemChangePassword.Size = new System.Drawing.Size(200, 22);
            this.tmItemChangePassword.Text = "Change password(&W)";
            this.tmItemChangePassword.Click += new System.EventHandler(this.tmItemChangePassword_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutThisSoftwareToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(65, 22);
            this.helpToolStripMenuItem.Text = "Help(&H)";
            // 
            // aboutThisSoftwareToolStripMenuItem
            // 
            this.aboutThisSoftwareToolStripMenuItem.Name = "aboutThisSoftwareToolStripMenuItem";
            this.aboutThisSoftwareToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.aboutThisSoftwareToolStripMenuItem.Text = "Version infomation";
            this.aboutThisSoftwareToolStripMenuItem.ToolTipText = "version";
            this.aboutThisSoftwareToolStripMenuItem.Click += new System.EventHandler(this.tmVersion_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnStartSearch,
            this.tsBtnStopSearch,
            this.tsBtnConnect,
            this.tsBtnDisconnect});
            this.toolStrip1.Location = new System.Drawing.Point(0, 26);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(554, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsBtnStartSearch
            // 
            this.tsBtnStartSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnStartSearch.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnStartSearch.Image")));
            this.tsBtnStartSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnStartSearch.Name = "tsBtnStartSearch";
            this.tsBtnStartSearch.Size = new System.Drawing.Size(23, 22);
            this.tsBtnStartSearch.Text = "Search device";
            this.tsBtnStartSearch.Click += new System.EventHandler(this.tsBtnStartSearch_Click);
            // 
            // tsBtnStopSearch
            // 
            this.tsBtnStopSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnStopSearch.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnStopSearch.Image")));
            this.tsBtnStopSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnStopSearch.Name = "tsBtnStopSearch";
            this.tsBtnStopSearch.Size = new System.Drawing.Size(23, 22);
            this.tsBtnStopSearch.Text = "Stop";
            this.tsBtnStopSearch.ToolTipText = "Stop";
            this.tsBtnStopSearch.Click += new System.EventHandler(this.tsBtnStopSearch_Click);
            // 
            // tsBtnConnect
            // 
            this.tsBtnConnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnConnect.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnConnect.Image")));
            this.tsBtnConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnConnect.Name = "tsBtnConnect";
            this.tsBtnConnect.Size = new System.Drawing.Size(23, 22);
            this.tsBtnConnect.Text = "Connect";
            this.tsBtnConnect.ToolTipText = "Connect ";
            this.tsBtnConnect.Click += new System.EventHandler(this.tsBtnConnect_Click);
            // 
            // tsBtnDisconnect
            // 
            this.tsBtnDisconnect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnDisconnect.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnDisconnect.Image")));
            this.tsBtnDisconnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnDisconnect.Name = "tsBtnDisconnect";
            this.tsBtnDisconnect.Size = new System.Drawing.Size(23, 22);
            this.tsBtnDisconnect.Text = "Disconnect";
            this.tsBtnDisconnect.ToolTipText = "Disconnect";
            this.tsBtnDisconnect.Click += new System.EventHandler(this.tsBtnDisconnect_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbMessage,
            this.ssProgressBar,
            this.lbStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 659);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(554, 23);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lbMessage
            // 
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(184, 18);
            this.lbMessage.Spring = true;
            this.lbMessage.Text = "----";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ssProgressBar
            // 
            this.ssProgressBar.Enabled = false;
            this.ssProgressBar.MarqueeAnimationSpeed = 5;
            this.ssProgressBar.Name = "ssProgressBar";
            this.ssProgressBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ssProgressBar.Size = new System.Drawing.Size(200, 17);
            this.ssProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // lbStatus
            // 
            this.lbStatus.AutoSize = false;
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(153, 18);
            this.lbStatus.Text = "----";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnDisconnect);
            this.groupBox1.Controls.Add(this.btnConnect);
            this.groupBox1.Controls.Add(this.dgvDeviceList);
            this.groupBox1.Location = new System.Drawing.Point(12, 130);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(524, 230);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Device";
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnDisconnect.Location = new System.Drawing.Point(356, 164);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Size = new System.Drawing.Size(150, 50);
            this.btnDisconnect.TabIndex = 4;
            this.btnDisconnect.Text = "Disconnect";
            this.btnDisconnect.UseVisualStyleBackColor = true;
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // btnConnect
            // 
            this.btnConnect.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnConnect.Location = new System.Drawing.Point(16, 164);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(150, 50);
            this.btnConnect.TabIndex = 3;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // dgvDeviceList
            // 
            this.dgvDeviceList.AllowUserToAddRows = false;
            this.dgvDeviceList.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvDeviceList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvDeviceList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDeviceList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DName,
            this.Mac,
            this.Status});
            this.dgvDeviceList.EnableHeadersVisualStyles = false;
            this.dgvDeviceList.Location = new System.Drawing.Point(16, 18);
            this.dgvDeviceList.MultiSelect = false;
            this.dgvDeviceList.Name = "dgvDeviceList";
            this.dgvDeviceList.ReadOnly = true;
            this.dgvDeviceList.RowTemplate.Height = 21;
            this.dgvDeviceList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDeviceList.Size = new System.Drawing.Size(490, 130);
            this.dgvDeviceList.TabIndex = 2;
            // 
            // DName
            // 
            this.DName.HeaderText = "Device name";
            this.DName.Name = "DName";
            this.DName.ReadOnly = true;
            this.DName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.DName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DName.Width = 180;
            // 
            // Mac
            // 
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Mac.DefaultCellStyle = dataGridViewCellStyle2;
            this.Mac.HeaderText = "MAC\u3000address";
            this.Mac.Name = "Mac";
            this.Mac.ReadOnly = true;
            this.Mac.Width = 185;
            // 
            // Status
            // 
            this.Status.HeaderText = "Status";
            this.Status.Name = "Status";
            this.Status.ReadOnly = true;
            this.Status.Width = 80;
            // 
            // btnStopSearch
            // 
            this.btnStopSearch.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnStopSearch.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnStopSearch.Location = new System.Drawing.Point(368, 65);
            this.btnStopSearch.Name = "btnStopSearch";
            this.btnStopSearch.Size = new System.Drawing.Size(150, 50);
            this.btnStopSearch.TabIndex = 1;
            this.btnStopSearch.Text = "Stop";
            this.btnStopSearch.UseVisualStyleBackColor = true;
            this.btnStopSearch.Click += new System.EventHandler(this.btnStopSearch_Click);
            // 
            // btnStartSearch
            // 
            this.btnStartSearch.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnStartSearch.Location = new System.Drawing.Point(28, 65);
            this.btnStartSearch.Name = "btnStartSearch";
            this.btnStartSearch.Size = new System.Drawing.Size(150, 50);
            this.btnStartSearch.TabIndex = 0;
            this.btnStartSearch.Text = "Search device";
            this.btnStartSearch.UseVisualStyleBackColor = true;
            this.btnStartSearch.Click += new System.EventHandler(this.btnStartSearch_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnClear);
            this.groupBox2.Controls.Add(this.btnWrite);
            this.groupBox2.Controls.Add(this.btnRead);
            this.groupBox2.Controls.Add(this.dgvData);
            this.groupBox2.Location = new System.Drawing.Point(12, 370);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(524, 280);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Data";
            // 
            // btnClear
            // 
            this.btnClear.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnClear.Location = new System.Drawing.Point(356, 215);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(150, 50);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnWrite
            // 
            this.btnWrite.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnWrite.Location = new System.Drawing.Point(189, 215);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(150, 50);
            this.btnWrite.TabIndex = 2;
            this.btnWrite.Text = "Write";
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // btnRead
            // 
            this.btnRead.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnRead.Location = new System.Drawing.Point(18, 215);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(150, 50);
            this.btnRead.TabIndex = 1;
            this.btnRead.Text = "Read";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvData.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Item,
            this.Value,
            this.Description});
            this.dgvData.EnableHeadersVisualStyles = false;
            this.dgvData.Location = new System.Drawing.Point(16, 18);
            this.dgvData.MultiSelect = false;
            this.dgvData.Name = "dgvData";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvData.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvData.RowTemplate.Height = 21;
            this.dgvData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvData.Size = new System.Drawing.Size(490, 185);
            this.dgvData.TabIndex = 0;
            this.dgvData.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvData_CellClick);
            this.dgvData.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvData_RowValidated);
            this.dgvData.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvData_RowValidating);
            // 
            // Item
            // 
            this.Item.HeaderText = "Item";
            this.Item.Name = "Item";
            this.Item.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Item.Width = 140;
            // 
            // Value
            // 
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Value.DefaultCellStyle = dataGridViewCellStyle5;
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";
            this.Value.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Value.Width = 140;
            // 
            // Description
            // 
            this.Description.HeaderText = "Description";
            this.Description.Name = "Description";
            this.Description.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Description.Width = 150;
            // 
            // timerMessageHold
            // 
            this.timerMessageHold.Interval = 5000;
            this.timerMessageHold.Tick += new System.EventHandler(this.timerMessageHold_Tick);
            // 
            // timerSearchPeriod
            // 
            this.timerSearchPeriod.Interval = 30000;
            this.timerSearchPeriod.Tick += new System.EventHandler(this.timerSearchPeriod_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(554, 682);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnStopSearch);
            this.Controls.Add(this.btnStartSearch);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "DalviTia";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeviceList)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /* --- DataUnit which a pair of column value and value. ---*/
        public class DataUnit
        {
            /// <summary>
            /// Shared by every DataUnit and never reset, so each new instance gets the next number.
            /// </summary>
            private static int indexCount = 0;
            /// <summary>
            /// Used as both the dataList index and the dgvData row index.
            /// </summary>
            public int Index { get; set; }
            /// <summary>
            /// Label shown in the Item column, and the key used for lookups by item.
            /// </summary>
            public string Item { get; set; }
            /// <summary>
            /// Starts as the table's placeholder. genWriteData and ChangeValue overwrite it with
            /// the grid text.
            /// </summary>
            public string Value { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Two characters, a letter then a digit, sent as the field code in read and write
            /// frames.
            /// </summary>
            public string Identifier { get; set; }
            /// <summary>
            /// Field width used to slice the read reply, to set the validation length, and to size
            /// the zeros for Clear.
            /// </summary>
            public int Digit { get; set; }
            /// <summary>
            /// May be changed at load by SetDataListEditable for four items. False makes the row
            /// grey and read-only.
            /// </summary>
            public bool Editable { get; set; }
            /// <summary>
            /// May be changed at load by SetFunctionModeEachItem. True with an unauthenticated user
            /// locks the row until a password is entered.
            /// </summary>
            public bool Protect { get; set; }

            /// <summary>
            /// Index comes from a static counter shared by every instance. It equals the position
            /// in dataList and the grid row only while dataList is the first and only set built in
            /// the process.
            /// </summary>
            public DataUnit(string item, string value, string description, string identifier, int digit, bool editable , bool protect )
            {
                this.Index = indexCount;
                // The next instance gets the following number. The units in dataList are numbered
                // 0, 1, 2 and so on, in the order they are written.
                indexCount += 1;
                this.Item = item;
                this.Value = value;
                this.Description = description;
                this.Identifier = identifier;
                this.Digit = digit;
                this.Editable = editable;
                this.Protect = protect;
            }

            /// <summary>
            /// Stores the cell value when it is a string that differs from Value, and reports true.
            /// A non-string, including null, always reports true without storing anything.
            /// </summary>
            public bool ChangeValue(System.Object value)
            {
                // Grid cells hold strings for text rows. Other types, or null, are not compared.
                if (value is string)
                {
                    // Compares the text exactly, so trailing spaces count as a change.
                    if (Value != (string)value)
                    {
                        Value = (string)value;
                        return true;
                    }   /* No change */
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Reports a change without storing anything, so Value keeps its previous text.
                    return true;
                }
            }
        }
    }
}
