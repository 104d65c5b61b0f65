/*
 * Wraps one DiscoveryDevice found by discovery and presents its fields for display: a readable
 * type name, the address to connect to, a hint listing connected controllers, and a foreground
 * brush. Each property reads the wrapped object on every access, so nothing is cached here. Only
 * NT devices count as supported. Others are still listed, but grayed, and their hint starts with
 * an unsupported-device notice.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using FenteVo.Communication.Core;
using FenteVo.Cooperation;

namespace FenteVo.IBNTConfig.Communication.Discovery
{
	/// <summary>
	/// Item of list storing DiscoveryDevice instances.
	/// </summary>
	public class TExploredDevice
	{
		private const string strIBCOM = "NTC-BaseBox";
		private const string strIBLITE = "IB-Lite";
		private const string strIBNT = "InternetBridge-NT";
		private const string strCMETH = "CM-Ethernet";
		private const string strUnknown = "Unknown device";

		#region private fields

		private readonly DiscoveryDevice _device;

		#endregion


		#region ctors

		/// <summary>
		/// Keeps the reference, so later changes to that DiscoveryDevice object show through every
		/// property.
		/// </summary>
		public TExploredDevice(DiscoveryDevice device)
		{
			_device = device;
		}

		#endregion


		#region public properties

		// Format version
		public byte FormatVersion => _device.FormatVersion;

		// IB Type
		public DiscoveryDevice.DeviceType IBType => _device.Type;

		/// <summary>
		/// Types not matched below yield "Unknown device(id:X)", where X is the formatted enum
		/// value of the type.
		/// </summary>
		public string IBTypeAsString
		{
			get
			{
				switch (IBType)
				{
					case DiscoveryDevice.DeviceType.COM:
						return strIBCOM;
					case DiscoveryDevice.DeviceType.LITE:
						return strIBLITE;
					case DiscoveryDevice.DeviceType.NT:
						return strIBNT;
					case DiscoveryDevice.DeviceType.CM_E:
						return strCMETH;
					default:
						return string.Format("{0}(id:{1})", strUnknown, _device.Type);
				}
			}
		}

		// Serial Number
		public uint SerialNumber => _device.SerialNumber;

		// Firmware version
		public ApplicationVersion IBFirmwareVersion => _device.FirmwareVersion;

		// IP Address
		public IPAddress IPAddr => _device.IPAddress;

		// MAC Address
		public PhysicalAddress MacAddr => _device.MACAddress;

		public ushort CommunicationPort => _device.CommunicationPort;
		public DiscoveryDevice.AccessType AccessType => _device.SelectedAccessType;

		// Airgate ID
		public string AirgateID => _device.AirgateIdentifier;

		// Connected Controllers - Read connected controllers mask
		public BitArray ControllersArray => _device.ConnectedUnits;

		// Flag that Is that it whole list of controllers
		public bool IsCtrlListCompleteFlg => _device.IsUnitsListComplete;

		/// <summary>
		/// Exposes the ToString text as a property.
		/// </summary>
		public string Text => ToString();

		/// <summary>
		/// Decides the gray foreground in TriggerForeground and the notice prefix in Hint.
		/// </summary>
		public bool IsSupported => IBType == DiscoveryDevice.DeviceType.NT;
		/// <summary>
		/// White for NT devices and dark gray for every other type, matching IsSupported.
		/// </summary>
		public System.Windows.Media.Brush TriggerForeground
		{
			get
			{
				switch (IBType)
				{
					case DiscoveryDevice.DeviceType.NT:
						return System.Windows.Media.Brushes.White;
					case DiscoveryDevice.DeviceType.COM:
					case DiscoveryDevice.DeviceType.CM_E:
					case DiscoveryDevice.DeviceType.LITE:
					default:
						return System.Windows.Media.Brushes.DarkGray;
				}
			}
		}

		/// <summary>
		/// Starts with a count line, then asks GetHintRow for rows 0 to 7. Row 0 gets no leading
		/// line break, so the first row follows the header's own CRLF directly.
		/// </summary>
		public string Hint
		{
			get
			{
				string strHint = string.Format("Connected controllers: {0}\r\n", _device.Units.Count);
				for (int rowIdx = 0; rowIdx < 8; rowIdx++)
				{
					strHint += GetHintRow(rowIdx, rowIdx != 0);
				}
				if (IsSupported)
				{
					return strHint;
				}
				else
				{
					return Properties.Resources.rs_strUnsDevice + "\r\n" + strHint;
				}
			}
		}
		#endregion

		/// <summary>
		/// Lays the units out column-major: row r lists units r, r+8, r+16 and so on. With 10
		/// units, row 0 shows units 0 and 8, row 1 shows 1 and 9, and rows 2 to 7 show one each.
		/// Rows at or past the unit count return empty text and add no line break. Each entry is
		/// the address left-aligned in 2 characters, then the quoted name in 17. Regex.Escape
		/// backslash-escapes regex metacharacters and whitespace in the name.
		/// </summary>
		private string GetHintRow(int ARow, bool AInsertStartCRLF, int MaxRowCount = 8)
		{
			string Result = string.Empty;
			if (ARow < _device.Units.Count)
			{
				if (AInsertStartCRLF)
					Result += "\r\n";
				for (int i = ARow; i < _device.Units.Count; i = i + MaxRowCount)
				{
					Result += System.String.Format(
						"{1,-2} - {0,-17}   ",
						"\"" + System.Text.RegularExpressions.Regex.Escape(_device.Units[i].Name) + "\"",
						_device.Units[i].Address);
				}
			}
			return Result;
		}

		//Returns firmware version in string
		public string IBFirmwareVersionAsStr()
		{
			return IBFirmwareVersion.ToString();
		}

		/// <summary>
		/// Returns the IP text for IP access, the Airgate identifier for Airgate access, and an
		/// empty string for any other access type.
		/// </summary>
		public string AccessID
		{
			get
			{
				switch (AccessType)
				{
					case DiscoveryDevice.AccessType.IP:
						return IPAddr.ToString();
					case DiscoveryDevice.AccessType.Airgate:
						return AirgateID;
					default:
						return string.Empty;
				}
			}
		}

		/// <summary>
		/// Pads the type name to 20 characters so that addresses line up in a list.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0,-20} {1}", IBTypeAsString, GetConnectionAddr());
		}

		/// <summary>
		/// With port 23 only the IP text is returned. Any other port is appended after a colon, so
		/// port 2000 gives the IP followed by ":2000".
		/// </summary>
		public string GetConnectionAddr()
		{	// Show port number if different from default IB comm. port.
			if (CommunicationPort == TIBNTConst.DefaultIBPort)
			{
				return IPAddr.ToString();
			}
			else
			{
				return IPAddr + ":" + CommunicationPort;
			}
		}
	}
}
