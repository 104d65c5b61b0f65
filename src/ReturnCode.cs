namespace FenteVo
{

    #region Result codes returned by ExecuteCommand function

  /// <summary>
  /// Numbered 0 to 17 in declaration order. OK is 0, so a default value reads as success.
  /// </summary>
  public enum ResultCodes 
  {	OK,
	AlreadyConnected,
	AlreadyDisconnected,
	InvalidCOM,		//com port doesn't exist
	OpenCOMError,	//com port open error (serial port in use?)
	InitCOMError,	//com port init error
	ThreadError,	//error when starting operation thread
	CantStartResolving,	//can't start resolving IP address from internet
	NoAddress,	//IP address is empty
	ResolveError,	//can't resolve IP address from internet
	ConnectError,	//error when connecting, bad IP address?
	VerReadError,	//IP version read error
	OpenMXPXDrvIni,
	OpenNoIdentAnsAG,
	OpenNoSlotAG,
	OpenNoIBPromptAG,
	OpenIBNotRegAG,
	OpenNumConnLimitAG
  };

  #endregion

  #region Error codes used in time of communication (see also MODCOMET.H)

  /// <summary>
  /// Implicit members count up from OK: Timeout is 1 and Reconnecting is 34. Inserting a member
  /// shifts every later value below First.
  /// </summary>
  public enum ErrorCodes 
  { 
	// Base data types operation error codes
	OK = 0,
	Timeout,
	BadMessage, 
	NotObject,
	Access,
	Toggle,
	// HistDriver error codes
  	HistDir, 
	HistFile, 
	HistWrite, 
	HistLenRec, 
	// CfgDriver error codes
	CfgFile,
	BadCfgTab, 
	CfgMem,
	BadCfgTabVer, 
	// DataServer error codes
	UnexpectedDataLen,
	ShortDataBuff, 
	// COMServer error codes
	NoConnection,
	// ConfigureDialog error codes
	CantGetCfgLen, 
	UnexpectedCfgLen,
	StreamWriteError,
	UnmatchedCRC,
	CantGetCfgMax,
	BadWrCfgLen,
	StreamReadError,
	// AquireConfigurationDialog error codes
	IncorrectFile,
	OpenFile,
	// FDReadConfigDialog error codes
	OverlappedBlocks,
	IncorrectLocation,
	// Common error codes
	FileError,
    //Firmware download error codes
    DirectConnRequired,
    ProgrammingCancelled,
    CantProgTerm,
    DownloadError,
    BadProg,
    Reconnecting,
	// Application error codes
	First = 100, //offset to IAGP error codes 
	AppNotRunning = 100,
	UnexpectedMess,
	NoUnreadRec,
	ParNotCfg, 
	ParBadLen,
	BadPassword, 
	FullEEQueue,
	LongPar,
	BadCfg, 
	BadCmd,
	NoCmd,
	LongRdData, 
	LongWrData,
	UnknownPeriph, 
	InvalidPeriphOp,
	EepromBusy,
	ProgrNotAllowed,
	PowerError,
	NextReq,
	ProgrError,
	MUDisconnect,
	NodeDead,
	NodeBadPar,
	AccessDenied,
	BadContrAddress,
	BadOscDefinition,
	BadKey,
	KeyError,
	BadWrValue,
	NoSlot,
	NoConn,
	LockBlockRead,
	LockCommand,
	LockHistoryReq,
	LockProgramming,
	IBCommError,
	ACReqData,
	ACReqSms,
	ACReqEmail,
	ACReqMobil,
	ACReqFax,
	AccessDeniedAbort,	
	IBAccessDenied,
	DataOverrun,
	AccessRightMissing,
	AdminRequired,
	AdminBadUser,
	ParamValueForced,
	AdminBadOper,
	UnmatchedMode,
	UnmatchedInterface,
	/// <summary>
	/// 151 and 152 stay unassigned. Counting resumes at 154, so TermNotReady is 161.
	/// </summary>
	IPAddressDenied = 153,
	Unknown,
	BadReg,
	AlarmLock,
	HistLock,
	BadAlarmStart,
	UnknownHistRec,
	TooManyObjs,
	TermNotReady,
	/// <summary>
	/// WriteErr is 172 and IBNotReg is 174, leaving 162–171 and 173 unassigned. BadProgData ends
	/// the run at 182.
	/// </summary>
	WriteErr = 172,
	IBNotReg = 174,
	NoIBPrompt,
	TooManyConn,
	ContrInit,
	BadHistRec,
	BadLang,
	BadObject,
	LockAccess,
	BadProgData,
	Num = 83,
	//SMS Sending errors
	abortNotObject = 0x06020000, 
	abortAccess = 0x06010000, 
	abortToggle = 0x05030000,
	abortBadPassword = 0x080000FA, 
	abortAccessDenied = 0x080000E8, 
	abortParBadLen = 0x080000FB,
	abortAccessDeniedAbort = 0x080000D6,  
	abortLockBlockRead = 0x080000E0, 
	abortLockCommand = 0x080000DF, 
	abortLockHistoryReq = 0x080000DE, 
	abortLockProgramming = 0x080000DD,
	abortEepromBusy = 0x080000F0, 
	abortFullEEQueue = 0x080000F9, 
	abortMUDisconnect = 0x080000EB,
	abortIPAddressDenied = 0x080000CA  

  }

  #endregion

  #region State codes returned by IBState and TGetOscillog functions

  /// <summary>
  /// Numbered 0 to 7 in declaration order. Disconnected is 0 and is also the default value.
  /// </summary>
  public enum StateCodes
  {	Disconnected,
	Connected,
	Resolving,
	Resolved,
	Connecting,
	Dropout,
	DropoutConnecting,
	DropoutConnected
  };

  #endregion

}
