/*
 * Runs the configuration window for a connected module: each communication object is bound to one
 * or more WPF controls, values read from the module are pushed into those controls, and user edits
 * become write requests. Answers arrive through AsynchrFn and are moved onto the UI thread for
 * ProcessedReq, which dispatches on object number and request type, then refreshes the registered
 * controls with BlockWriteEvent set so the refresh is not sent back as a write. A dispatcher timer
 * reads object groups periodically while connected. Firmware, page and logo uploads are queued by
 * one call per attempt, while cellular module firmware is sent block by block, each block driven
 * by the module's status replies. The shared FWUpdate field carries the upload state between these
 * steps and is passed by ref so the helpers change it in place.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FenteVo.IBNTConfig.Configuration;
using FenteVo.IBNTConfig.Configuration.ComObjects;
using System.IO;
using FenteVo.IBNTConfig.Communication;
using FenteVo.IBNTConfig.Communication.GPS;
using FenteVo.IBNTConfig.Utils;
using FenteVo.IBNTConfig.DataObject;
using System.Reflection;
using FenteVo.IBNTConfig.DataObject.DateTime;

namespace FenteVo.IBNTConfig
{
  /// <summary>
  /// Interaction logic for FmIBNTConfigWindow.xaml
  /// </summary>
  public partial class TIBNTConfigWindow: Window
  {
    /// <summary>
    /// Reads through IBNTConfig, so reading it before a configuration is assigned throws a
    /// NullReferenceException.
    /// </summary>
    protected TIBNTSetup Setup
    {
      get
      {
        return IBNTConfig.Setup;
      }
    }

    /// <summary>
    /// Backing field of IBNTConfig; it stays null until the IBNTConfig setter assigns a
    /// configuration and binds the controls.
    /// </summary>
    private TIBNTConfiguration FIBNTConfig = null;

    /// <summary>
    /// Upload state shared by the upload buttons, UploadFW, the retry path in IBNTFWUpdateOnError
    /// and the cellular update handlers; Clear resets it when an upload ends.
    /// </summary>
    protected TFWUpdate FWUpdate;


    #region Dialogs
    /// <summary>
    /// The WinForms file dialogs are created once in the constructor and reused; the firmware
    /// dialog is retitled for each use in OpenSelectFWDialog.
    /// </summary>
    private System.Windows.Forms.SaveFileDialog sfdConfig;
    private System.Windows.Forms.OpenFileDialog ofdConfig;
    private System.Windows.Forms.OpenFileDialog ofdFirmware;
    private System.Windows.Forms.SaveFileDialog sfdLog;
    #endregion

    /// <summary>
    /// While true, UpdateComObject and comboBox_SelectionChanged send nothing, so control changes
    /// made by code during InitComponent or by UpdateControls in ProcessedReq are not written back
    /// to the module.
    /// </summary>
    protected bool BlockWriteEvent {get; set;}

    /// <summary>
    /// Created in the Loaded handler with an interval of Setup.BasePeriod milliseconds.
    /// </summary>
    private DispatcherTimer tmrPeriodicalRefresh;

    /// <summary>
    /// The window this one returns to: it is shown again whenever the connection is closed or lost,
    /// and CloseConnection calls InitPasswords on it, so it must be set before a connection is
    /// used.
    /// </summary>
    public TIBNTStartWindow StartWindow {get;set;}

    /// <summary>
    /// Backing field of WndState; SetWndState writes it and applies the enabled state and cursor
    /// for Ready and Waiting.
    /// </summary>
    private TWndState FWndState;

    /// <summary>
    /// GPSCoords and IBNTTime are data targets rather than controls: InitComponent registers them
    /// with the GPSData and IBNTTime objects, and because DataContext is the window, XAML bindings
    /// can reach them.
    /// </summary>
    public GPS GPSCoords {get;set;}
    public IBNTDateTime IBNTTime { get; set; }

    /// <summary>
    /// Setting WndState goes through SetWndState, so the enabled state and cursor follow the new
    /// value.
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

    public TIBNTConfigWindow()
    {
      // The window is its own data context so XAML can bind to GPSCoords and IBNTTime, which are
      // created before InitializeComponent builds those bindings.
      DataContext = this;
      GPSCoords = new GPS();
      IBNTTime = new IBNTDateTime();

      // A XAML parse error is shown to the user in a message box instead of being thrown out of
      // the constructor.
      try
      {
        InitializeComponent();
      }
      catch (System.Windows.Markup.XamlParseException e)
      {
        System.Windows.MessageBox.Show(e.Message);
      }


      sfdConfig = new System.Windows.Forms.SaveFileDialog();
      sfdConfig.Title = TIBNTStrings.strDlgSaveCfgTitle;
      sfdConfig.Filter = TIBNTStrings.strDlgCfgFilter;
      sfdConfig.FileName = TIBNTStrings.strDlgCfgDefName;
      sfdConfig.FilterIndex = 0;

      ofdConfig = new System.Windows.Forms.OpenFileDialog();
      ofdConfig.Title = TIBNTStrings.strDlgLoadCfgTitle;
      ofdConfig.Filter = TIBNTStrings.strDlgCfgFilter;
      ofdConfig.FilterIndex = 0;

      ofdFirmware = new System.Windows.Forms.OpenFileDialog();

      sfdLog = new System.Windows.Forms.SaveFileDialog();
      sfdLog.Title = TIBNTStrings.strDlgSaveLogTitle;
      sfdLog.Filter = TIBNTStrings.strDlgSaveLogFilter;
      sfdLog.FilterIndex = 0;

      // Starts with no start window and no configuration; the IBNTConfig setter is what later
      // binds the controls.
      StartWindow = null;

      FIBNTConfig = null;
      BlockWriteEvent = false;

      // Resets the upload state and hides the progress bar, which leaves the connection status
      // label visible.
      FWUpdate.Clear();
      ProgressVisibility(false);
    }

    /// <summary>
    /// Can be called from any thread: it only queues ProcessedReq on the window's dispatcher, so
    /// all control access happens on the UI thread.
    /// </summary>
    public void AsynchrFn(ushort ACONum, int AOpResult)
    {
      Dispatcher.BeginInvoke(new AsynchrFnDel(ProcessedReq), ACONum, AOpResult);
    }

    /// <summary>
    /// Drains the answered requests one at a time through RecieveRequest until it returns null. For
    /// each one it sets control visibility, runs the number- or type-specific handler, refreshes
    /// the bound controls with writes blocked, and updates the status bar; a lost session or a
    /// state other than Connected ends the loop early by setting the request to null.
    /// </summary>
    private void ProcessedReq(ushort ACONum, int AOpResult)
    {
      TCustomRequest LAttendedReq = IBNTConfig.RecieveRequest();

      while (LAttendedReq != null)
      {
        if (Setup.DebugEnabled)
        {
          // Debug output prints the request type, error, name and number of each answered request
          // on one line, which the WriteLine below finishes.
          Console.Write("{1}:{0} ({2} {3}) ", LAttendedReq.IBCommObj.LastComError, LAttendedReq.ReqType,
            LAttendedReq.IBCommObj.Name, LAttendedReq.IBCommObj.Num);
        }

        // Once the state is no longer Connected (for example after CloseConnection below or after
        // a firmware upload sets FWUploaded), setting the request to null and continuing ends the
        // while loop.
        if( IBNTConfig.CommState != TComState.Connected )
        {
          LAttendedReq = null;
          continue;
        }

        // These three errors mean the session is gone: the connection is closed, the start window
        // replaces this one and the loss is reported; the null request then ends the loop.
        switch (LAttendedReq.IBCommObj.LastComError)
        {
          case ErrorCodes.NoConnection:
          case ErrorCodes.Reconnecting:
          case ErrorCodes.BadPassword:
            LAttendedReq = null;

            CloseConnection(true);
            StartWindow.Show();
            Hide();
            System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextLostCon, 
              TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);

            continue;
        }

        // Visibility is set before any handler runs, from the answer's error code.
        UpdateControlVisibility(LAttendedReq.IBCommObj);

        switch ((TCONums)LAttendedReq.IBCommObj.Num)
        {
          // WARNING: The rest of processing depends on this -- all FW update messages have to be processed here
          case TCONums.GSMUpdateFW:
            ProcessGSMUpdate(LAttendedReq);
            break;
          default:
            switch (LAttendedReq.ReqType)
            {
              case TAccesType.Read:
                ProcessReadRequest(LAttendedReq);
                break;
              case TAccesType.Write:
                ProcessWriteRequest(LAttendedReq);
                break;
            }
            break;
        }

        if (Setup.DebugEnabled)
        {
          Console.WriteLine();
        }

        // The flag is set around UpdateControls so values pushed into combo boxes and text boxes
        // here do not fire writes; finally clears it even if a control update throws.
        BlockWriteEvent = true;
        try
        {
          LAttendedReq.IBCommObj.UpdateList.UpdateControls();
        }
        finally
        {
          BlockWriteEvent = false;
        }

        UpdateStatusbar(LAttendedReq);

        LAttendedReq = IBNTConfig.RecieveRequest();
      }
    }

    /// <summary>
    /// NotObject is taken as the module not having this object, so its controls are hidden; any
    /// other result, including errors, leaves them visible so the error can be shown on them.
    /// </summary>
    private void UpdateControlVisibility(TCustomIBCommObj AComObj)
    {
      if (AComObj.LastComError == ErrorCodes.NotObject)
      {
        AComObj.VisibilityList.ControlVisibility = Visibility.Hidden;
      }
      else
      {
        AComObj.VisibilityList.ControlVisibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Objects whose values are masked as *** in the debug console output of ProcessReadRequest and
    /// ProcessWriteRequest.
    /// </summary>
    private bool IsSecretComObj(TCustomIBCommObj AComObj)
    {
      switch ((TCONums)AComObj.Num)
      {
        case TCONums.APNUserPass:
        case TCONums.WiFiPass:
        case TCONums.SMTPUserPass:
        case TCONums.AccesCodeVerify:
        case TCONums.AccesCodeChange:
          return true;
      }
      return false;
    }

    /// <summary>
    /// ProcessReadRequest
    ///   Data that should not be registered as errors in status bar
    ///   Data that have to be processed before UI update
    /// </summary>
    /// <param name="ARequest"></param>
    public void ProcessReadRequest(TCustomRequest ARequest)
    {
      // On success the number-specific actions run first; they chain further reads, so the
      // controller status fills in step by step: a ControllerAddr answer asks for the serial
      // number, and a serial number answer asks for the application type and ID string.
      if (ARequest.IBCommObj.LastComError == ErrorCodes.OK)
      {
        switch ((TCONums)ARequest.IBCommObj.Num)
        {
          case TCONums.SimPinStat:
            // A first byte of 1 enables the PIN unlock button; any other value, or a failed read
            // below, disables it.
            btnPINUnlock.IsEnabled = (ARequest.IBCommObj.Data[0] == 1);
            break;
          case TCONums.ControllerSerialNum:
            lblStatusCtrlConnectedVal.Content = TIBNTStrings.strConnected;
            lblStatusCtrlConnectedVal.BorderBrush = Setup.UIControlOKColor;
            IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.ControllerAppType);
            IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.ControllerIDString);
            break;
          case TCONums.ControllerAddr:
             IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.ControllerSerialNum);
            break;
          case TCONums.SttsSim:
            CheckSIMStatus(ARequest.IBCommObj);
            break;
          case TCONums.Net:
            // The first four bytes are read as Int32; 0 means automatic network selection, see
            // SetNetAutomatic.
            SetNetAutomatic(BitConverter.ToInt32(ARequest.IBCommObj.Data, 0));
            break;
          case TCONums.NetworkConfig:
            // A first byte of 1 disables the four static IP text boxes; any other value enables
            // them.
            EnableConfigIPSettings(ARequest.IBCommObj.Data[0] != 1);
            break;
        }
        // Debug output shows the value of each non-secret object and *** for secret ones.
        if (Setup.DebugEnabled)
        {
          Console.Write("\"{0}\" ", IsSecretComObj(ARequest.IBCommObj) ? "***" : ARequest.IBCommObj.BytesValueToString(ARequest.Data, TShowAs.def));
        }
      }
      else
      {
        // On failure the PIN button is disabled, a failed serial number read clears the controller
        // status, and a failed SIM status read stops PIN polling.
        switch ((TCONums)ARequest.IBCommObj.Num)
        {
          case TCONums.SimPinStat:
            btnPINUnlock.IsEnabled = false;
            break;
          case TCONums.ControllerSerialNum:
            OnControllerCtrlSerNumError(ARequest);
            break;
          case TCONums.SttsSim:
            SetPinChecking(false);
            break;
        }
      }
    }

    /// <summary>
    /// Handles the module's answer to a write. Most successful writes are followed by a read of the
    /// same object so the controls show what the module actually holds; firmware programming
    /// commands instead advance the progress bar, EndProg finishes the upload, ConfirmConfig starts
    /// the reset path and UnlockSIM starts PIN polling.
    /// </summary>
    public void ProcessWriteRequest(TCustomRequest ARequest)
    {
      if (ARequest.IBCommObj.LastComError == ErrorCodes.OK)
      {
        switch ((TCONums)ARequest.IBCommObj.Num)
        {
          // No read-back follows a successful access code change.
          case TCONums.AccesCodeChange:
            break;
          case TCONums.ConfirmConfig:
            WriteAndReset();
            break;
          case TCONums.UnlockSIM:
            SetPinChecking(true);
            break;
          case TCONums.FWProgStart:
          case TCONums.ImpPagesProgStart:
          case TCONums.FWImpPagesProgStart:
          case TCONums.LogoProgStart:
          case TCONums.BlockWrite:
            IncProgress();
            break;
          case TCONums.EndProg:
            IBNTFWUpdateFinished();
            break;
          default:
            // Automaticaly read after every write
            IBNTConfig.CreateRequestAndSend(TAccesType.Read, ARequest.IBCommObj);

            // Value debug output is suppressed while firmware writing is active.
            if (Setup.DebugEnabled && (!IBNTConfig.CommUnit.IsFWWritingActivate))
            {
              Console.Write("\"{0}\" ", IsSecretComObj(ARequest.IBCommObj) ? "***" : ARequest.IBCommObj.BytesValueToString(ARequest.Data, TShowAs.def));
            }
            break;
        }
      }
      else
      {
        // A failed write during an upload goes to the retry or abort logic; outside an upload only
        // a failed access code change gets a message here, other write errors are left to
        // UpdateStatusbar.
        if (FWUpdate.Writing)
        {
          IBNTFWUpdateOnError(ARequest);
        }
        else
        {
          if ((TCONums)ARequest.IBCommObj.Num == TCONums.AccesCodeChange)
          {
             MessageBox.Show(Properties.Resources.rs_dlgTextBadPass, TIBNTStrings.GetTitleIBNTInformation(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
          }
        }
      }
    }

    /// <summary>
    /// Runs after the module accepted ConfirmConfig. The connection is closed at once because the
    /// module resets. When the window is closing, the application closes as well. Otherwise a
    /// waiting dialog of RestartWaitingTime ms covers the restart.
    /// </summary>
    private void WriteAndReset()
    {
      // Close connection immediatelly
      CloseConnection(true);

      // Wait for reset
      if (WndState == TWndState.Closing)
      {
        // StartWindowClose runs first so the start window closes too; Close then passes
        // Window_Closing because WndState is Closing.
        StartWindowClose();
        Close();
      }
      else
      {
        // Blocks for RestartWaitingTime while the module restarts, owned by this window so it
        // stays above it; the start window is shown afterwards for a new connection.
        new TWaitingDialog() { Owner = this }.ShowDialog(TIBNTConst.RestartWaitingTime, Properties.Resources.rs_strRestartText);
        StartWindow.Show();
        Hide();
      }
    }

    /// <summary>
    /// Runs when EndProg is acknowledged. State is set to FWUploaded before the connection closes
    /// so that the periodic read stops. Only firmware types wait FWRestartWaitingTime ms for the
    /// module restart; a logo or pages-only upload does not.
    /// </summary>
    private void IBNTFWUpdateFinished()
    {
      // The EndProg acknowledgement counts as one more progress step before the bar is hidden.
      IncProgress();
      ProgressVisibility(false);
      IBNTConfig.CommState = TComState.FWUploaded;

      CloseConnection(true);

      // The window is enabled again after being set to Waiting when the upload was prepared.
      SetWndState(TWndState.Ready);

      if ((FWUpdate.FWType == TFWType.fwtIBNTFirmware) || (FWUpdate.FWType == TFWType.fwtIBNTFirmwareWithPages))
      {
        new TWaitingDialog().ShowDialog(TIBNTConst.FWRestartWaitingTime, Properties.Resources.rs_strRestartText);
      }

      StartWindow.Show();
      Hide();

      // Upload state is cleared last, after FWType has been used for the restart decision.
      FWUpdate.Clear();
    }

    /// <summary>
    /// Handles a failed write during an upload. BadProgData stops at once with a bad-file message;
    /// other errors retry through UploadFW while RepeatCounter is above zero and stop with an error
    /// message once it is zero. Example: with a counter of 3 at the first UploadFW call it drops to
    /// 2, two failing attempts later it is 0, so the third failure ends the upload.
    /// </summary>
    private void IBNTFWUpdateOnError(TCustomRequest ARequest)
    {
      ProgressVisibility(false);
      // UpdateProcess was interrupted
      if (ARequest.IBCommObj.LastComError == ErrorCodes.BadProgData)
      {
        // GetFWPartAsString is read before Clear resets the upload state.
        string LMsg = String.Format(Properties.Resources.rs_dlgTextBadXXXFile, FWUpdate.GetFWPartAsString());
        FWUpdate.Clear();

        System.Windows.MessageBox.Show(LMsg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        SetWndState(TWndState.Ready);
        return;
      }

      if (FWUpdate.RepeatCounter == 0)
      {
        String LMsg = String.Format(Properties.Resources.rs_dlgTextErrorDuringUploadXXX, FWUpdate.GetFWPartAsString(), ECM.GetMsgByEC(ARequest.IBCommObj.LastComError));
        FWUpdate.Clear();

        System.Windows.MessageBox.Show(LMsg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        // Repeat counter zero -> Stop Upload
        SetWndState(TWndState.Ready);
      }
      else
      {
        // Repeat upload from the last failed page
        UploadFW(ref FWUpdate);
      }
    }

    /// <summary>
    /// ANetType 0 means automatic selection: the network type is then written back as a one-byte
    /// {0} to NetType and its combo box is disabled; any other value enables the combo so the user
    /// can pick a type.
    /// </summary>
    public void SetNetAutomatic(int ANetType)
    {
      bool LAuto = (ANetType == 0);

      if (LAuto == true)
      {
        byte[] Data = new byte[1];
        Data[0] = 0;
        IBNTConfig.CreateRequestNumAndSend(TAccesType.Write, TCONums.NetType, Data);
      }

      cbNetworkType.IsEnabled = !LAuto;
    }

    /// <summary>
    /// Resets the window for a new session: status bar texts, hidden progress, cleared upload state
    /// and a fixed tab selected in each tab control. The cellular module firmware controls are
    /// shown only for a ctDirect connection.
    /// </summary>
    public void InitCfgWin()
    {
      StatusBarInit();
      ProgressVisibility(false);
      FWUpdate.Clear();
      tcSettings.SelectedItem = tiGeneral;
      tcStatus.SelectedItem = tiStatusWANConnection;
      tcSystem.SelectedItem = tiSystemFirmwareInfo;
      tcLog.SelectedItem = tiLogContent;
      tcMain.SelectedItem = tiStatus;

      CellularUpdateCtrlsVisibility((IBNTConfig.CommUnit.CommunicationType == FenteVo.Communication.InteliComServer.TCommunicationType.ctDirect));
    }

    /// <summary>
    /// The status label's Tag remembers which object put an error there. An OK or Missing answer
    /// turns the label back to the OK color only when it comes from that same object, so another
    /// object's success does not hide the error; any other state writes "ReqType:Name(Num) -
    /// message" and takes over the Tag.
    /// </summary>
    private void UpdateStatusbar(TCustomRequest ARequest)
    {
      if ((ARequest.IBCommObj.GetComObjState() == TComObjState.OK) || (ARequest.IBCommObj.GetComObjState() == TComObjState.Missing))
      {
        if (tssLBLConStatus.Tag == ARequest.IBCommObj)
        {
          tssLBLConStatus.Content = ARequest.IBCommObj.LastComError.ToString();
          tssLBLConStatus.Foreground = Setup.StatusBarOkColor;
        }
      }
      else
      {
        tssLBLConStatus.Tag = ARequest.IBCommObj;
        tssLBLConStatus.Foreground = Setup.StatusBarErrorColor;
        tssLBLConStatus.Content = String.Format("{3}:{0}({1}) - {2}", ARequest.IBCommObj.Name, ARequest.IBCommObj.Num, ECM.GetMsgByEC(ARequest.IBCommObj.LastComError), ARequest.ReqType);
      }
    }

    /// <summary>
    /// Re-checks the object that owns the status bar error after objects were reset by SetCOUnread,
    /// so its error text is replaced when that object is now OK or Missing.
    /// </summary>
    private void CheckStatusBarErrValidity()
    {
      if (tssLBLConStatus.Tag is TCustomIBCommObj)
      {
        TCustomIBCommObj LComObj = (TCustomIBCommObj)tssLBLConStatus.Tag;
        var LState = LComObj.GetComObjState();
        if ((LState == TComObjState.OK) || (LState == TComObjState.Missing))
        {
          tssLBLConStatus.Content = LComObj.LastComError.ToString();
          tssLBLConStatus.Foreground = Setup.StatusBarOkColor;
        }
      }
    }

    /// <summary>
    /// The controller's application type and ID string are reset to unread so that no values of a
    /// previous controller remain shown.
    /// </summary>
    private void OnControllerCtrlSerNumError(TCustomRequest ARequest)
    {
      SetCOUnread(IBNTConfig.GetComObjByNum(TCONums.ControllerAppType));
      SetCOUnread(IBNTConfig.GetComObjByNum(TCONums.ControllerIDString));

      CheckStatusBarErrValidity();

      // The serial number value is marked invalid. MUDisconnect is treated as no controller
      // attached rather than a communication error: the error is reset to OK and the label keeps
      // the OK color, while other errors show not connected in the error color.
      ARequest.IBCommObj.IsValueValid = false;
      switch (ARequest.IBCommObj.LastComError)
      {
        case ErrorCodes.MUDisconnect:
          ARequest.IBCommObj.LastComError = ErrorCodes.OK;
          lblStatusCtrlConnectedVal.Content = TIBNTStrings.strNotConnected;
          lblStatusCtrlConnectedVal.BorderBrush = Setup.UIControlOKColor;
          break;
        default:
          lblStatusCtrlConnectedVal.Content = TIBNTStrings.strNotConnected;
          lblStatusCtrlConnectedVal.BorderBrush = Setup.UIControlErrorColor;
          break;
      }
    }

    /// <summary>
    /// Marks an object as unread: invalid value, no error, and its controls redrawn at once through
    /// UpdateControls.
    /// </summary>
    private void SetCOUnread(TCustomIBCommObj ACO)
    {
      ACO.IsValueValid = false;
      ACO.LastComError = ErrorCodes.OK;
      ACO.UpdateList.UpdateControls();
    }
    
    /// <summary>
    /// Reads the first data byte as a TSIMLockStatus. Unlocked stops PIN polling and re-reads the
    /// PIN status; the three failure states stop polling and warn the user; any other status leaves
    /// the polling group in place, so a later periodic read checks again.
    /// </summary>
    private void CheckSIMStatus(TCustomIBCommObj ACO)
    {
      switch ((TSIMLockStatus)ACO.Data[0])
      {
        case TSIMLockStatus.Unlocked:
          SetPinChecking(false);
          IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.SimPinStat);
          break;
        case TSIMLockStatus.PinRejected:
          SetPinChecking(false);
          System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextPinRejected, TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.OK, MessageBoxImage.Warning);
          break;
        case TSIMLockStatus.PinTimout:
          SetPinChecking(false);
          System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextPinTimeout, TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.OK, MessageBoxImage.Warning);
          break;
        case TSIMLockStatus.UnlockinPinFail:
          SetPinChecking(false);
          System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextPinFailed, TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.OK, MessageBoxImage.Warning);
          break;
      }
    }

    /// <summary>
    /// tmrPeriodicalRefresh_Tick
    ///   - Reads the signals of the groups whose period has elapsed
    ///   - Only while ICS is connected
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void tmrPeriodicalRefresh_Tick(object sender, EventArgs e)
    {
      // Nothing is read when periodic reading is off, the ICS link is down, or the state is
      // anything other than Connected, which also covers the time after a firmware upload.
      if ((Setup.PeriodicRead == false) ||
          (IBNTConfig.CommUnit.IsICSConencted() == false) ||
          (IBNTConfig.CommState == TComState.FWUploaded) ||
          (IBNTConfig.CommState != TComState.Connected))
      {
        return;
      }

      // A group whose SignalPeriod(BasePeriod) returns true gets a read request for each of its
      // objects on this tick; null entries in Groups are skipped.
      foreach (TIBNTComObjGroup LGroup in IBNTConfig.CommObjects.Groups)
      {
        if (LGroup != null)
        {
          if (LGroup.SignalPeriod(Setup.BasePeriod))
          {
            foreach (TCustomIBCommObj LComObj in LGroup)
            {
              IBNTConfig.CreateRequestAndSend(TAccesType.Read, LComObj);
            }
          }
        }
      }
    }

    /// <summary>
    /// Prepares one target for a communication object and registers it. Text boxes, password boxes
    /// and labels are emptied, combo boxes get the object's StrList, another communication object
    /// gets a new empty StrList (NetList filling Net's list), and IUpdateData targets initialize
    /// themselves; other types show an error. Then visibility follows the object's support for the
    /// configured parameter version, controls get a TControlDataObj tag and the description as
    /// tooltip, and a TUpdateItem ties the pair to UpdateObject.
    /// </summary>
    private void InitCustomObject(object AObject, TCustomIBCommObj AComObj)
    {
      if (AObject is System.Windows.Controls.TextBox)
      {
        (AObject as System.Windows.Controls.TextBox).Clear();
      }
      else if (AObject is System.Windows.Controls.PasswordBox)
      {
        (AObject as System.Windows.Controls.PasswordBox).Clear();
      }
      else if (AObject is System.Windows.Controls.Label)
      {
        (AObject as System.Windows.Controls.Label).Content = null;
      }
      else if (AObject is System.Windows.Controls.ComboBox)
      {
        (AObject as System.Windows.Controls.ComboBox).ItemsSource = AComObj.StrList;
      }
      else if (AObject is TCustomIBCommObj)
      {
        (AObject as TCustomIBCommObj).StrList = new TStrList();
      }
      else if(AObject is IUpdateData)
      {
        (AObject as IUpdateData).InitData();
      }
      else
      {
        System.Windows.MessageBox.Show("Init Custom Object -> Unknown Type", TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
      }

      if (AComObj != null)
      {
        Visibility LVisibility = AComObj.IsSupportedForVersion(IBNTConfig.Setup.ConfigParamVer) ? Visibility.Visible : Visibility.Hidden;
        AComObj.VisibilityList.InitVisibility(LVisibility);

        if(AObject is Control)
        { 
          // The tag links the control back to its object; UpdateComObject, ControlNotifyState and
          // miCopy_Click all find the object through it.
          TControlDataObj LTag = new TControlDataObj();
          LTag.ComObj = AComObj;
          LTag.OKColor = Setup.UIControlOKColor;
          LTag.ErrorColor = Setup.UIControlErrorColor;
          (AObject as Control).Tag = LTag;
          (AObject as Control).ToolTip = AComObj.Description;
        }
        AComObj.UpdateList.Add(new TUpdateItem(AObject, UpdateObject, AComObj) );
      }
    }

    /// <summary>
    /// DiagLog data is decoded into log text through TIBNTLogList, and when its data is null the
    /// text box is left unchanged. Other objects show GetValueAsString, and a control in an error
    /// state shows strErrorValue instead.
    /// </summary>
    private void UpdateTextBox(System.Windows.Controls.TextBox ATextBox, TCustomIBCommObj AComObj)
    {
      string LText;
      switch ((TCONums)AComObj.Num)
      {
        case TCONums.DiagLog:
          if (AComObj.Data != null)
          {
            if (ControlNotifyState(ATextBox, AComObj))
            {
              TIBNTLogList LLogList = new TIBNTLogList(AComObj.Data);
              LText = LLogList.GetText();
            }
            else
            {
              LText = TIBNTStrings.strErrorValue;
            }

            if (ATextBox.Text != LText)
            {
              ATextBox.Text = LText;
            }
          }
          break;
        default:
          if (ControlNotifyState(ATextBox, AComObj))
          {
            LText = AComObj.GetValueAsString();
          }
          else
          {
            LText = TIBNTStrings.strErrorValue;
          }

          // Update only on change -> "flickering"
          if (ATextBox.Text != LText)
          {
            ATextBox.Text = LText;
          }
          break;
      }
    }

    private void UpdatePasswordBox(System.Windows.Controls.PasswordBox APasswordBox, TCustomIBCommObj AComObj)
    {
    }

    /// <summary>
    /// Same rule as text boxes: the value unless the state is an error, strErrorValue otherwise,
    /// assigned only when the text differs; a null Content is always replaced.
    /// </summary>
    private void UpdateLabel(System.Windows.Controls.Label ALabel, TCustomIBCommObj AComObj)
    {
      string LText;

      if (ControlNotifyState(ALabel, AComObj))
      {
        LText = AComObj.GetValueAsString();
      }
      else
      {
        LText = TIBNTStrings.strErrorValue;
      }
      if (ALabel.Content != null)
      {
        if (ALabel.Content.ToString() != LText)
        {
          ALabel.Content = LText;
        }
      }
      else
      {
        ALabel.Content = LText;
      }
    }

    /// <summary>
    /// ItemsSource is cleared and set again so the combo rebuilds its items from StrList even when
    /// the list instance is unchanged; the selected item is then the one matching the object's
    /// value. In an error state the text is replaced by strErrorValue.
    /// </summary>
    private void UpdateComboBox(System.Windows.Controls.ComboBox AComboBox, TCustomIBCommObj AComObj)
    {
      AComboBox.ItemsSource = null;
      AComboBox.ItemsSource = AComObj.StrList;
      AComboBox.SelectedItem = AComObj.GetStrListItemByVal();
      if (!ControlNotifyState(AComboBox, AComObj))
      {
        AComboBox.Text = TIBNTStrings.strErrorValue;
      }
    }

    /// <summary>
    /// Fills the list of the Net object from the received network list. If the current
    /// value is not among the received items, it is added so the combo can still show it: 0 appears
    /// as Automatic, and any other value as its number. The value is read as UInt32 and needs at
    /// least 4 bytes of data.
    /// </summary>
    private void UpdateComObjItems(TCustomIBCommObj ADestComObj, TCustomIBCommObj AComObj)
    {
      switch ((TCONums)AComObj.Num)
      {
        case TCONums.NetList:
          if (AComObj.Data != null)
          {
            TIBNTNetList LList = new TIBNTNetList(AComObj.Data);

            // The Net list is rebuilt from scratch on each NetList update, one item per received
            // network with its ID as value.
            ADestComObj.StrList.Clear();
            foreach (TIBNTNetListItem LItem in LList)
            {
              ADestComObj.StrList.Add(new TStrListItem(LItem.GetFullText(), LItem.ID));
            }

            // Network settings is only valid if the received TIBNTNetList is not empty
            //  -> Internet Mode has to be add to the list manually if the received list is empty
            if (ADestComObj.GetStrListItemByVal() == null)
            {
              uint LInetModeVal = BitConverter.ToUInt32(ADestComObj.Data, 0);
              if (LInetModeVal == 0)
              {
                ADestComObj.StrList.Add(new TStrListItem(TIBNTStrings.strAutomatic, LInetModeVal));
              }
              else
              {
                ADestComObj.StrList.Add(new TStrListItem(LInetModeVal.ToString(), LInetModeVal));
              }
            }

            // Net's own controls are refreshed so its combo box picks up the new list.
            ADestComObj.UpdateList.UpdateControls();
          }
          break;
      }
    }

    /// <summary>
    /// Sends one registered target to its update method. A focused control only gets its border and
    /// tooltip refreshed, so a value the user is typing is not overwritten; password boxes never
    /// receive a value. Communication object targets rebuild their item list and IUpdateData
    /// targets update themselves.
    /// </summary>
    private void UpdateObject(object AObject, TCustomIBCommObj AComObj)
    {
      if (AObject is Control)
      {
        Control LControl = (AObject as Control);
        if (LControl.IsFocused)
        {
          ControlNotifyState(LControl, AComObj);
        }
        else
        {
          if (LControl is TextBox)
          {
            UpdateTextBox(LControl as TextBox, AComObj);
          }
          else if (LControl is ComboBox)
          {
            UpdateComboBox(LControl as ComboBox, AComObj);
          }
          else if (LControl is Label)
          {
            UpdateLabel(LControl as Label, AComObj);
          }
        }
      }
      else if (AObject is TCustomIBCommObj) // TComObj - need for update ComboBox List
      {
        UpdateComObjItems(AObject as TCustomIBCommObj, AComObj);
      }
      else if (AObject is IUpdateData)
      {
        (AObject as IUpdateData).UpdateData(AComObj);
      }
    }

    /// <summary>
    /// Turns a change in a tagged control into a write. It returns true only when a write request
    /// was sent, and false when writes are blocked, the control has no TControlDataObj tag or
    /// object, the value is unchanged, or the SNMP/MODBUS prompt was declined;
    /// comboBox_SelectionChanged uses false to restore the previous selection.
    /// </summary>
    private bool UpdateComObject(object sender)
    {
      bool LUpdReq = false;

      if (BlockWriteEvent)
      {
        return false;
      }

      if (sender is Control)
      {
        Control LControl = sender as Control;

        if (LControl.Tag != null)
        {
          if (LControl.Tag is TControlDataObj)
          {
            TCustomIBCommObj LComObj = (LControl.Tag as TControlDataObj).ComObj;

            if (LComObj != null)
            {
               if (sender is TextBox)
              {
                LUpdReq = UpdateComObjectByTexBox(LControl as TextBox, LComObj);
              }
              else if (LControl is ComboBox)
              {
                LUpdReq = UpdateComObjectByCombo(LControl as ComboBox, LComObj);
              }
              else if (LControl is PasswordBox)
              {
                LUpdReq = UpdateComObjectByPasswordBox(LControl as PasswordBox, LComObj);
              }
            }
          }
        }
      }

      return LUpdReq;
    }

    /// <summary>
    /// Writes only when the text differs from the object's current string. The trimmed text is
    /// converted by StringValueToBytes and copied into a new buffer of DataLen bytes, so the
    /// written data always has the object's length.
    /// </summary>
    private bool UpdateComObjectByTexBox(TextBox ATextBox, TCustomIBCommObj AComObj)
    {
      bool LUpdReq = false;

      if (ATextBox.Text != AComObj.GetValueAsString())
      {
        Byte[] Data = new Byte[AComObj.DataLen];
        TUtils.UpdateBytesArray(AComObj.StringValueToBytes(ATextBox.Text.Trim()), Data);

        LUpdReq = HandleComObjChange(AComObj, Data);
      }

      return LUpdReq;
    }

    private bool UpdateComObjectByCombo(ComboBox ACombo, TCustomIBCommObj AComObj)
    {
      bool LUpdReq = false;

      // Check that SelectedItem is TStrListItem
      //  - SelectedItem may be null while initializing ComboBox

      if (ACombo.SelectedItem is TStrListItem)
      {
        TStrListItem SelItem = (TStrListItem)ACombo.SelectedItem;
        if (SelItem != null)
        {
          // Only the first DataLen bytes of the item value are kept. Example: value 258 with
          // DataLen 2 gives {0x02, 0x01}, with DataLen 1 it gives {0x02}; a DataLen larger than
          // the value's byte count makes BlockCopy throw. Nothing is written when the bytes equal
          // the current data.
          Byte[] Data = new Byte[AComObj.DataLen];

          // Copy the adjusted number of bytes from SelItem.Value -> little endian order!
          Buffer.BlockCopy(BitConverter.GetBytes(SelItem.Value), 0, Data, 0, AComObj.DataLen);

          if (TUtils.CompareBytesArray(Data, AComObj.Data) == false)
          {
            LUpdReq = HandleComObjChange(AComObj, Data);
          }
        }
      }

      return LUpdReq;
    }

    /// <summary>
    /// An empty password box is never written, so leaving it blank keeps the module's password;
    /// otherwise the password is sent when it differs from the object's string.
    /// </summary>
    private bool UpdateComObjectByPasswordBox(PasswordBox APasswordBox, TCustomIBCommObj AComObj)
    {
      bool LUpdReq = false;

      if ((APasswordBox.Password != "") && (APasswordBox.Password != AComObj.GetValueAsString()))
      {
        Byte[] Data = new Byte[AComObj.DataLen];
        TUtils.UpdateBytesArray(AComObj.StringValueToBytes(APasswordBox.Password), Data);

        LUpdReq = HandleComObjChange(AComObj, Data);
      }

      return LUpdReq;
    }

    /// <summary>
    /// Common end of each control write: the SNMP/MODBUS check may cancel it, otherwise the
    /// configuration is marked as changed by the user and the new data is sent as a write request.
    /// The read-back after a successful write is started in ProcessWriteRequest.
    /// </summary>
    private bool HandleComObjChange(TCustomIBCommObj AComObj, Byte[] dataArray)
    {
      if (CheckSNMP_MODBUSBlock(AComObj, dataArray))
      {
        return false;
      }

      bool LChangedBefore = IBNTConfig.ConfigChangedByUser;
      IBNTConfig.ConfigChangedByUser = true;

      switch ((TCONums)AComObj.Num)
      {
        // Changing the controller address does not change the configuration, so it keeps any
        // earlier unsaved change. The controller's application type, serial number and ID string
        // are marked unread until the new controller answers.
        case TCONums.ControllerAddr:
          IBNTConfig.ConfigChangedByUser = LChangedBefore;
          lblStatusCtrlConnectedVal.Content = "";
          SetCOUnread(IBNTConfig.GetComObjByNum(TCONums.ControllerAppType));
          SetCOUnread(IBNTConfig.GetComObjByNum(TCONums.ControllerSerialNum));
          SetCOUnread(IBNTConfig.GetComObjByNum(TCONums.ControllerIDString));
          CheckStatusBarErrValidity();
          break;
      }

      IBNTConfig.CreateRequestAndSend(TAccesType.Write, AComObj, dataArray);

      return true;
    }

    private bool GetComObjState(TCustomIBCommObj AComObj)
    {
      return ((AComObj.LastComError == ErrorCodes.OK) || (AComObj.LastComError == ErrorCodes.NotObject));
    }

    /// <summary>
    /// Keeps SNMP and MODBUS TCP from being enabled together. When one is set to 1 while the
    /// other's stored first byte is 1, the user is asked: No returns true to cancel the change, Yes
    /// first writes 0 to the other object and lets the change go on. Other objects, and values
    /// other than 1, pass unchanged.
    /// </summary>
    private bool CheckSNMP_MODBUSBlock(TCustomIBCommObj AComObj, Byte[] newValue)
    {
      bool LCancel = false;
      string LObjName = String.Empty;
      TCustomIBCommObj LComObj = null;
      switch ((TCONums)AComObj.Num)
      {
        case TCONums.SNMPEna:
          LComObj = IBNTConfig.GetComObjByNum(TCONums.ModbusTcpEna);
          LObjName = TIBNTStrings.strMODBUS;
          break;
        case TCONums.ModbusTcpEna:
          LComObj = IBNTConfig.GetComObjByNum(TCONums.SNMPEna);
          LObjName = TIBNTStrings.strSNMP;
          break;
      }

      if (LComObj != null)
      {
        if ((newValue[0] == 1) && (LComObj.Data[0] == 1))
        {
          LCancel = System.Windows.MessageBox.Show(String.Format(Properties.Resources.rs_strMODBUSSNMPConfirm, LObjName), TIBNTStrings.GetTitleIBNTConfirmation(), MessageBoxButton.YesNo)
            == MessageBoxResult.No;
          if (LCancel == false)
          {
            IBNTConfig.CreateRequestNumAndSend(TAccesType.Write, LComObj.Num, new byte[] { 0 });
          }
        }
      }
      return LCancel;
    }

    /// <summary>
    /// Colors a tagged control and sets its tooltip from the object's state, returning false for an
    /// error state so callers show strErrorValue. OK shows the quoted value above the description,
    /// except for DiagLog and password boxes; Missing shows the not-available text. Example: value
    /// abc gives "abc", a line break, then the description. Untagged controls are left as they are
    /// and count as OK.
    /// </summary>
    private bool ControlNotifyState(Control AControl, TCustomIBCommObj AComObj)
    {
      bool LRes = true;

      if (AControl.Tag is TControlDataObj)
      {
        TControlDataObj LControlData = AControl.Tag as TControlDataObj;
        string LToolTip;
        Brush LControlColor;
        switch (AComObj.GetComObjState())
        {
          case TComObjState.OK:
            LControlColor = LControlData.OKColor;
            string LValue = String.Empty;
            switch ((TCONums)AComObj.Num)
            {
              case TCONums.DiagLog:
                break;
              default:
                if (!(AControl is PasswordBox))
                {
                  LValue = AComObj.GetValueAsString();
                }
                if (LValue != String.Empty)
                {
                  LValue = String.Format("\"{0}\"\r\n", LValue);
                }
                break;
            }
            LToolTip = String.Format("{0}{1}", LValue, AComObj.Description);
            break;
          case TComObjState.Missing:
            // This shouldn't happen - control is set to hidden for this case
            LControlColor = LControlData.OKColor;
            LToolTip = String.Format(Properties.Resources.rs_strNotAvailInThisVer, AComObj.Description);
            break;
          default:
            LControlColor = LControlData.ErrorColor;
            LToolTip = "Error" + String.Format(": {0} ({1}) - {2}", AComObj.Name, AComObj.Num, AComObj.LastComError.ToString());
            LRes = false;
            break;
        }
        AControl.BorderBrush = LControlColor;
        AControl.ToolTip = LToolTip;
      }

      return LRes;

    }

    /// <summary>
    /// Binds each communication object of the configuration to its controls: per object number it
    /// adds the controls whose visibility follow the object and calls InitCustomObject with the
    /// target that shows the value; unlisted numbers get no control. BlockWriteEvent is held over
    /// the whole loop so control changes made while binding send no writes, and finally clears it
    /// even on an exception.
    /// </summary>
    private void InitComponent()
    {
      BlockWriteEvent = true;
      try
      {
        foreach (TCustomIBCommObj LComObj in FIBNTConfig.CommObjects)
        {
          switch ((TCONums)LComObj.Num)
          {
            // HARDWARE SETTINGS
            case TCONums.ControllerConn:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbCtrlConnectionType, lbConectionType });
              InitCustomObject(cbCtrlConnectionType, LComObj);
              break;
            case TCONums.InetConn:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbWANConnection, lbConnectionMode });
              InitCustomObject(cbWANConnection, LComObj);
              break;
            case TCONums.APN:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbAccessPoint, lbAccessPointName });
              InitCustomObject(tbAccessPoint, LComObj);
              break;
            case TCONums.APNUserName:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbAPNUserName, lblAPNUserName });
              InitCustomObject(tbAPNUserName, LComObj);
              break;
            case TCONums.APNUserPass:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { pbAPNPassword, lblAPNPassword });
              InitCustomObject(pbAPNPassword, LComObj);
              break;
            case TCONums.WiFiSSID:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbSSID, lblSSID });
              InitCustomObject(tbSSID, LComObj);
              break;
            case TCONums.WiFiSec:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbEncryption, lblEncryption });
              InitCustomObject(cbEncryption, LComObj);
              break;
            case TCONums.WiFiPass:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbPassphrase, lblPassphrase });
              InitCustomObject(tbPassphrase, LComObj);
              break;
            case TCONums.NetworkConfig:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbIPAddressMode, lbIPAddressMode });
              InitCustomObject(cbIPAddressMode, LComObj);
              break;
            case TCONums.IPAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbIPAddress, lbIPAddress });
              InitCustomObject(tbIPAddress, LComObj);
              break;
            case TCONums.Mask:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbNetworkMask, lbNetworkMask });
              InitCustomObject(tbNetworkMask, LComObj);
              break;
            case TCONums.Gateway:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbGatewayIP, lbGatewayIP });
              InitCustomObject(tbGatewayIP, LComObj);
              break;
            case TCONums.DNS:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbDNSServerIP, lbDNSServerIP });
              InitCustomObject(tbDNSServerIP, LComObj);
              break;

            // OTHER SETTINGS
            case TCONums.TCPPort:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbTCPPort, lbFentevoProtocolTCPPort });
              InitCustomObject(tbTCPPort, LComObj);
              break;
            case TCONums.AirGatePort:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbUDPPort, lbAirGateUDPPort });
              InitCustomObject(tbUDPPort, LComObj);
              break;
            case TCONums.ConnectionCheckIp1:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbConnectionCheckIp1, lbConnectionCheckIp1 });
              InitCustomObject(tbConnectionCheckIp1, LComObj);
              break;
            case TCONums.ConnectionCheckIp2:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbConnectionCheckIp2, lbConnectionCheckIp2 });
              InitCustomObject(tbConnectionCheckIp2, LComObj);
              break;
            case TCONums.ConnectionCheckIp3:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbConnectionCheckIp3, lbConnectionCheckIp3 });
              InitCustomObject(tbConnectionCheckIp3, LComObj);
              break;
            case TCONums.CheckConnectionByDns:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbCheckConnectionByDns, lblCheckConnectionByDns });
              InitCustomObject(cbCheckConnectionByDns, LComObj);
              break;
            case TCONums.SntpServer:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbSntpServer, lbSntpServer });
              InitCustomObject(tbSntpServer, LComObj);
              break;

            // E-MAIL AND SMS SETTINGS
            case TCONums.SMTPVerify:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbSMTPAuthentification, lblSMTPAuthentification });
              InitCustomObject(cbSMTPAuthentification, LComObj);
              break;
            case TCONums.SMTPUserName:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbSMTPUserName, lblSMTPUserName });
              InitCustomObject(tbSMTPUserName, LComObj);
              break;
            case TCONums.SMTPUserPass:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { pbSMTPPassword, lblSMTPPassword });
              InitCustomObject(pbSMTPPassword, LComObj);
              break;
            case TCONums.SMTPAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbSMTPServer, lblSMTPServer });
              InitCustomObject(tbSMTPServer, LComObj);
              break;
            case TCONums.SMTPAccountName:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbEmailAddress, lblEmailAddress });
              InitCustomObject(tbEmailAddress, LComObj);
              break;

            // TIME SETTINGS
            case TCONums.ControllerTimeZone:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbControllerTimeZone, lblControllerTimeZone });
              InitCustomObject(cbControllerTimeZone, LComObj);
              break;

            // AIR GATE SETTINGS
            case TCONums.AirGateConn:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbAirGate, lbAirGate });
              InitCustomObject(cbAirGate, LComObj);
              break;
            case TCONums.AirGateAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbAirGateAddress, lbAirgateAddress });
              InitCustomObject(tbAirGateAddress, LComObj);
              break;


            // SNMP SETTINGS
            case TCONums.SNMPTrapAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbSNMPManagerIP, lblSNMPManagerIP });
              InitCustomObject(tbSNMPManagerIP, LComObj);
              break;

            // SHOW LOG
            case TCONums.DiagLog:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbLog });
              InitCustomObject(tbLog, LComObj);
              break;

            // SATUS
            case TCONums.FWVersion:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblSystemFWVersionVal, lblSystemFWVersion });
              InitCustomObject(lblSystemFWVersionVal, LComObj);
              break;
            case TCONums.Net:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbNetwork, lbNetworkSelection });
              InitCustomObject(cbNetwork, LComObj);
              break;
            case TCONums.NetList:
              // The list for NetList is the Net object, not a control.
              int LComObjIndex = IBNTConfig.CommObjects.IndexOf((ushort)TCONums.Net);
              if (LComObjIndex != -1)
              {
                InitCustomObject(IBNTConfig.CommObjects[LComObjIndex], LComObj);
              }
              break;
            case TCONums.NetType:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbNetworkType, lbNetworkType });
              InitCustomObject(cbNetworkType, LComObj);
              break;
            case TCONums.EthMACAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblSystemEthMACVal, lblSystemEthMAC });
              InitCustomObject(lblSystemEthMACVal, LComObj);
              break;
            case TCONums.WiFiMACAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblSystemWiFiMACVal, lblSystemWiFiMAC });
              InitCustomObject(lblSystemWiFiMACVal, LComObj);
              break;
            case TCONums.INetConnStatus:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusWANVal, lblStatusWAN });
              InitCustomObject(lblStatusWANVal, LComObj);
              break;
            case TCONums.AirGateID:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusAirGateIDVal, lblStatusAirGateID });
              InitCustomObject(lblStatusAirGateIDVal, LComObj);
              break;
            case TCONums.SignalIntensity:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusSignalStrengthVal, lblStatusSignalStrength });
              InitCustomObject(lblStatusSignalStrengthVal, LComObj);
              break;
            case TCONums.ControllerAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbStatusControllerAddr, lblStatusControllerAddr });
              InitCustomObject(cbStatusControllerAddr, LComObj);
              break;
            case TCONums.ControllerIDString:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusCtrlFirmwareVal, lblStatusCtrlFirmware });
              InitCustomObject(lblStatusCtrlFirmwareVal, LComObj);
              break;
            case TCONums.ControllerAppType:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusCtrlApplicationVal, lblStatusCtrlApplication });
              InitCustomObject(lblStatusCtrlApplicationVal, LComObj);
              break;
            case TCONums.ControllerSerialNum:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusCtrlSerNumVal, lblStatusCtrlSerNum });
              InitCustomObject(lblStatusCtrlSerNumVal, LComObj);
              break;
            case TCONums.FWDate:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblSystemFWDateVal, lblSystemFWDate });
              InitCustomObject(lblSystemFWDateVal, LComObj);
              break;
            case TCONums.SimPinStat:
              // The unlock button is in SimPinStat's visibility list, so it is hidden together
              // with the PIN status when the object is absent.
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblPINVal, lbSimPINStatus, btnPINUnlock });
              InitCustomObject(lblPINVal, LComObj);
              break;
            case TCONums.WirelesNET:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusWirelessNetworkVal, lblStatusWirelessNetwork });
              InitCustomObject(lblStatusWirelessNetworkVal, LComObj);
              break;
            case TCONums.SerNum:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblSystemIBNTSerNumVal, lblSustemIBNTSerNum });
              InitCustomObject(lblSystemIBNTSerNumVal, LComObj);
              break;
            case TCONums.SttsIPAddr:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusIPVal, lblStatusIP });
              InitCustomObject(lblStatusIPVal, LComObj);
              break;
            case TCONums.SttsMask:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusMaskVal, lblStatusMask });
              InitCustomObject(lblStatusMaskVal, LComObj);
              break;
            case TCONums.SttsGateway:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusGatewayVal, lblStatusGateway });
              InitCustomObject(lblStatusGatewayVal, LComObj);
              break;
            case TCONums.SttsDNS:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusDNSVal, lblStatusDNS });
              InitCustomObject(lblStatusDNSVal, LComObj);
              break;
            case TCONums.SttsGSM:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusNetworkModeVal, lblStatusNetworkMode });
              InitCustomObject(lblStatusNetworkModeVal, LComObj);
              break;
            case TCONums.SNMPEna:
              // The SNMP and MODBUS tab items follow the visibility of their enable objects.
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbSNMPProtocolEna, lblSNMPProtocolEna, tiSNMP });
              InitCustomObject(cbSNMPProtocolEna, LComObj);
              break;
            case TCONums.ModbusTcpEna:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbMODBUSTCPProtocolEna, lblMODBUSTCPProtocolEna, tiMODBUS });
              InitCustomObject(cbMODBUSTCPProtocolEna, LComObj);
              break;
            case TCONums.ModbusTcpACReq:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbMODBUSAccessCodeReq, lblMODBUSAccessCodeReq });
              InitCustomObject(cbMODBUSAccessCodeReq, LComObj);
              break;
            case TCONums.IMEI:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblSystemIMEIVal, lblSystemIMEI });
              InitCustomObject(lblSystemIMEIVal, LComObj);
              break;
            case TCONums.GSMSWVer:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblSystemCellModFWVersionVal, lblSystemCellModFWVersion });
              InitCustomObject(lblSystemCellModFWVersionVal, LComObj);
              break;
            case TCONums.SNMPReadComm:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbSNMPReadComm, lblSNMPReadComm });
              InitCustomObject(tbSNMPReadComm, LComObj);
              break;
            case TCONums.SNMPWriteComm:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { tbSNMPWriteComm, lblSNMPWriteComm });
              InitCustomObject(tbSNMPWriteComm, LComObj);
              break;
            case TCONums.GPSData:
              // GPS data drives a group of labels and two tab items, while the values themselves
              // go to GPSCoords rather than to a control.
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblStatusGPSStatus, lblStatusGPSStatusVal,
                                                                                              lblStatusLatitude, lblStatusLatitudeVal,
                                                                                              lblStatusLongitude, lblStatusLongitudeVal,
                                                                                              lblStatusAltitude, lblStatusCtrlAltitudeVal,
                                                                                              lblStatusNumberOfSats, lblStatusNumberOfSatsVal,
                                                                                              tiGPS, tiStatusGPS});
              InitCustomObject(GPSCoords, LComObj);
              break;
            case TCONums.IBNTTime:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { lblTime});
              InitCustomObject(IBNTTime, LComObj);
              break;
            case TCONums.RTCSynchro:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] {cbRTCSynchronization, lbCtrlRTCSynchronization});
              InitCustomObject(cbRTCSynchronization, LComObj);
              break;
            case TCONums.GpsEnable:
              LComObj.VisibilityList.AddControls(new System.Windows.Controls.Control[] { cbGPSFunction, lblGPSFunction });
              InitCustomObject(cbGPSFunction, LComObj);
              break;
            // No control is shown for these objects but processReadRequest needs to be handled for them
            case TCONums.AccesCodeVerify:
              break;
            // Never read explicitly
            case TCONums.AccesCodeChange:
              break;
          }
        }
      }
      finally
      {
        BlockWriteEvent = false;
      }

      // Upload file paths and the new-password boxes belong to no object, so they are cleared here
      // after binding.
      tbSystemFirmwarePageUpload.Clear();
      tbSystemLogoUpload.Clear();
      pbNewPassword.Clear();
      pbConfirmPassword.Clear();
    }

    /// <summary>
    /// Text box edits are written when the box loses focus.
    /// </summary>
    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      UpdateComObject(sender);
    }

    private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      // Enter writes the edit at once through the same path as losing focus.
      if (e.Key == Key.Return)
      {
        TextBox_LostFocus(sender, null);
      }
    }

    /// <summary>
    /// A selection that was not turned into a write is undone: when UpdateComObject returns false
    /// and there was a previous item, that item is selected again. Example: declining the
    /// SNMP/MODBUS prompt puts the combo back to its earlier value.
    /// </summary>
    private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (BlockWriteEvent)
      {
        return;
      }

      if (!UpdateComObject(sender))
      {
        if (e.RemovedItems.Count > 0)
        {
          //Remove Handler -> set and unset need to be paired
          (sender as ComboBox).SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(comboBox_SelectionChanged);
          (sender as ComboBox).SelectedItem = e.RemovedItems[0];
          (sender as ComboBox).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(comboBox_SelectionChanged);
        }
      }
    }

    /// <summary>
    /// After confirmation the shown log is emptied locally and 1 is written to DiagLogClear.
    /// </summary>
    private void btnLogClear_Click(object sender, RoutedEventArgs e)
    {
      if (System.Windows.MessageBox.Show( Properties.Resources.rs_dlgTextClearLog, Properties.Resources.rs_dlgTitleClearLog, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
      {
        tbLog.Text = "";
        IBNTConfig.CreateRequestNumAndSend(TAccesType.Write, TCONums.DiagLogClear, new Byte[] { 1 });
      }
    }

    /// <summary>
    /// Shows how the session is connected: Ethernet with address and port, AirGate with the module
    /// identity, otherwise serial with the COM number; the connection status starts as OK.
    /// </summary>
    public void StatusBarInit()
    {
      String ConnType = String.Empty;
      String ConnAddress = String.Empty;

      switch (FIBNTConfig.CommUnit.CommunicationType)
      {
        case FenteVo.Communication.InteliComServer.TCommunicationType.ctEthernet:
          ConnType = TIBNTStrings.strStatusEthernet;
          ConnAddress = FIBNTConfig.CommUnit.IBAddress + " : " + Convert.ToString(FIBNTConfig.CommUnit.IBPort);
          break;
        case FenteVo.Communication.InteliComServer.TCommunicationType.ctAirgate:
          ConnType = TIBNTStrings.strStatusAirGate;
          ConnAddress = FIBNTConfig.CommUnit.AirGateIBIdent;
          break;
        default:
          ConnType = TIBNTStrings.strStatusserial;
          ConnAddress = TIBNTStrings.strCOM + Convert.ToString(FIBNTConfig.CommUnit.COM);
          break;
      }
      tsslblConnectionType.Content = ConnType;
      tsslblConnectionAddress.Content = ConnAddress;
      tssLBLConStatus.Content = Properties.Resources.rs_strOK;
      tssLBLConStatus.Foreground = Setup.StatusBarOkColor;
    }


    /// <summary>
    /// Ctrl+Alt+F6 toggles the separate firmware and page upload controls between hidden and
    /// visible; all of them copy the firmware label's visibility, so they always toggle together.
    /// </summary>
    private void TIBNTConfigWindow_KeyDown(object sender, KeyEventArgs e)
    {
      const Key LSHowFWUploadCombination = Key.F6;

      if ((e.Key == LSHowFWUploadCombination) && ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) == (ModifierKeys.Control | ModifierKeys.Alt)) )
      {
        lblSystemFirmware.Visibility = (lblSystemFirmware.Visibility == System.Windows.Visibility.Hidden) ? Visibility.Visible : Visibility.Hidden;
        lblSystemPage.Visibility = lblSystemFirmware.Visibility;

        tbSystemFirmware.Visibility = lblSystemFirmware.Visibility;
        tbSystemPage.Visibility = lblSystemFirmware.Visibility;

        btnSystemFirmwareSelect.Visibility = lblSystemFirmware.Visibility;
        btnSystemPageSelect.Visibility = lblSystemFirmware.Visibility;

        btnSystemFirmwareUpload.Visibility = lblSystemFirmware.Visibility;
        btnSystemPageUpload.Visibility = lblSystemFirmware.Visibility;
      }
    }

    /// <summary>
    /// The periodic read timer starts once the window is loaded; the tick handler itself skips
    /// reading while not connected.
    /// </summary>
    private void TIBNTConfigWindow_Loaded(object sender, RoutedEventArgs e)
    {
      tmrPeriodicalRefresh = new DispatcherTimer();
      tmrPeriodicalRefresh.Interval = TimeSpan.FromMilliseconds(Setup.BasePeriod);
      tmrPeriodicalRefresh.IsEnabled = true;
      tmrPeriodicalRefresh.Tick += new EventHandler(tmrPeriodicalRefresh_Tick);
    }

    private void OnTextChanged(object sender, EventArgs args)
    {
      System.Windows.MessageBox.Show((sender as ComboBox).Text);
    }

    /// <summary>
    /// Asks for the diagnostic log; the answer fills tbLog through UpdateTextBox.
    /// </summary>
    private void btnLogRefresh_Click(object sender, RoutedEventArgs e)
    {
      IBNTConfig.CreateRequestNumAndSend(TAccesType.Read, TCONums.DiagLog);
    }

    /// <summary>
    /// The entered PIN is sent only when the dialog returns true; ProcessWriteRequest starts PIN
    /// polling when the UnlockSIM write succeeds.
    /// </summary>
    private void btnPINUnlock_Click(object sender, RoutedEventArgs e)
    {
      var LDlg = new TFmPinUnlock();

      var LDLgRes = LDlg.ShowDialog();

      if ((LDLgRes.Value) && (LDLgRes.HasValue))
      {
        IBNTConfig.UnlockSIM(LDlg.PIN);
      }
    }

    /// <summary>
    /// PIN polling: true adds a group holding the SIM status object with an Interval of 1000, which
    /// the periodic timer reads, and puts the window in Waiting; false makes the window Ready and
    /// removes the group. CheckSIMStatus ends polling once the status is final.
    /// </summary>
    private void SetPinChecking(bool ACheck) 
    {
      if (ACheck)
      {
        TIBNTComObjGroup LPinGroup = IBNTConfig.CommObjects.Groups.AddGroup(TIBNTStrings.strGrp_UnlockPinCheck);
        LPinGroup.AddComObj(IBNTConfig.GetComObjByNum(TCONums.SttsSim));
        LPinGroup.Interval = 1000;
        SetWndState(TWndState.Waiting);
      }
      else
      {
        SetWndState(TWndState.Ready);
        IBNTConfig.CommObjects.Groups.RemoveGroup(TIBNTStrings.strGrp_UnlockPinCheck);
      }
    }

    /// <summary>
    /// Writes the log text to the chosen file, replacing an existing one; any exception while
    /// opening or writing shows an error.
    /// </summary>
    private void btnLogSave_Click(object sender, RoutedEventArgs e)
    {
      if (sfdLog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        try
        {
          using (FileStream FS = new FileStream(sfdLog.FileName, FileMode.Create))
          {
            using (StreamWriter SW = new StreamWriter(FS))
            {
              SW.Write(tbLog.Text);
            }
          }
        }
        catch
        {
          System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextCannotSaveLog, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
      }
    }

    private void btnSystemFirmwarePageSelect_Click(object sender, RoutedEventArgs e)
    {
      OpenSelectFWDialog(TIBNTStrings.strDlgLoadFWTitle, TIBNTStrings.strDlgLoadFWFilter, tbSystemFirmwarePageUpload);
    }

    private void btnSystemLogoSelect_Click(object sender, RoutedEventArgs e)
    {
      OpenSelectFWDialog(TIBNTStrings.strDlgLoadLogoTitle, TIBNTStrings.strDlgLoadLogoFilter, tbSystemLogoUpload);
    }

    private void btnSystemFirmwareSelect_Click(object sender, RoutedEventArgs e)
    {
      OpenSelectFWDialog(TIBNTStrings.strDlgLoadFWTitle, TIBNTStrings.strDlgLoadFWFilter, tbSystemFirmware);
    }

    private void btnSystemPageSelect_Click(object sender, RoutedEventArgs e)
    {
      OpenSelectFWDialog(TIBNTStrings.strDlgLoadFWTitle, TIBNTStrings.strDlgLoadFWFilter, tbSystemPage);
    }

    private void btnSystemCellModFirmwareSelect_Click(object sender, RoutedEventArgs e)
    {
      OpenSelectFWDialog(TIBNTStrings.strDlgLoadCellularFWTitle, 
                         TIBNTStrings.strDlgLoadCellularFWFilter, 
                         tbSystemCellModFirmwareUpload);
    }

    /// <summary>
    /// One dialog serves all upload pickers, so title, filter, file name and filter index are reset
    /// each time; the text box changes only when OK is chosen with a non-empty name.
    /// </summary>
    private void OpenSelectFWDialog(String ATitle, String AFilter, System.Windows.Controls.TextBox AUpdatedTB)
    {
      ofdFirmware.Title = ATitle;
      ofdFirmware.Filter = AFilter;
      ofdFirmware.FileName = "";
      ofdFirmware.FilterIndex = 0;

      if (ofdFirmware.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        if (ofdFirmware.FileName.Length > 0)
        {
          AUpdatedTB.Text = ofdFirmware.FileName;
        }
      }
    }

    /// <summary>
    /// Packet size limit passed to FWUpdate.Init: 499 for Ethernet and AirGate, 127 for a direct
    /// connection, 0 for any other type.
    /// </summary>
    private int getMaxTransportedSize()
    {
      switch (IBNTConfig.CommUnit.CommunicationType)
      {
        case FenteVo.Communication.InteliComServer.TCommunicationType.ctEthernet:
        case FenteVo.Communication.InteliComServer.TCommunicationType.ctAirgate:
          return 499;
        case FenteVo.Communication.InteliComServer.TCommunicationType.ctDirect:
          return 127;
      }
      return 0;
    }

    /// <summary>
    /// Makes one upload attempt. It stops when the file is missing or RepeatCounter is already
    /// zero, uses up one repeat, and queues the data by firmware type. The attempt runs only when
    /// the queuing left a progress maximum above zero; otherwise firmware writing is cancelled.
    /// Example: an empty or unreadable firmware file keeps the maximum at 0 from ResetProgress, so
    /// CancelWriteFW is called.
    /// </summary>
    private void UploadFW(ref TFWUpdate AFWUpdate)
    {
      if (System.IO.File.Exists(AFWUpdate.FWFile))
      {
        if (AFWUpdate.RepeatCounter == 0)
        {
          AFWUpdate.Clear();
          return;
        }

        AFWUpdate.RepeatCounter--;

        switch (AFWUpdate.FWType)
        {
          case TFWType.fwtIBNTPages:
          case TFWType.fwtIBNTFirmware:
          case TFWType.fwtIBNTLogo:
          case TFWType.fwtIBNTFirmwareWithPages:
            PrepareUploadIBNTFirmware(ref AFWUpdate);
            break;
          case TFWType.fwtCellularModuleFirmware:
            PrepareUploadCellularModuleFirmware(ref AFWUpdate);
            break;
          default:
            return;
        }

        if (tssPBProgress.Maximum > 0)
        {
          AFWUpdate.Writing = true;
          ProgressVisibility(true, String.Format(TIBNTStrings.sttsTextUploadingFW, AFWUpdate.GetFWPartAsString()));

          IBNTConfig.CommUnit.WakeUpThread();
        }
        else
        {
          IBNTConfig.CommUnit.CancelWriteFW();
        }
         
      }
      else
      {
        String LMsg = String.Format(Properties.Resources.rs_dlgTextFWFileNoExists, AFWUpdate.FWFile);
        AFWUpdate.Clear();
        System.Windows.MessageBox.Show(LMsg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }

    /// <summary>
    /// Prepares a whole-file upload: progress is reset, the window set to Waiting, firmware writing
    /// initialized and the file queued. An empty file is reported and clears the upload state; an
    /// open failure is reported and leaves the maximum at 0, so UploadFW cancels.
    /// </summary>
    private void PrepareUploadIBNTFirmware(ref TFWUpdate AFWUpdate)
    {
      ResetProgress();

      try
      {
        using (System.IO.FileStream LFwStream = new System.IO.FileStream(AFWUpdate.FWFile,
                                System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
        {
          if (LFwStream.Length > 0)
          {
            SetWndState(TWndState.Waiting);
            IBNTConfig.CommUnit.InitWriteFW();
            // The returned count becomes the progress maximum; each acknowledged programming write
            // then moves the bar by one in ProcessWriteRequest.
            tssPBProgress.Maximum = IBNTConfig.QueueIBNTFirmwareData(LFwStream, AFWUpdate.FWType, AFWUpdate.MaxTransportedPacketSize);
          }
          else
          {
            String LMsg = String.Format(Properties.Resources.rs_dlgTextInvLength, AFWUpdate.FWFile);
            AFWUpdate.Clear();
            System.Windows.MessageBox.Show(LMsg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
          }
        }
      }
      catch
      {
        System.Windows.MessageBox.Show(String.Format(Properties.Resources.rs_dlgTextCannotOpenFWFile, AFWUpdate.FWFile), TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }

    /// <summary>
    /// Queues the cellular firmware block that starts at StartBlockPos. Each block begins with a
    /// two-byte little-endian length of the data that follows, so EndBlockPos is start + length +
    /// 2; reaching the file end returns PBR_LAST, and any exception returns PBR_ERROR after a
    /// message. Example: at StartBlockPos 0 with a length field of 300, EndBlockPos is 302, where
    /// the next block starts.
    /// </summary>
    private TPrepareBlockRes PrepareUploadCellularModuleFirmware(ref TFWUpdate AFWUpdate)
    {
      TPrepareBlockRes LRes;
      try
      {
        using (System.IO.FileStream LFwStream = new System.IO.FileStream(AFWUpdate.FWFile,
                                System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
        {
          if (AFWUpdate.StartBlockPos == LFwStream.Length)
          {
            LRes = TPrepareBlockRes.PBR_LAST;
          }
          else
          {
            System.IO.BinaryReader LFile = new System.IO.BinaryReader(LFwStream);

            LFwStream.Position = AFWUpdate.StartBlockPos;
            AFWUpdate.EndBlockPos = AFWUpdate.StartBlockPos + LFile.ReadUInt16() + 2;

            LRes = TPrepareBlockRes.PBR_OK;
          }
          // QueueBlockFirmwareData is called at the last position as well, and its result is kept
          // as LastBlockPacketCount.
          AFWUpdate.LastBlockPacketCount = IBNTConfig.QueueBlockFirmwareData(LFwStream, ref AFWUpdate);
        }
      }
      catch
      {
        System.Windows.MessageBox.Show(String.Format(Properties.Resources.rs_dlgTextCannotOpenFWFile, AFWUpdate.FWFile), TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        LRes = TPrepareBlockRes.PBR_ERROR;
      }
      return LRes;
    }

    /// <summary>
    /// Progress bar, percentage and firmware text are shown together, and the connection status
    /// label is shown only while they are hidden.
    /// </summary>
    private void ProgressVisibility(bool AVisible, String AMessage = "")
    {
      tssPBProgress.Visibility = (AVisible) ? Visibility.Visible : Visibility.Hidden;
      tssLblProgress.Visibility = tssPBProgress.Visibility;

      tssLBLFirmwareID.Visibility = tssPBProgress.Visibility;
      tssLBLFirmwareID.Content = AMessage;

      tssLBLConStatus.Visibility = (AVisible) ? Visibility.Hidden : Visibility.Visible;
    }

    /// <summary>
    /// Advances the progress by one step and shows the whole percent. Example: value 25 of maximum
    /// 200 shows 12%; a zero maximum shows 0%.
    /// </summary>
    private void IncProgress()
    {
      tssPBProgress.Value++;

      int LPercent;

      if (tssPBProgress.Maximum > 0)
      {
        LPercent = (int)((tssPBProgress.Value * 100) / tssPBProgress.Maximum);
      }
      else
      {
        LPercent = 0;
      }

      tssLblProgress.Content = LPercent.ToString() + "%";
    }

    /// <summary>
    /// Sets an absolute progress value and shows the percent with two decimals. Example: 25 of 200
    /// shows 12.50%, with the current culture's decimal separator.
    /// </summary>
    private void SetProgress(double newValue)
    {
      tssPBProgress.Value = newValue;

      double LPercent;

      if (tssPBProgress.Maximum > 0)
      {
        LPercent = (tssPBProgress.Value * 100) / tssPBProgress.Maximum;
      }
      else
      {
        LPercent = 0;
      }

      tssLblProgress.Content = LPercent.ToString("F2") + "%";
    }

    /// <summary>
    /// A zero maximum is what UploadFW reads as nothing queued.
    /// </summary>
    private void ResetProgress()
    {
      tssPBProgress.Minimum = 0;
      tssPBProgress.Maximum = 0;
      tssPBProgress.Value = 0;

      tssLblProgress.Content = "0%";
    }


    /// <summary>
    /// Closes the link, at once when ACloseImmediatly is true, and marks the state Disconnected,
    /// which stops ProcessedReq and the periodic reads; the start window then gets InitPasswords.
    /// </summary>
    private void CloseConnection(bool ACloseImmediatly) 
    {
      IBNTConfig.CommUnit.CloseConnection(ACloseImmediatly);
      IBNTConfig.CommState = TComState.Disconnected;
      StartWindow.InitPasswords();
    }

    /// <summary>
    /// Each upload button sets the type, trimmed file path, repeat count from Setup.MaxErrUploadCnt
    /// and the packet size for the current connection, then makes the first attempt.
    /// </summary>
    private void btnSystemFirmwarePageUpload_Click(object sender, RoutedEventArgs e)
    {
      FWUpdate.Init(TFWType.fwtIBNTFirmwareWithPages, tbSystemFirmwarePageUpload.Text.Trim(), 
                    Setup.MaxErrUploadCnt, getMaxTransportedSize());

      UploadFW(ref FWUpdate);
    }

    private void btnSystemLogoUpload_Click(object sender, RoutedEventArgs e)
    {
      FWUpdate.Init(TFWType.fwtIBNTLogo, tbSystemLogoUpload.Text.Trim(), Setup.MaxErrUploadCnt, 
                    getMaxTransportedSize());

      UploadFW(ref FWUpdate);
    }

    private void btnSystemFirmwareUpload_Click(object sender, RoutedEventArgs e)
    {
      FWUpdate.Init(TFWType.fwtIBNTFirmware, tbSystemFirmware.Text.Trim(), Setup.MaxErrUploadCnt, 
                    getMaxTransportedSize());

      UploadFW(ref FWUpdate);
    }

    private void btnSystemPageUpload_Click(object sender, RoutedEventArgs e)
    {
      FWUpdate.Init(TFWType.fwtIBNTPages, tbSystemPage.Text.Trim(), Setup.MaxErrUploadCnt, 
                    getMaxTransportedSize());

      UploadFW(ref FWUpdate);
    }

    /// <summary>
    /// Cellular module firmware: after the file exists and the user confirms, a fixed packet size
    /// of 127 is used and the file's block chain is checked first. On success the window waits,
    /// firmware writing is initialized and the GSM update started; all later steps are driven by
    /// the replies handled in ProcessGSMUpdate.
    /// </summary>
    private void btnSystemCellModFirmwareUpload_Click(object sender, RoutedEventArgs e)
    {
      String LFileName = tbSystemCellModFirmwareUpload.Text.Trim();
      if (!System.IO.File.Exists(LFileName))
      {
        String LMsg = String.Format(Properties.Resources.rs_dlgTextFWFileNoExists, LFileName);
        System.Windows.MessageBox.Show(LMsg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        return;
      }

      if (System.Windows.MessageBox.Show(this, Properties.Resources.rs_strCellModFWUpdConfirmation, 
                                         TIBNTStrings.GetTitleIBNTConfirmation(), MessageBoxButton.YesNo, 
                                         MessageBoxImage.Question, MessageBoxResult.No, 
                System.Windows.MessageBoxOptions.None) == MessageBoxResult.Yes)
      {
        System.Windows.MessageBox.Show(Properties.Resources.rs_strDiscoCables, 
          TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.OK, MessageBoxImage.Warning);

        FWUpdate.Init(TFWType.fwtCellularModuleFirmware, LFileName, Setup.MaxErrUploadCnt, 127);

        if (CheckCellularModuleFW(ref FWUpdate))
        {
          // Before this is set, ProcessGSMUpdate ignores every answer except AccessDenied.
          FWUpdate.BlockUpdateStarted = true;

          SetWndState(TWndState.Waiting);
          IBNTConfig.CommUnit.InitWriteFW();
          IBNTConfig.StartGSMUpdateFW();
          IBNTConfig.CommUnit.WakeUpThread();
          // Until data transfer starts, the maximum is ProgressWaitingMax for the waiting swing in
          // UpdateWaitingNotication, and the percent text stays empty.
          tssPBProgress.Maximum = FWUpdate.ProgressWaitingMax;

          tssLblProgress.Content = String.Empty;

          ProgressVisibility(true, Properties.Resources.rs_strInitializingGSMUpdate);
        }
        else
        {
          String LMsg = String.Format(Properties.Resources.rs_strIncorrectCelularModuleFWfile, FWUpdate.FWFile);
          System.Windows.MessageBox.Show(LMsg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
      }
    }

    /// <summary>
    /// Copy menu: for a tagged control it copies the object's current value string; for an untagged
    /// label it copies the content only when that content is data-bound.
    /// </summary>
    private void miCopy_Click(object sender, RoutedEventArgs e)
    {
      var LMenuItem = sender as MenuItem;
      if (LMenuItem != null)
      {
        var LContentMenu = LMenuItem.Parent as ContextMenu;

        if (LContentMenu != null)
        {
          if (LContentMenu.PlacementTarget is Control)
          {
            Control LControl = LContentMenu.PlacementTarget as Control;
            if (LControl.Tag is TControlDataObj)
            {
              TControlDataObj LControlData = LControl.Tag as TControlDataObj;
              if(LControlData != null)
              {
                TCustomIBCommObj LComObj = LControlData.ComObj;
                if (LComObj != null)
                {
                  Clipboard.SetText(LComObj.GetValueAsString());
                }
              }
            }
            else if (LControl is Label)
            {
              Label LLabel = LControl as Label;
              if(BindingOperations.GetBinding(LLabel, ContentProperty) != null)
              {
                Clipboard.SetText(LLabel.Content.ToString());
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The new password must match its confirmation and be non-empty; SetNewPassword then stores it
    /// and the configuration counts as changed, so CanCloseConnection asks about it on exit.
    /// </summary>
    private void btnApply_Click(object sender, RoutedEventArgs e)
    {
      if (pbNewPassword.Password != pbConfirmPassword.Password)
      {
        System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextPasswordDontMatch, Properties.Resources.rs_dlgTitleChangePass, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else if (pbNewPassword.Password == "")
      {
        System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextEmptyPassword, Properties.Resources.rs_dlgTitleChangePass, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else
      {
        IBNTConfig.SetNewPassword(pbNewPassword.Password);
        IBNTConfig.ConfigChangedByUser = true;
        System.Windows.MessageBox.Show(Properties.Resources.rs_dlgUpdatePsw, Properties.Resources.rs_dlgTitleChangePass, MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }
    }

    /// <summary>
    /// Focus is moved away first so a text box still being edited loses focus and can send its edit
    /// before ConfirmData runs.
    /// </summary>
    private void tiWriteAndReset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      btnExitGeneral.Focus();

      if (System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextApplyChanges, Properties.Resources.rs_dlgTitleApplyChanges, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
      {
        IBNTConfig.ConfirmData(true);
      }
    }

    /// <summary>
    /// Only Ready and Waiting change the window: Waiting disables it with the wait cursor, Ready
    /// enables it with the arrow; other states such as Closing are only stored.
    /// </summary>
    private void SetWndState(TWndState AState)
    {
      FWndState = AState;

      switch (AState)
      {
        case TWndState.Ready:
          this.IsEnabled = true;

          this.Cursor = Cursors.Arrow;
          break;
        case TWndState.Waiting:
          this.IsEnabled = false;

          this.Cursor = Cursors.Wait;
          break;
      }
    }

    /// <summary>
    /// Closes the start window unless it is absent or already in its Closing state, so a start
    /// window that is itself closing is not closed again.
    /// </summary>
    private void StartWindowClose()
    {
      if ((StartWindow != null) && (StartWindow.WndState != TWndState.Closing))
      {
        StartWindow.Close();
      }
    }

    /// <summary>
    /// Asks about unsaved user changes. Yes confirms the data to the module and reports that
    /// through ADataConfirmed, No drops the flag, and Cancel returns false to keep the window open;
    /// with no changes it returns true at once.
    /// </summary>
    private bool CanCloseConnection(ref bool ADataConfirmed)
    {
      bool LCanClose = true;
      ADataConfirmed = false;

      if (IBNTConfig.ConfigChangedByUser)
      {
        switch (System.Windows.MessageBox.Show( Properties.Resources.rs_dlgTextConfigChanged, TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning))
        {
          case MessageBoxResult.Yes:
            IBNTConfig.ConfirmData(true);
            IBNTConfig.ConfigChangedByUser = false;
            ADataConfirmed = true;
            break;
          case MessageBoxResult.No:
            IBNTConfig.ConfigChangedByUser = false;
            break;
          default:
            LCanClose = false;
            break;
        }
      }

      return LCanClose;
    }

    private void btnConfigExit_Click(object sender, RoutedEventArgs e)
    {
      ExitConfigWindow();
    }

    /// <summary>
    /// A normal close only hides this window: a visible window runs ExitConfigWindow and the close
    /// is cancelled. The Closing state lets a close go through, and in Waiting the user must agree
    /// to interrupt the running operation.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (WndState == TWndState.Closing)
      {
        return;
      }

      if ((WndState == TWndState.Waiting) &&
          (System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextSomeOperation, TIBNTStrings.GetTitleIBNTInformation(), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          )
      {
        e.Cancel = true;
        return;
      }

      if (this.Visibility == Visibility.Visible)
      {
        btnExitGeneral.Focus();
        ExitConfigWindow();
        e.Cancel = true;
      }
    }

    /// <summary>
    /// When the data was confirmed nothing more happens here and the connection stays open for the
    /// module's reply; otherwise the connection closes without the immediate flag and the start
    /// window is shown.
    /// </summary>
    private void ExitConfigWindow()
    {
      bool LDataConfirmed = false;

      if (CanCloseConnection(ref LDataConfirmed))
      {
        if (!LDataConfirmed)
        {
          // The Closing state lets a later close pass Window_Closing without prompting again.
          WndState = TWndState.Closing;
          CloseConnection(false);
          StartWindow.Show();
          Hide();
        }
      }
    }

    /// <summary>
    /// The menu text is the localized text of the Copy command.
    /// </summary>
    private void MenuItem_Loaded(object sender, RoutedEventArgs e)
    {
      (sender as System.Windows.Controls.MenuItem).Header = ApplicationCommands.Copy.Text;
    }

    /// <summary>
    /// Focus moves away and pending write requests are flushed before the XML is written from the
    /// objects' data.
    /// </summary>
    private void tiSaveCfg_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      btnExitGeneral.Focus();

      IBNTConfig.CommUnit.FlushRequests(TAccesType.Write);

      sfdConfig.InitialDirectory = TIBNTPath.GetIBNTDocFldr();
      if (sfdConfig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        if (!IBNTConfig.CommObjects.SaveDataToXML(sfdConfig.FileName))
        {
          System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextSaveConfigDlg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
      }
    }

    /// <summary>
    /// A successful load marks the configuration as changed by the user; each other result shows
    /// its own error, with VersionMismatch and unknown results sharing one message.
    /// </summary>
    private void tiLoadCfg_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      ofdConfig.InitialDirectory = TIBNTPath.GetIBNTDocFldr();
      if (ofdConfig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        Keyboard.Focus((tcSettings.SelectedItem as TabItem));

        switch (IBNTConfig.CommObjects.LoadDataFromXML(ofdConfig.FileName))
        {
          case TLoadCODataResult.OK:
            IBNTConfig.ConfigChangedByUser = true;
            break;
          case TLoadCODataResult.InvalidFileFormat:
            System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextInvalidFileFormat, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
            break;
          case TLoadCODataResult.MissingVersion:
            System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextMissingVersionCO, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
            break;
          case TLoadCODataResult.NoComObjects:
            System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextMissingCOData, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
            break;
          case TLoadCODataResult.UnsupportedVersion:
            System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextUnsupportedCOVer, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
            break;
          case TLoadCODataResult.VersionMismatch:
            System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextLoadConfigDlg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
            break;
          default:
            System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextLoadConfigDlg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
            break;
        }

      }
    }

    private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      TUtils.ShowHelp();
    }

    /// <summary>
    /// After confirmation 1 is written to LogoClear.
    /// </summary>
    private void btnSystemLogoDefault_Click(object sender, RoutedEventArgs e)
    {
      if (System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextClearLogoConfirm, TIBNTStrings.GetTitleIBNTWarning(), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
      {
        byte[] Data = new byte[1];
        Data[0] = 0x01;
        IBNTConfig.CreateRequestNumAndSend(TAccesType.Write, TCONums.LogoClear, Data);
      }
    }

    /// <summary>
    /// SelectAll is deferred to ContextIdle so it runs after the focus change has finished and the
    /// selection is not lost.
    /// </summary>
    private void pbSMTPPassword_GotFocus(object sender, RoutedEventArgs e)
    {
      this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate
      {
        (sender as PasswordBox).SelectAll();
      }));
    }

    /// <summary>
    /// All four static IP boxes are enabled or disabled together from the NetworkConfig read in
    /// ProcessReadRequest.
    /// </summary>
    private void EnableConfigIPSettings(bool AEnabled)
    {
      tbIPAddress.IsEnabled = AEnabled;
      tbNetworkMask.IsEnabled = AEnabled;
      tbGatewayIP.IsEnabled = AEnabled;
      tbDNSServerIP.IsEnabled = AEnabled;
    }

    /// <summary>
    /// Switches the bar from the waiting swing to transfer progress just once: the maximum becomes
    /// the packet count found by CheckCellularModuleFW, and DataTransferStarted blocks later
    /// switches.
    /// </summary>
    private void SwitchProgressToTransfering(ref TFWUpdate AFWUpdate)
    {
      if(!AFWUpdate.DataTransferStarted)
      {
        // wait -> progres is set to metrics of block data
        tssPBProgress.Maximum = AFWUpdate.TransportedPacketCount;

        AFWUpdate.DataTransferStarted = true;
      }
    }

    /// <summary>
    /// Waiting swing while the module is busy: each call moves the bar by ProgressWaitingMax /
    /// ProgressWaitingStepCount and turns at 0 and at the maximum. Example: maximum 100 and 20
    /// steps move it by 5, from 95 to 100, then back to 95. Nothing moves once data transfer has
    /// started.
    /// </summary>
    private void UpdateWaitingNotication(ref TFWUpdate AFWUpdate)
    {
      if (!AFWUpdate.DataTransferStarted)
      {
        int LStep = (AFWUpdate.ProgressWaitingMax / AFWUpdate.ProgressWaitingStepCount) * AFWUpdate.ProgressWaitingDirection;

        int LNextVal = (int)tssPBProgress.Value + LStep;

        if (LNextVal >= tssPBProgress.Maximum)
        {
          LNextVal = (int)tssPBProgress.Maximum;
          AFWUpdate.ProgressWaitingDirection = -1;
        }
        if (LNextVal <= 0)
        {
          LNextVal = 0;
          AFWUpdate.ProgressWaitingDirection = 1;
        }

        tssPBProgress.Value = LNextVal;
      }
    }


    /// <summary>
    /// Checks that the file is a chain of blocks, each a two-byte little-endian length plus that
    /// many bytes, ending exactly at the file end, and adds up blocks and packets of
    /// MaxTransportedPacketSize - 1 data bytes, rounded up per block. Example: size 127 gives 126
    /// bytes per packet; a length field of 300 gives a 302-byte block and (302 + 125) / 126 = 3
    /// packets. A short read or overrun resets both counts and returns false; an unopenable file
    /// returns false.
    /// </summary>
    private bool CheckCellularModuleFW(ref TFWUpdate AFWUpdate)
    {
      bool LRes = false;

      int LMaxDataPerPacket = AFWUpdate.MaxTransportedPacketSize - 1;

      //Check block
      try
      {
        using (BinaryReader LBinReader = new BinaryReader(File.Open(AFWUpdate.FWFile,
                   FileMode.Open, FileAccess.Read, FileShare.Read)))
        {
          int LPos = 0;
          do  //WHILE
          {
            try
            {
              // Jumps to each block start and reads its length field; ReadUInt16 throws at the end
              // of the stream, which the inner catch treats as an invalid file.
              LBinReader.BaseStream.Seek(LPos, SeekOrigin.Begin);
              int LSize = LBinReader.ReadUInt16() + 2;
              LPos += LSize;
              AFWUpdate.BlockCount++;
              AFWUpdate.TransportedPacketCount += (LSize + LMaxDataPerPacket - 1) / LMaxDataPerPacket;
              if (LBinReader.BaseStream.Length == LPos)
              {
                LRes = true;
                break;
              }
            }
            catch //neplatny soubor
            {
              AFWUpdate.BlockCount = 0;
              AFWUpdate.TransportedPacketCount = 0;
              break;
            }
          } while (LBinReader.BaseStream.Length >= LPos);

          if (!LRes)
          {
            AFWUpdate.BlockCount = 0;
            AFWUpdate.TransportedPacketCount = 0;
          }
        }
      }
      catch
      {
        //soubor otevrit nelze
      }

      return LRes;
    }


    #region GSMUpdateFW
    /// <summary>
    /// Handles each answer on the GSMUpdateFW object. AccessDenied reports the refusal and ends the
    /// update without a second message. Otherwise, once the block update has started, a successful
    /// read is a status report for ProcessStatusGSMUpdate, a successful write during transfer
    /// counts one more sent but unacknowledged packet, and any failed read or write ends the update
    /// as fatal.
    /// </summary>
    private void ProcessGSMUpdate(TCustomRequest ARequest)
    {

      if (ARequest.IBCommObj.LastComError == ErrorCodes.AccessDenied)
      {
        System.Windows.MessageBox.Show(Properties.Resources.rs_strAD_OnlyUSBAllowed, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
        ARequest.IBCommObj.LastComError = ErrorCodes.OK;
        EndCellularUpdate(TCellularError.GSMU_E_RETRY);
      }
      else
      { 
        if (FWUpdate.BlockUpdateStarted)
        {
          switch (ARequest.ReqType)
          {
            case TAccesType.Read:
              {
                if (ARequest.IBCommObj.LastComError == ErrorCodes.OK)
                {
                  ProcessStatusGSMUpdate(ARequest.IBCommObj, ref FWUpdate);
                }
                else 
                {
                  EndCellularUpdate(TCellularError.GSMU_E_FATAL);
                }
              }
              break;
            case TAccesType.Write:
              {
                if (ARequest.IBCommObj.LastComError == ErrorCodes.OK)
                {
                  if (FWUpdate.DataTransferStarted)
                  {
                    // Packets written since the last OK status count as not yet acknowledged; the
                    // bar shows acknowledged plus pending packets.
                    FWUpdate.SentPacketCntNotAck++;
                    SetProgress(FWUpdate.SentPacketCntAck + FWUpdate.SentPacketCntNotAck);
                  }
                }
                else
                {
                  EndCellularUpdate(TCellularError.GSMU_E_FATAL);
                }
              }
              break;
          }
        }
      }
    }

    /// <summary>
    /// Acts on the status code in the first data byte. OK means the last block was accepted: the
    /// next block starts at the old end, pending packets become acknowledged, and the next block is
    /// queued or, at file end, the update ends. BUSY polls again after 50 ms, RETRY resends the
    /// current block, and other codes end the update.
    /// </summary>
    private void ProcessStatusGSMUpdate(TCustomIBCommObj ACommObj, ref TFWUpdate AFWUpdate)
    {
      TCellularError LErrorCode = (TCellularError)ACommObj.Data[0];
      switch (LErrorCode)
      {
        case TCellularError.GSMU_E_OK:
          {
            SwitchProgressToTransfering(ref AFWUpdate);
            
            AFWUpdate.StartBlockPos = AFWUpdate.EndBlockPos;
            AFWUpdate.SentPacketCntAck += AFWUpdate.SentPacketCntNotAck++;
            AFWUpdate.SentPacketCntNotAck = 0;

            switch (PrepareUploadCellularModuleFirmware(ref AFWUpdate))
            {
              case TPrepareBlockRes.PBR_OK:
                IBNTConfig.CommUnit.WakeUpThread();
                break;
              case TPrepareBlockRes.PBR_LAST:
                IBNTConfig.CommUnit.WakeUpThread();
                // The update counts as successful only when the acknowledged packets equal
                // TransportedPacketCount from CheckCellularModuleFW; any difference ends it as
                // fatal.
                if (AFWUpdate.SentPacketCntAck == AFWUpdate.TransportedPacketCount)
                {
                  EndCellularUpdate(TCellularError.GSMU_E_OK);
                }
                else
                {
                  EndCellularUpdate(TCellularError.GSMU_E_FATAL);
                }
                break;
              case TPrepareBlockRes.PBR_ERROR:
              default:
                EndCellularUpdate(TCellularError.GSMU_E_FATAL);
                break;
            }
          }
          break;
        case TCellularError.GSMU_E_BUSY:
          {
            //timer to check in 50 ms
            DispatcherTimer LTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(50),
                                       DispatcherPriority.ApplicationIdle,
                                       new EventHandler(delegate(Object sender, EventArgs e)
                {
                  // The handler uses the FWUpdate field because a ref parameter cannot be used
                  // inside an anonymous method; the timer stops itself after one status check, so
                  // each BUSY reply schedules one poll.
                  IBNTConfig.SendGSMUpdateFWStatusCheck();
                  IBNTConfig.CommUnit.WakeUpThread();
                    (sender as DispatcherTimer).Stop();
                    UpdateWaitingNotication(ref FWUpdate);
                }), Dispatcher);
            LTimer.Start();
          }
          break;
        case TCellularError.GSMU_E_RETRY:
          {
            // StartBlockPos is not advanced, so the same block is queued again; at position 0 the
            // data transfer is just starting, so writing is flagged and the transfer text is
            // shown.
            SwitchProgressToTransfering(ref AFWUpdate);

            if(AFWUpdate.StartBlockPos == 0)
            {
              AFWUpdate.Writing = true;
              ProgressVisibility(true, Properties.Resources.rs_strTransfData);
            }
            PrepareUploadCellularModuleFirmware(ref AFWUpdate);
            FWUpdate.SentPacketCntNotAck = 0;
            IBNTConfig.CommUnit.WakeUpThread();
          }
          break;
        default:
          EndCellularUpdate(LErrorCode);
          break;
      }
    }

    /// <summary>
    /// Ends a cellular update in any outcome: progress hidden, window Ready, upload state cleared
    /// and firmware writing cancelled before the result is shown. OK and DONE show success, mapped
    /// errors their own text, and other codes a generic text with the code name.
    /// </summary>
    private void EndCellularUpdate(TCellularError AError)
    {
      ProgressVisibility(false);
      SetWndState(TWndState.Ready);
      FWUpdate.Clear();
      IBNTConfig.CommUnit.CancelWriteFW();

      String LMsg = String.Empty;

      switch (AError)
      {
        case TCellularError.GSMU_E_CAN_START_UPDATE:
          LMsg = Properties.Resources.rs_strProgrammingNotPossible;
          break;
        case TCellularError.GSMU_E_OK:
        case TCellularError.GSMU_E_DONE:
          System.Windows.MessageBox.Show(Properties.Resources.rs_strSuccessfullyDone, TIBNTStrings.GetTitleIBNTInformation(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
          break;
        case TCellularError.GSMU_E_BAD_BLOCK_PART_LEN:
          LMsg = Properties.Resources.rs_strBadFWData;
          break;
        case TCellularError.GSMU_E_DATA_OUT_OF_RANGE:
          LMsg = Properties.Resources.rs_strInvalidDataSeq;
          break;
        case TCellularError.GSMU_E_IN_PROGRESS:
          LMsg = Properties.Resources.rs_strUpdAllreadyRun;
          break;
        case TCellularError.GSMU_E_TIMEOUT:
          LMsg = Properties.Resources.rs_strCellModNotResp;
          break;
        case TCellularError.GSMU_E_NOT_SET:
        case TCellularError.GSMU_E_SERIAL_WRITE:
        case TCellularError.GSMU_E_SERIAL_OPEN:
        default:
          LMsg = String.Format(Properties.Resources.rs_strErrDuringUpd, AError.ToString());
          break;
        // RETRY and BUSY are not final results, so no message is shown for them. RETRY also ends an
        // update the module refused, whose message is already shown.
        case TCellularError.GSMU_E_RETRY:
        case TCellularError.GSMU_E_BUSY:
          break;
      }
      if(LMsg != String.Empty)
      {
        System.Windows.MessageBox.Show(LMsg, TIBNTStrings.GetTitleError(), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }


    /// <summary>
    /// Shows or hides the cellular module firmware upload controls as one set; InitCfgWin shows
    /// them only for a direct connection.
    /// </summary>
    private void CellularUpdateCtrlsVisibility(bool AVisible)
    {
      Visibility LVisibility = AVisible ? Visibility.Visible : Visibility.Hidden;

      lblSystemCellModFirmwareUpdate.Visibility = LVisibility;
      lblSystemCellModFirmwareUpload.Visibility = LVisibility;
      tbSystemCellModFirmwareUpload.Visibility = LVisibility;
      btnSystemCellModFirmwareSelect.Visibility = LVisibility;
      btnSystemCellModFirmwareUpload.Visibility = LVisibility;
    }
    #endregion
  }
}
