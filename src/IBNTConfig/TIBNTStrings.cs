/*
 * Central set of constant strings used across the configuration tool. It covers XML element names,
 * attribute names and keyword values for the definition and settings files, as well as file dialog
 * titles and filters and bare file names. It also holds status and message texts, plus helpers
 * that prefix message box titles with the application name. Because the members are const, each
 * value is copied into every place that uses it when that code is compiled.
 */
using System;

namespace FenteVo.IBNTConfig
{

	// Constants
	internal static class TIBNTStrings
	{
		// XML names
		public const System.String xn_IBNT = "IBNT";

		/// <summary>
		/// XML element and attribute names are matched case-sensitively, so each constant here must
		/// equal the spelling in the XML files exactly, letter for letter.
		/// </summary>
		public const System.String xn_CommObjectList = "CommObjectList";
		public const System.String xn_ComObject = "ComObject";
		public const System.String xn_Descr = "Descr";
		public const System.String xn_Groups = "Groups";
		public const System.String xn_GroupDef = "GroupDef";
		public const System.String xn_StrList = "StrList";
		public const System.String xn_Item = "Item";

		// XML attribute names
		public const System.String xa_num = "num";
		public const System.String xa_name = "name";
		public const System.String xa_type = "type";
		public const System.String xa_access = "access";
		public const System.String xa_value = "value";
		public const System.String xa_default = "default";
		public const System.String xa_group = "group";
		public const System.String xa_showas = "showas";
		public const System.String xa_reqspace = "reqspace";
		public const System.String xa_interval = "interval";
		public const System.String xa_supportfrom = "supportfrom";
		public const System.String xa_supportto = "supportto";
		public const System.String xa_storable = "storable";

		// XML attribute types
		public const System.String strType_Domain = "Domain";
		/// <summary>
		/// Type keywords are distinct whole strings. Domain, Domain6 and Domain8 differ, so a
		/// prefix test on "Domain" would treat all three alike where an exact comparison separates
		/// them.
		/// </summary>
		public const System.String strType_Domain6 = "Domain6";
		public const System.String strType_Domain8 = "Domain8";
		public const System.String strType_LongStr = "LongStr";
		public const System.String strType_ShortStr = "ShortStr";
		public const System.String strType_Signed16 = "Signed16";
		public const System.String strType_Signed32 = "Signed32";
		public const System.String strType_Signed8 = "Signed8";
		public const System.String strType_StrList = "StrList";
		public const System.String strType_Unsigned16 = "Unsigned16";
		public const System.String strType_Unsigned32 = "Unsigned32";
		public const System.String strType_Unsigned8 = "Unsigned8";

		// XML attribute access types
		public const System.String strAType_ReadWrite = "ReadWrite";
		/// <summary>
		/// Read and Write are keywords separate from ReadWrite. An exact comparison tells them
		/// apart, while a prefix or contains test on "Read" or "Write" would also match
		/// "ReadWrite".
		/// </summary>
		public const System.String strAType_Read = "Read";
		public const System.String strAType_Write = "Write";

		// XML attribute value show as types
		public const System.String strShowAs_Def = "Def";
		public const System.String strShowAs_Str = "Str";
		public const System.String strShowAs_Hex = "Hex";
		
		// XSettings XMLNames
		public const System.String xn_Data = "Data";
		public const System.String xn_Setings = "Settings";
		public const System.String xn_StartWnd = "StartWnd";

		public const System.String xn_ConnectionList = "ConnectionList";
		public const System.String xn_Connection = "Connection";
		public const System.String xn_IPList = "IPList";
		public const System.String xn_AgIDList = "AgIDList";

		/// <summary>
		/// Connection type keywords, each a different string, so a value written to settings can be
		/// read back and matched against exactly one of them.
		/// </summary>
		public const System.String strConType_Direct = "Direct";
		public const System.String strConType_Ethernet = "Ethernet";
		public const System.String strConType_AirGate = "AirGate";
		// XSettings XMLAttribute names
		public const System.String xa_index = "index";
		public const System.String xa_connection = "connection";
		public const System.String xa_version = "version";

		// group names	
		public const System.String strGrp_UnlockPinCheck = "_unlockpincheck_";

