/*
 * Runs the startup and login window of the configuration tool. The constructor checks that the
 * communication server is present and recent enough, builds the configuration, and loads the
 * communication-object definitions. Any failure leaves TerminateReq set, so the Loaded handler
 * closes the window. Connect takes its parameters from the selected tab, starts a timeout timer
 * and opens the connection asynchronously; every callback is sent back to the UI thread through
 * Dispatcher.BeginInvoke. Once connected, a chain of requests runs, each reply arriving through
 * AsynchrFn and ProcessedReq, which sends the next one. After the last reply the settings are
 * saved, IBNTConfig and the reply callback are handed to the configuration window, and this window
 * hides itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Configuration;
using System.Diagnostics;
using System.Data;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;

namespace FenteVo.IBNTConfig
{
    using FenteVo.IBNTConfig.ConnectionStore;
    using FenteVo.IBNTConfig.Communication;
    using FenteVo.IBNTConfig.Configuration;
    using FenteVo.IBNTConfig.Configuration.ComObjects;
    using FenteVo.IBNTConfig.Utils;

    /// <summary>
    /// Interaction logic for fmIBNTStartWindow.xaml
    /// </summary>
    public partial class TIBNTStartWindow : System.Windows.Window
    {
        #region Protected members
        /// <summary>
        /// Set to true at the start of the constructor and cleared only on its last line, so every
        /// early return leaves it true and TIBNTStartWindow_Loaded closes the window.
        /// </summary>
        private bool TerminateReq;
        private TIBNTConfiguration IBNTConfig;
        /// <summary>
        /// Created on the first successful login and reused after that; both close handlers close
        /// it when this window closes.
        /// </summary>
        private TIBNTConfigWindow FConfigWnd;
        /// <summary>
        /// Remembered connection settings: loaded from the settings file when the window loads and
        /// written back after each successful login.
        /// </summary>
        private TIBNTConnStoreList FStoreConList;
        private TWndState FWndState;
        /// <summary>
        /// Filled through a ref argument by TUtils.CheckComServerExists; only its major and minor
        /// file version parts are used.
        /// </summary>
        private System.Diagnostics.FileVersionInfo ICSInfo;
        /// <summary>
        /// Bounds the connecting phase: its interval is set for each attempt from
        /// IBNTConfig.ConnectionTimeout, and its tick gives up if the state is still Connecting.
        /// </summary>
        private DispatcherTimer tmrConnecting;

        #endregion

        #region Properties
        /// <summary>
        /// Only usable after the constructor has assigned IBNTConfig.
        /// </summary>
        private TIBNTSetup Setup { get { return IBNTConfig.Setup; } }

        /// <summary>
        /// Reads return the stored field, but writes go through SetWndState, so the tab control and
        /// cursor are updated together with the state.
        /// </summary>
        public TWndState WndState
        {
            get
            {
                return FWndState;
            }
            set
            {
                SetWndState(value);
            }
        }
        #endregion 


        /// <summary>
        /// Gives this GUI process a console so the Console.WriteLine debug traces in ProcessedReq
        /// have somewhere to appear.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool AllocConsole();
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool FreeConsole();

        public TIBNTStartWindow()
        {
            // A separate setup object is built first so the debug flag can be read before anything
            // else; the same object is later passed to TIBNTConfiguration.
            TIBNTSetup tmpSetup = new TIBNTSetup();

            if (tmpSetup.DebugEnabled) AllocConsole();

            InitializeComponent();

            TerminateReq = true;
            Title = GetIBNTTitle();

            // Even when the server is reported as present, ICSInfo can still be null, and then
            // startup stops without any message.
            if (TUtils.CheckComServerExists(ref ICSInfo))
            {
                if (ICSInfo == null)
                    return;
                // Version gate on the server file: version 1.3 gives major 1 and minor 3 < 4, so
                // the error is shown and startup stops; 1.4 or 2.0 pass.
                if (ICSInfo.FileMajorPart == 1 && (ICSInfo.FileMajorPart == 1 && ICSInfo.FileMinorPart < 4))
                {
                    MessageBox.Show(string.Format(Properties.Resources.rs_dlgTextBadICSVer, TIBNTStrings.ICSFile, ICSInfo.FileMajorPart, ICSInfo.FileMinorPart) + "\r\n" + Properties.Resources.rs_strReinstallSoft,
                            TIBNTStrings.GetTitleSystemError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            else 
            {
                MessageBox.Show(string.Format(Properties.Resources.rs_dlgTextXXXNotRegistered, TIBNTStrings.ICSFile) + "\r\n" + Properties.Resources.rs_strReinstallSoft,
                                        TIBNTStrings.GetTitleSystemError(), MessageBoxButton.OK, MessageBoxImage.Hand);                    
                return;
            }
            try
            {
                // A constructor exception aborts startup and leaves IBNTConfig null, which is why
                // the closing handler checks it before touching CommUnit.
                IBNTConfig = new TIBNTConfiguration(tmpSetup);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TIBNTStrings.GetTitleSystemError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (!IBNTConfig.CommUnit.Registered)
            {
                MessageBox.Show(Properties.Resources.rs_dlgTextReqRegSrvr, TIBNTStrings.GetTitleSystemError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // CreateDirectory has no effect when the folder already exists, so these calls run on
            // every start.
            Directory.CreateDirectory(TIBNTPath.GetIBNTAppDataFldr());
            Directory.CreateDirectory(TIBNTPath.GetIBNTDocFldr());

            // The definition file next to the executable takes precedence; the path from
            // TUtils.GetCommObjDefFileName is tried only when that file is absent, and if both are
            // missing startup is aborted.
            string defFileName = TIBNTPath.GetExeDir() + "\\" + TIBNTStrings.xmlCODef;
            if (!File.Exists(defFileName))
            {
                defFileName = TUtils.GetCommObjDefFileName();
                if (!File.Exists(defFileName))
                {
                    MessageBox.Show(string.Format(Properties.Resources.rs_dlgTextFWFileNoExists, TIBNTStrings.xmlCODef), TIBNTStrings.GetTitleSystemError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            if (!IBNTConfig.CommObjects.LoadDescrFromXML(defFileName, true))
            {
                MessageBox.Show(string.Format(Properties.Resources.rs_dlgTextCODefXMLError, TIBNTStrings.xmlCODef), TIBNTStrings.GetTitleSystemError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Created only after every check has passed, so FStoreConList and the timer exist
            // exactly when TerminateReq ends up false.
            FStoreConList = new TIBNTConnStoreList();

            tmrConnecting = new DispatcherTimer();
            // Created but not started here; btnConnect_Click sets the interval and starts it.
            tmrConnecting.Tick += new EventHandler(event_ConnTimeoutExpired);

            TerminateReq = false;
        }

        /// <summary>
        /// Values read during the login sequence, kept so the bad-password message can show them.
        /// They hold whatever the most recent successful reads stored.
        /// </summary>
        private string PswRetrieve = "";
        private string SerNum = "";

        /// <summary>
        /// Process asynchronous command execution result.
        /// </summary>
        public void AsynchrFn(ushort ACONum, int AOpResult)
        {
            // May be called from the communication unit's thread. BeginInvoke queues ProcessedReq
            // on this window's dispatcher and returns without waiting. The arguments are
            // forwarded, but ProcessedReq takes the outcome from the request it dequeues.
            Dispatcher.BeginInvoke(new AsynchrFnDel(ProcessedReq), ACONum, AOpResult);
        }

        /// <summary>
        /// Last chosen index in the COM list, with -1 meaning none yet; kept so that refreshing the
        /// list can restore the selection.
        /// </summary>
        private int SelectedComm = -1;

        private void ProcessedReq(ushort ACONum, int AOpResult)
        {
            // Takes the next completed request from the configuration; when none is waiting, the
            // method does nothing.
            TCustomRequest lReq = IBNTConfig.RecieveRequest();
            if (lReq != null)
            {
                if (IBNTConfig.Setup.DebugEnabled)
                {
                    System.Console.WriteLine(string.Format("{1}:{0} ({2} {3}) ", lReq.IBCommObj.LastComError, lReq.ReqType, lReq.IBCommObj.Name, lReq.IBCommObj.Num));
                }
                // Data exchange command
                if (lReq.IBCommObj.LastComError == ErrorCodes.OK)
                {
                    // Login state machine in which each successful reply sends the next request:
                    // MagicNum read, then SerNum read, then the password written to
                    // AccesCodeVerify, then ConfigParamVer read, and finally the configuration
                    // window opens. Replies for any other object number are ignored here.
                    switch ((TCONums)lReq.IBCommObj.Num)
                    {
                        case TCONums.MagicNum:
                            PswRetrieve = lReq.IBCommObj.GetValueAsString();
                            IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.SerNum);
                            break;
                        case TCONums.SerNum:
                            SerNum = lReq.IBCommObj.GetValueAsString();
                            // The ASCII bytes of the password from the selected tab are placed
                            // into a buffer of fixed length TComObjLen.LongStrLen, and that buffer
                            // is what gets written.
                            byte[] PasswBuffer = new byte[TComObjLen.LongStrLen];
                            TUtils.UpdateBytesArray(System.Text.Encoding.ASCII.GetBytes(GetPassword()), PasswBuffer);
                            IBNTConfig.CreateRequestNumAndSend(TAccesType.Write, TCONums.AccesCodeVerify, PasswBuffer);
                            break;
                        case TCONums.AccesCodeVerify:
                            IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.ConfigParamVer);
                            break;
                        case TCONums.ConfigParamVer:
                            // Only the first data byte of the reply is stored as the configuration
                            // parameter version.
                            IBNTConfig.Setup.ConfigParamVer = lReq.IBCommObj.Data[0]; //10-LBYTE: Configuration params version
                            // Password OK, Open Configuration window
                            SetWndState(TWndState.Ready);
                            // OpenConfigWindow points the reply callback at the configuration
                            // window, so later replies no longer reach this method.
                            OpenConfigWindow();
                            break;
                    }
                }
                else
                {
                    // Any failed reply ends the login: the state becomes Disconnected and the
                    // connection is closed before the message is shown.
                    IBNTConfig.CommState = TComState.Disconnected;
                    IBNTConfig.CommUnit.CloseConnection(false);

                    // Handle copmmunication errors.
                    switch (lReq.IBCommObj.LastComError)
                    {
                        case ErrorCodes.Timeout:
                        MessageBox.Show(Properties.Resources.rs_dlgTextOpenConFialed,
                            TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                            break;
                        case ErrorCodes.BadPassword:
                            // The bad-password message adds the serial number and magic number
                            // read earlier in this sequence so the user can use them to retrieve
                            // the password.
                            MessageBox.Show(Properties.Resources.rs_dlgTextBadPsw + " " + Properties.Resources.rs_dlgTextRetrievePsw + "\r\n\r\n" +
                                                                                                Properties.Resources.rs_dlgTextSerNum + SerNum + "\r\n" +
                                                                                                Properties.Resources.rs_dlgTextMagNum + PswRetrieve,
                            TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        default:
                            // For other errors the text names the error, the request type, and the
                            // object's name and number.
                            string wrkErrStr = string.Format("{1}:{2} ({3}) - {0} ", ECM.GetMsgByEC(lReq.IBCommObj.LastComError), lReq.ReqType, lReq.IBCommObj.Name, lReq.IBCommObj.Num);
                            MessageBox.Show(Properties.Resources.rs_dlgTextOpenConFialed + "\r\n" + wrkErrStr,
                            TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                            break;
                    }
                    // Re-enables the connection tabs and restores the cursor so the user can try
                    // again.
                    SetWndState(TWndState.Ready);
                }
            }
        }

        #region Starting window control procedures
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            IBNTConfig.CommState = TComState.Initializing;

            bool RetVal;
            // Any tab other than Ethernet or AirGate is treated as a direct serial/USB connection.
            if (tcSelectConnectionItems.SelectedItem == tiEthernet)
            {// Ethernet
                RetVal = SetConnectionParams(FenteVo.Communication.InteliComServer.TCommunicationType.ctEthernet);
            }
            else if (tcSelectConnectionItems.SelectedItem == tiAirGate)
            {// AirGate / DataBox
                RetVal = SetConnectionParams(FenteVo.Communication.InteliComServer.TCommunicationType.ctAirgate);
            }
            else
            {// Serial/USB
                RetVal = SetConnectionParams(FenteVo.Communication.InteliComServer.TCommunicationType.ctDirect);
            }
            // When SetConnectionParams returns false, no connection is attempted.
            if (RetVal)
            {
                // The reply callback must point at this window before connecting so the login
                // replies reach ProcessedReq.
                IBNTConfig.CommUnit.AsynchrFn = new AsynchrFnDel(AsynchrFn);
                IBNTConfig.CommState = TComState.Connecting;
                // The timer starts before the asynchronous open so it runs alongside it.
                // ConnectionTimeout was just copied from CommTimeout in SetConnectionParams and is
                // used here as milliseconds.
                tmrConnecting.Interval = TimeSpan.FromMilliseconds(IBNTConfig.ConnectionTimeout);
                tmrConnecting.Start();
                // OpenConnection only starts the attempt; its outcome arrives later through the
                // two callbacks passed here. When it returns false, the timer keeps running, but
                // its tick does nothing because the state is no longer Connecting.
                if (IBNTConfig.CommUnit.OpenConnection(OnOpenConnectionResultAsync, OnCloseConnectionResultAsync))
                {
                    SetWndState(TWndState.Waiting);
                }
                else
                {
                    IBNTConfig.CommState = TComState.Disconnected;
                    MessageBox.Show(Properties.Resources.rs_dlgTextOpenConFialed,
                                                                                     TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                   
                    return;
                }
            }
        }

        /// <summary>
        /// Passes the result of opening the connection to the window's thread.
        /// </summary>
        /// <param name="AResult">Result of the call</param>
        protected void OnOpenConnectionResultAsync(int AResult)
        {
            // Moves the call onto the UI thread, because OnOpenConnectionResult touches controls
            // and the timer.
            Dispatcher.BeginInvoke(new IBNTComResultDelegate(OnOpenConnectionResult), AResult);
        }

        /// <summary>
        /// Passes the result of closing the connection to the window's thread.
        /// </summary>
        /// <param name="AResult">Result of the call</param>
        protected void OnCloseConnectionResultAsync(int AResult)
        {
            Dispatcher.BeginInvoke(new IBNTComResultDelegate(OnCloseConnectionResult), AResult);
        }

        /// <summary>
        /// The branch depends on the communication unit's current connection state, not on AResult;
        /// AResult appears only in the error text. The timeout handler also calls this method
        /// directly.
        /// </summary>
        protected void OnOpenConnectionResult(int AResult)
        {
            switch (IBNTConfig.CommUnit.ICSConnectionState)
            {
                case StateCodes.Connected:
                case StateCodes.DropoutConnected:
                    tmrConnecting.Stop();
                    IBNTConfig.CommState = TComState.VerificationAC;
                    // Zde probehne ACCESS code verification and Open config. window 
                    IBNTConfig.CommUnit.InitQueues();
                    InitAccessCodeSequence();
                    break;
                // Intermediate states: keep waiting, with the still-running timer bounding the
                // wait.
                case StateCodes.Connecting:
                case StateCodes.DropoutConnecting:
                    break;
                default:
                    tmrConnecting.Stop();
                    IBNTConfig.CommState = TComState.Disconnected;
                    MessageBox.Show(string.Format(Properties.Resources.rs_dlgTextError, RCM.GetMsgByRC((ResultCodes)AResult)),
                                                                                          TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
                    
                    SetWndState(TWndState.Ready);
                    break;
            }
        }
        /// <summary>
        /// Called after all activities after closing connection (on startwindow)
        /// </summary>
        /// <param name="AResult">Result returned from ConnComObject</param>
        protected void OnCloseConnectionResult(int AResult)
        {
            switch ((ResultCodes)AResult)
            {
                // Only a successful close marks the state Disconnected; any other result leaves it
                // as it is.
                case ResultCodes.OK:
                    IBNTConfig.CommState = TComState.Disconnected;
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Only Ready and Waiting change the controls; other states, such as Closing or
        /// Initializing, are only stored.
        /// </summary>
        private void SetWndState(TWndState AState)
        {
            FWndState = AState;
            switch (AState)
            {
                case TWndState.Ready:
                    tcSelectConnectionItems.IsEnabled = true;
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case TWndState.Waiting: //Waiting for result of command
                    tcSelectConnectionItems.IsEnabled = false;
                    Cursor = System.Windows.Input.Cursors.Wait;
                    break;
            }
        }
        /// <summary>
        /// Reads the password box on the currently selected tab, and returns an empty string when
        /// no known tab is selected.
        /// </summary>
        private string GetPassword()
        {
            TabItem Tp = ((TabItem)tcSelectConnectionItems.SelectedItem);
            if (Tp == tiSerialUSB)
                return pbUSBPassword.Password;
            if (Tp == tiEthernet)
                return pbEthernetPassword.Password;
            if (Tp == tiAirGate)
                return pbAirGatePassword.Password;

            return string.Empty;
        }
        /// <summary>
        /// Copies the chosen connection type and its address or COM port into the communication
        /// unit. Returns false to stop the connect attempt: for a direct connection when no COM
        /// port is selected, for network types when the address text cannot be parsed.
        /// </summary>
        private bool SetConnectionParams(FenteVo.Communication.InteliComServer.TCommunicationType AComType)
        {
            IBNTConfig.CommUnit.CommunicationType = AComType;
            IBNTConfig.CommUnit.ConnectionMaxRepeat = 1;
            // The connect timeout used by btnConnect_Click is taken from the unit's communication
            // timeout.
            IBNTConfig.ConnectionTimeout = IBNTConfig.CommUnit.CommTimeout;

            ComboBox LIPConbox = null;
            UInt16 defaultPort = 0;
            switch (AComType)
            {
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctEthernet:
                    LIPConbox = cbIPAddress;
                    defaultPort = TIBNTConst.DefaultIBPort;
                    break;
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctAirgate:
                    LIPConbox = cbAirGateIP;
                    IBNTConfig.CommUnit.AirGateIBIdent = cbAirGateID.Text.Trim();
                    defaultPort = TIBNTConst.DefaultAirGatePort;
                    break;
                default: //ctDirect
                    IBNTConfig.CommUnit.CommunicationType = FenteVo.Communication.InteliComServer.TCommunicationType.ctDirect;
                    if (cbCOMList.SelectedItem == null)
                        return false;
                    // The item value is the port number parsed in UpdateCOMPortList, so an entry
                    // made from COM3 gives 3.
                    IBNTConfig.CommUnit.COM = (int)((TStrListItem)cbCOMList.SelectedItem).Value;
                    break;
            }

            // A direct connection needs no address, so it is complete here.
            if (AComType == FenteVo.Communication.InteliComServer.TCommunicationType.ctDirect)
                return true;

            // Setup IP and port
            string wrkIPAddr = "";
            int wrkPort = 0;
            // Splits the combo text into address and port, with the default port for the chosen
            // type passed along; on failure a warning is shown and no connection is made.
            if (!TUtils.GetIPAndPort(LIPConbox.Text, ref wrkIPAddr, ref wrkPort, defaultPort))
            {
                MessageBox.Show(Properties.Resources.rs_dlgTextIPOrPortFailed,
                                TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            IBNTConfig.CommUnit.IBAddress = wrkIPAddr;
            IBNTConfig.CommUnit.IBPort = wrkPort;
            return true;
        }

        private void InitAccessCodeSequence()
        {
            // Starts the login chain; every later step is driven from ProcessedReq.
            IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.MagicNum);
        }

        private void OpenConfigWindow()
        {
            // Saving and then reloading the controls from the store makes the connection just used
            // appear in the lists the next time this window is shown.
            SaveConnectionParams(TUtils.GetSettingsFileName());
            InitConnectionCtrlFromStore(FStoreConList);
            if (FConfigWnd == null)
                FConfigWnd = new TIBNTConfigWindow();

            IBNTConfig.CommState = TComState.Connected;
            
            FConfigWnd.WndState = TWndState.Initializing;
            FConfigWnd.Title = GetIBNTTitle();
            FConfigWnd.StartWindow = this;
            FConfigWnd.IBNTConfig = IBNTConfig;
            // From here on, replies are routed to the configuration window's AsynchrFn.
            IBNTConfig.CommUnit.AsynchrFn = new AsynchrFnDel(FConfigWnd.AsynchrFn);

            FConfigWnd.InitCfgWin();
            FConfigWnd.Show();
            // The start window is hidden rather than closed; when it closes, the configuration
            // window is closed too.
            Hide();
            WndState = TWndState.Ready;
            if (IBNTConfig.Setup.ReadAllComObject)
            {
                // The optional read of every communication object is started before the
                // configuration window is marked Ready.
                IBNTConfig.ReadAllComObj();
            }

            FConfigWnd.WndState = TWndState.Ready;
        }

        private void TIBNTStartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The constructor stopped early.
            if (TerminateReq)
            { // Some error
                Close();
                return;
            }
            // The COM list is filled before the settings are loaded so the stored COM index can be
            // checked against the number of items.
            UpdateCOMPortList();
            LoadConnectionParams(TUtils.GetSettingsFileName());
        }

        private void UpdateCOMPortList()
        {
            cbCOMList.Items.Clear();
            foreach (TWin32DeviceMgmt.DeviceInfo COMInfo in TWin32DeviceMgmt.GetAllCOMPorts())
            {
                // Keeps only devices whose name starts with the COM prefix; the rest of the name
                // is taken as the port number, so COM12 gives 12.
                if (COMInfo.name.Remove(3) == TIBNTStrings.strCOM)
                    cbCOMList.Items.Add(new TStrListItem(COMInfo.name + " - " + COMInfo.decsription,
                         Convert.ToUInt32(COMInfo.name.Remove(0, 3))));
            }
            // Falls back to the first port when nothing was remembered or the remembered index
            // lies beyond the list, and otherwise restores it. With two ports, SelectedComm 1
            // selects index 1, while SelectedComm 5 selects index 0.
            if ((cbCOMList.Items.Count > 0) && (SelectedComm == -1) || (cbCOMList.Items.Count <= SelectedComm))
                cbCOMList.SelectedIndex = 0;
            else
                cbCOMList.SelectedIndex = SelectedComm;

        }

        private void cbCOMList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 appears while the list is cleared during a refresh; it is ignored so
            // the remembered index survives.
            if (cbCOMList.SelectedIndex == -1)
                return;

            if (cbCOMList.SelectedIndex != SelectedComm)
                SelectedComm = cbCOMList.SelectedIndex;
        }

        private void cbCOMList_DropDownOpened(object sender, EventArgs e)
        {
            // Refreshing on every drop-down shows ports that were plugged in after startup.
            UpdateCOMPortList();
        }

        public void SaveConnectionParams(string AXMLFileName)
        {
            System.Windows.Controls.ComboBox[] wrkConStrCharsCtrl = null;
            System.Windows.Controls.ComboBox wrkIPCtrl = null;
            System.Windows.Controls.ComboBox wrkAGID = null;
            // Picks the controls that hold the settings for the active type. For direct and
            // Ethernet connections the same control supplies the index, the address text and the
            // ID text; only AirGate has a separate ID box.
            switch (IBNTConfig.CommUnit.CommunicationType)
            {
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctDirect:
                    wrkConStrCharsCtrl = new System.Windows.Controls.ComboBox[] { cbCOMList };
                    wrkIPCtrl = cbCOMList;
                    wrkAGID = cbCOMList;
                    break;
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctEthernet:
                    wrkConStrCharsCtrl = new System.Windows.Controls.ComboBox[] { cbIPAddress };
                    wrkIPCtrl = cbIPAddress;
                    wrkAGID = cbIPAddress;
                    break;
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctAirgate:
                    wrkConStrCharsCtrl = new System.Windows.Controls.ComboBox[] { cbAirGateIP, cbAirGateID };
                    wrkIPCtrl = cbAirGateIP;
                    wrkAGID = cbAirGateID;
                    break;
            }

            // The selected index always comes from the first control in the array.
            FStoreConList.StoreConnection(IBNTConfig.CommUnit.CommunicationType,
                                                                wrkConStrCharsCtrl[0].SelectedIndex, wrkIPCtrl.Text, wrkAGID.Text);
            FStoreConList.SaveToFile(AXMLFileName);
        }
        public void LoadConnectionParams(string AXMLFileName)
        {
            if (File.Exists(AXMLFileName))
            {
                FStoreConList.LoadFromFile(AXMLFileName);
                InitConnectionCtrlFromStore(FStoreConList);
            }
        }

        private void InitConnectionCtrlFromStore(TIBNTConnStoreList AStoreConList)
        {
            // Each ItemsSource is set to null and then reassigned below, so the combo reloads its
            // items even when the store returns the same list object.
            if (AStoreConList == null) return;

            TIBNTDirectConStore wrkDC = AStoreConList.GetDirectConnStore();
            // The stored COM index is applied only when it falls within the list currently
            // present.
            if (wrkDC.Index < cbCOMList.Items.Count)
            {
                cbCOMList.SelectedIndex = wrkDC.Index;
                SelectedComm = wrkDC.Index;
            }

            TIBNTEthernetConStore wrkEC = AStoreConList.GetEthernetConnStore();
            cbIPAddress.ItemsSource = null;
            cbIPAddress.ItemsSource = wrkEC.IPList;
            if (cbIPAddress.Items.Count >= 0)
                cbIPAddress.SelectedIndex = 0;

            TIBNTAirgateConStore wrkAC = AStoreConList.GetAirgateConnStore();
            cbAirGateIP.ItemsSource = null;
            cbAirGateIP.ItemsSource = wrkAC.IPList;
            cbAirGateID.ItemsSource = null;
            cbAirGateID.ItemsSource = wrkAC.AirGateIDList;

            if (cbAirGateIP.Items.Count >= 0)
                cbAirGateIP.SelectedIndex = 0;
            if (cbAirGateID.Items.Count >= 0)
                cbAirGateID.SelectedIndex = 0;

            // Opens the tab for the connection type that was used last.
            switch (AStoreConList.ActiveConnType)
            {
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctDirect:
                    tiSerialUSB.IsSelected = true;
                    break;
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctAirgate:
                    tiAirGate.IsSelected = true;
                    break;
                case FenteVo.Communication.InteliComServer.TCommunicationType.ctEthernet:
                    tiEthernet.IsSelected = true;
                    break;
            }
        }
        private void tbPassword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Pressing Enter in a password box acts like the Connect button; the handler does
                // not use its sender or arguments.
                btnConnect_Click(null, null);
            }
        }

        private string GetIBNTTitle()
        {
            // Builds the window title from the product name and version of the running executable;
            // the configuration window reuses it.
            FileVersionInfo wrkVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            return string.Format("{0} ({1})", wrkVersionInfo.ProductName, wrkVersionInfo.ProductVersion);
        }

        private bool CanCloseStartWindow()
        {
            return true;
        }
        private void ConfigWindowClose()
        {
            // A configuration window that is already closing is not closed again, which prevents a
            // re-entrant close.
            if (FConfigWnd != null && FConfigWnd.WndState != TWndState.Closing)
                FConfigWnd.Close();
        }

        #region Monitoring start window - load/close
        private void TIBNTStartWindow_FormClosing(object sender, CancelEventArgs e)
        {
            // Returns immediately when Close is called again while the window is already closing.
            if (WndState == TWndState.Closing) return;

            e.Cancel = !CanCloseStartWindow();
            if (!e.Cancel)
            {
                WndState = TWndState.Closing;
                // IBNTConfig is null when the constructor failed before creating it.
                if (IBNTConfig != null)
                {
                    // The communication thread is stopped first, then the connection is closed,
                    // and then the configuration window is closed.
                    IBNTConfig.CommUnit.TerminateComThread();
                    IBNTConfig.CommUnit.CloseConnection(false);
                }
                ConfigWindowClose();
            }
        }


        public void InitPasswords()
        {
            // Public, so other windows can clear the password boxes on all three tabs.
            pbUSBPassword.Clear();
            pbEthernetPassword.Clear();
            pbAirGatePassword.Clear();
        }

        /// <summary>
        /// Run application help
        /// </summary>
        private void HelpExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            TUtils.ShowHelp();
        }

        #endregion
        private void tiExitStWnd_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        private void event_ConnTimeoutExpired(object sender, EventArgs e)
        {
            // Stopping the timer makes every tick one-shot. It acts only while the state is still
            // Connecting, so it does nothing after success or failure has already been handled.
            tmrConnecting.Stop();
            if (IBNTConfig.CommState == TComState.Connecting)
            {
                IBNTConfig.CommUnit.CloseConnection(false);
                // Reports the timeout through the normal open-result path, so the window returns
                // to Ready the same way a failed open does.
                OnOpenConnectionResult((int)ResultCodes.ConnectError);
            }
        }

        private void btnExploreLAN_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The discovery dialog is modal. Any exception while creating or showing it is
                // reported as the discovery library being unavailable and sets MustForceKill.
                DiscoveryDialog discWnd = new DiscoveryDialog();
                discWnd.Owner = this;
                discWnd.StartWnd = this;
                discWnd.ShowDialog();
            }
            catch (Exception ex) 
            {
                MustForceKill = true;
                MessageBox.Show(string.Format(Properties.Resources.rs_strDiscoDLLNotFound, TIBNTStrings.DiscoDLL), TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Set only after the discovery dialog fails; Window_Closed then kills the process instead
        /// of letting it end normally.
        /// </summary>
        private bool MustForceKill = false;
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closing the start window also closes the configuration window if one was created.
            if (FConfigWnd != null) FConfigWnd.Close(); 

            if (MustForceKill) Process.GetCurrentProcess().Kill();
        }

    }
}
