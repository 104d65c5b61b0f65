/*
 * Enumerations and constants that describe the device's communication objects: their read or write
 * state (TComObjState), their index numbers (TCONums), their data types (TCOType), the length of
 * each type (TComObjLen), how a value is displayed (TShowAs), the SIM unlock status and the
 * firmware image kinds. TCOType and TComObjLen pair up by name: each type member has a constant
 * with the same name plus a "Len" suffix. Most enums here rely on implicit ordinals, so the
 * trailing number comments hold only while the declaration order is unchanged.
 */
using System;
using System.Linq;

namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
	/// <summary>
	/// State of communication object to read from/write onto InteliBridge NT
	/// </summary>
	public enum TComObjState
	{
	    /// <summary>
	    /// The values are implicit: OK is 0, Error is 1 and Missing is 2, matching the trailing
	    /// comments.
	    /// </summary>
	    OK,			// 0
    	Error,		// 1
    	Missing		// 2
	}

    /// <summary>
    /// Communication object numbers (indexes)
    /// </summary>
    public enum TCONums
    {
        /// <summary>
        /// Each member takes the next consecutive value after NoComObject (0), so the trailing
        /// comment equals the object's index. Inserting or moving a member shifts every later
        /// index. For example, adding one before SntpServer would change its value from 88 to 89.
        /// </summary>
        NoComObject,                                            //  0
        AccesCodeVerify,                                        //  1
        AccesCodeChange,                                        //  2
        ControllerConn,                                         //  3
        InetConn,                                               //  4
        APN,                                                    //  5
        APNUserName,                                            //  6
        APNUserPass,                                            //  7
        WiFiSSID,                                               //  8
        WiFiSec,                                                //  9
        WiFiPass,                                               // 10
        NetworkConfig,                                          // 11
        IPAddr,                                                 // 12
        Mask,                                                   // 13
        Gateway,                                                // 14
        DNS,                                                    // 15
        TCPPort,                                                // 16
        AirGatePort,                                            // 17
        SMTPVerify,                                             // 18
        SMTPUserName,                                           // 19
        SMTPUserPass,                                           // 20
        SMTPAddr,                                               // 21
        SMTPAccountName,                                        // 22
        ControllerTimeZone,                                     // 23
        AirGateConn,                                            // 24
        AirGateAddr,                                            // 25
        SNMPTrapAddr,                                           // 26
        ConfirmConfig,                                          // 27
        FWProgStart,                                            // 28
        ImpPagesProgStart,                                      // 29
	    FWImpPagesProgStart,									// 30
        LogoProgStart,                                          // 31
        BlockWrite,                                             // 32
        EndProg,                                                // 33
        DiagLog,                                                // 34
        DiagLogRecCount,                                        // 35
        DiagLogReadRecCount,                                    // 36
        DiagLogClear,                                           // 37
        ModemInitStr,                                           // 38
        FWVersion,                                              // 39
        BootLoaderVersion,                                      // 40
        FlgValidImportPage,                                     // 41
        FlgValidUserLogo,                                       // 42
        Net,                                                    // 43
        NetList,                                                // 44
        NetType,                                                // 45
        ConfigParamVer,                                         // 46
        EthMACAddr,                                             // 47
        WiFiMACAddr,                                            // 48
        INetConnStatus,                                         // 49
        BridgeNativeID,                                         // 50
        AirGateID,                                              // 51
        SignalIntensity,                                        // 52
        ControllerAddr,                                         // 53
        ControllerIDString,                                     // 54
        ControllerAppType,                                      // 55
        ControllerSerialNum,                                    // 56
        FWDate,                                                 // 57
        SimPinStat,                                             // 58
        UnlockSIM,                                              // 59
        WirelesNET,                                             // 60
        SerNum,                                                 // 61
        MagicNum,                                               // 62
        SttsIPAddr,                                             // 63
        SttsMask,                                               // 64
        SttsGateway,                                            // 65
        SttsDNS,                                                // 66
        SttsSim,                                                // 67
        SttsGSM,                                                // 68
        LogoClear,                                              // 69
        SNMPEna,                                                // 70
        ModbusTcpEna,                                           // 71
        ModbusTcpACReq,                                         // 72
        LogMask,                                                // 73
        ImpWebPagesValid,                                       // 74
        IMEI,                                                   // 75
        GSMSWVer,                                               // 76
        SNMPReadComm,                                           // 77
        SNMPWriteComm,                                          // 78
        GPSData,                                                // 79
        IBNTTime,                                               // 80
        RTCSynchro,                                             // 81
        GpsEnable,                                              // 82
        GSMUpdateFW,                                            // 83
        CheckConnectionByDns,                                   // 84
        ConnectionCheckIp1,                                     // 85
        ConnectionCheckIp2,                                     // 86
        ConnectionCheckIp3,                                     // 87
        SntpServer                                              // 88
    }

	/// <summary>
	/// Type of communication object
	/// </summary>
	public enum TCOType
	{
		/// <summary>
		/// The ordinals run from 0 to 11 in declaration order. For each member, the matching length
		/// is the TComObjLen constant with the same name plus "Len", such as ShortStr and
		/// ShortStrLen.
		/// </summary>
		Unsigned8,	// 0
		Unsigned16,	// 1
		Unsigned32,	// 2
		Signed8,	// 3
		Signed16,	// 4
		Signed32,	// 5
		LongStr,	// 6
		ShortStr,	// 7
        StrList,    // 8
        Domain,     // 9
        Domain6,    // 10
        Domain8     // 11
	}

	/// <summary>
	/// Because the class is internal, these lengths are visible only inside this assembly. The
	/// integer entries match the type widths in bytes: 8 bits gives 1, 16 bits gives 2 and 32 bits
	/// gives 4, for both signed and unsigned types.
	/// </summary>
	internal static class TComObjLen
	{
		public const int Unsigned8Len  = 1;
		public const int Unsigned16Len = 2;
		public const int Unsigned32Len = 4;
		public const int Signed8Len    = 1;
		public const int Signed16Len   = 2;
		public const int Signed32Len   = 4;
		/// <summary>
		/// The long string is twice the length of the short string, 32 against 16.
		/// </summary>
		public const int LongStrLen    = 32;
		public const int ShortStrLen   = 16;
        /// <summary>
        /// StrListLen is 1, which is far smaller than either string length. Do not assume a StrList
        /// value is sized like LongStr or ShortStr.
        /// </summary>
        public const int StrListLen = 1;
        /// <summary>
        /// The number suffixes on Domain6 and Domain8 match their fixed lengths of 6 and 8. The
        /// plain Domain type gets the largest length in this table, 512.
        /// </summary>
        public const int DomainLen = 512;
        public const int Domain6Len = 6;
        public const int Domain8Len = 8;
	}

	/// <summary>
	/// Show communication object as String, Integer or Hex
	/// </summary>
	public enum TShowAs
	{
		/// <summary>
		/// The members are def (0), hex (1) and str (2). Per the summary, they choose between
		/// showing a value as an integer, as hex or as a string.
		/// </summary>
		def,
		hex,
		str
	}

    /// <summary>
    /// The first four members take the implicit values 0 to 3, from Unlocked through
    /// UnlockinPinFail. InProgress breaks this sequence with an explicit value.
    /// </summary>
    public enum TSIMLockStatus
    {
        Unlocked,
        PinRejected,
        PinTimout,
        UnlockinPinFail,
        /// <summary>
        /// InProgress is set explicitly to 255, so it sits apart from the consecutive codes 0 to 3.
        /// Any member added after it would take 256, not 4.
        /// </summary>
        InProgress = 255
    }

    /// <summary>
    /// The values run from fwtNone (0) to fwtCellularModuleFirmware (5) in declaration order.
    /// fwtNone is the only member that names no image.
    /// </summary>
    public enum TFWType
    {
        fwtNone,
        /// <summary>
        /// This is the firmware-only kind, separate from fwtIBNTFirmwareWithPages (2), which covers
        /// firmware together with pages.
        /// </summary>
        fwtIBNTFirmware,
        fwtIBNTFirmwareWithPages,
        fwtIBNTLogo,
        fwtIBNTPages,
        fwtCellularModuleFirmware
    }

}