		// Dialog box strings
		public const System.String strDlgSaveCfgTitle = "Save configuration";
		/// <summary>
		/// Each filter is a list of description and pattern pairs joined by "|", the format used by
		/// the standard file dialogs' Filter property. The dialog shows the description and applies
		/// the pattern, so here "*.xml" is offered first and "All files" second.
		/// </summary>
		public const System.String strDlgLoadCfgTitle = "Load configuration";
		public const System.String strDlgCfgFilter = "IB-NT configuration file (*.xml)|*.xml|All files (*.*)|*.*";
		public const System.String strDlgCfgDefName = "Config";
		public const System.String strDlgLoadFWTitle = "Load firmware";
		public const System.String strDlgLoadFWFilter = "IB-NT firmware file (*.bin)|*.bin|All files (*.*)|*.*";
		public const System.String strDlgLoadLogoTitle = "Load logo";
		/// <summary>
		/// The logo and cellular module filters contain a single pair, so those dialogs offer no
		/// "All files" choice and show only files with the one extension.
		/// </summary>
		public const System.String strDlgLoadLogoFilter = "IB-NT logo file (*.gif)|*.gif";
		public const System.String strDlgSaveLogTitle = "Save log";
		public const System.String strDlgSaveLogFilter = "IB-NT log file (*.log)|*.log|All files (*.*)|*.*";
		public const System.String strDlgLoadCellularFWTitle = "Load cellular module firmware";
		public const System.String strDlgLoadCellularFWFilter = "Cellular module firmware file (*.usf)|*.usf";

		// Files names
		public const System.String xmlSettings = "IBNTSettings.xml";
		/// <summary>
		/// These are bare file names with no folder. A caller has to join them to a directory, for
		/// example one of the folders that TIBNTPath builds, before opening them.
		/// </summary>
		public const System.String xmlCODef = "IBNTCommObjDef.xml";

		public const System.String IBNTHelpFile = "InternetBridge-NT.chm";

		public const System.String ICSFile = "InteliComServer.dll";

		public const System.String DiscoDLL = "FenteVo.Communication.Core.dll";

		// Application Name
		public const System.String strApplicationName = "IB-NT Config";

		public static System.String GetTitleSystemError()
		{
			// Each title helper joins the application name and a status word with " : ". For
			// example, GetTitleError returns "IB-NT Config : Error" and GetTitleIBNTWarning
			// returns "IB-NT Config : Warning".
			return strApplicationName + " : " + TIBNTStrings.strSystemError;
		}
		public static System.String GetTitleError()
		{
			return strApplicationName + " : " + TIBNTStrings.strError;
		}
		public static System.String GetTitleIBNTWarning()
		{
			return strApplicationName + " : " + TIBNTStrings.strWarning;
		}
		public static System.String GetTitleIBNTInformation()
		{
			return strApplicationName + " : " + TIBNTStrings.strInformation;
		}
		public static System.String GetTitleIBNTConfirmation()
		{
			return strApplicationName + " : " + TIBNTStrings.strConfirmation;
		}

		// Other strings
		public const System.String strDefaultAGIP = "gateway.example";
		public const System.String strStatusEthernet = "Ethernet";
		public const System.String strStatusAirGate = "AirGate";
		public const System.String strStatusserial = "USB";
		public const System.String strCOM = "COM";
		/// <summary>
		/// Windows line break: a carriage return followed by a line feed.
		/// </summary>
		public const System.String strNL = "\r\n";
		public const System.String strEmpty = "";
		public const System.String strSpc = " ";
		public const System.String strSystemError = "System error";
		public const System.String strError = "Error";
		public const System.String strWarning = "Warning";
		public const System.String strInformation = "Information";
		public const System.String strConfirmation = "Confirmation";
		public const System.String strErrorValue = "Invalid Value";
		public const System.String strAutomatic = "Automatic";
		public const System.String strConnected = "Connected";
		public const System.String strNotConnected = "Not connected";
		public const System.String strSNMP = "SNMP";
		public const System.String strMODBUS = "MODBUS";
		/// <summary>
		/// These six part names are what TFWUpdate.GetFWPartAsString returns. The plain image type
		/// shows as "raw firmware", while the type with pages shows as just "firmware".
		/// </summary>
		public const System.String strFirmware = "raw firmware";
		public const System.String strFirmwarePage = "firmware";
		public const System.String strLogo = "logo";
		public const System.String strPage = "web pages";
		public const System.String strNone = "none";
		public const System.String strCellModFW = "cellular module firmware";

		/// <summary>
		/// This is a format string with one placeholder. Formatting it with strLogo, for example,
		/// gives "Uploading logo".
		/// </summary>
		public const System.String sttsTextUploadingFW = "Uploading {0}";

		// ASSERT strings
		public const System.String asrInvalidParams = "Function has invalid function parameters";

		// Exceptions strings
		public const System.String excUnknownCOConType = "Unknown ComObj ConnectionType";

		// Null object
		public const System.String asrNullObject = "Object is null";
	}


} // FenteVo.IBNTConfig
