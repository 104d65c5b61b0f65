/*
 * Lists serial ports through the Windows SetupAPI. GetAllCOMPorts opens a device information set
 * for one device class, limited to present devices, and walks it by index. For each entry,
 * GetDeviceDescription reads the friendly name and splits it into port name and description.
 * GetAllCOMPorts owns the native set handle and frees it in a finally block, so an exception for
 * one device ends the walk without leaking the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;

namespace FenteVo.IBNTConfig.Utils
{
	/// <summary>Provides functions to obtain a list of all ports</summary>
	public class TWin32DeviceMgmt
	{
		#region Setup Api Constants
		/// <summary>
		/// DIGCF_PRESENT limits the set to devices currently present.
		/// </summary>
		private const uint DIGCF_PRESENT = 0x00000002;
		private const uint DIGCF_DEVICEINTERFACE = 0x00000010;
		private const uint DIGCF_DEFAULT = 0x00000001; // only valid with DIGCF_DEVICEINTERFACE
		private const uint SPDRP_DEVICEDESC = 0x00000000;
		private const uint DICS_FLAG_GLOBAL = 0x00000001;
		private const uint DIREG_DEV = 0x00000001;
		private const uint KEY_QUERY_VALUE = 0x00000001;
		private const string GUID_DEVINTERFACE_COMPORT = "86E0D1E0-8089-11D0-9CE4-08003E301F73";
		private const string GUID_DEVINTERFACE_SERENUM_BUS_ENUMERATOR = "4D36E978-E325-11CE-BFC1-08002BE10318";
		#endregion

		#region Friendly Device Property Enumeration
		const uint SPDRP_FRIENDLYNAME = 12;
		#endregion

		#region Declaration of structures
		/// <summary>
		/// Must match the native layout. Because Reserved is pointer-sized, the marshalled size is
		/// 28 bytes in a 32-bit process and 32 bytes in a 64-bit one, and cbSize has to carry that
		/// value.
		/// </summary>
		struct SP_DEVINFO_DATA
		{
			public int cbSize;
			public Guid ClassGuid;
			public int DevInst;
			public UIntPtr Reserved;
		}

		/// <summary>
		/// name receives the port text taken from the parentheses, and decsription the
		/// friendly-name text before them.
		/// </summary>
		public struct DeviceInfo
		{
			public string name;
			public string decsription;
		}
		#endregion

		#region Declaration of API functions
		/// <summary>
		/// SetupDiGetDeviceRegistryProperty uses CharSet.Auto, so it binds to the Unicode entry
		/// point and fills the StringBuilder with UTF-16 text.
		/// </summary>
		[DllImport("setupapi.dll")]
		private static extern int SetupDiClassGuidsFromName(
		   String ClassName,
		   ref Guid ClassGuidList,
		   UInt32 ClassGuidListSize,
		   ref UInt32 RequiredSize);

		[DllImport("setupapi.dll")]
		private static extern int SetupDiDestroyDeviceInfoList(
		  IntPtr DeviceInfoSet);

		[DllImport("setupapi.dll")]
		private static extern Boolean SetupDiEnumDeviceInfo(
		  IntPtr DeviceInfoSet,
		  Int32 MemberIndex,
		  ref SP_DEVINFO_DATA DeviceInterfaceData);

		[DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern Boolean SetupDiGetDeviceRegistryProperty(
		   IntPtr deviceInfoSet,
		   ref SP_DEVINFO_DATA deviceInfoData,
		   uint property,
		   out UInt32 propertyRegDataType,
		   StringBuilder propertyBuffer,
		   uint propertyBufferSize,
		   out UInt32 requiredSize);

		[DllImport(@"setupapi.dll", SetLastError = true)]
		private static extern IntPtr SetupDiGetClassDevs(ref Guid gClass, uint iEnumerator, IntPtr hParent, uint nFlags);

		[DllImport("Setupapi", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr SetupDiOpenDevRegKey(IntPtr hDeviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint scope, uint hwProfile, uint parameterRegistryValueKind, uint samDesired);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);

		[DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		private static extern int RegCloseKey(IntPtr hKey);

		[DllImport("kernel32.dll")]
		private static extern int GetLastError();
		#endregion

		/// <summary>Get list with all ports</summary>
		public static List<DeviceInfo> GetAllCOMPorts()
		{
			// Passed as a setup class GUID without DIGCF_DEVICEINTERFACE, so it selects a device
			// class, not an interface.
			Guid guidComPorts = new Guid(GUID_DEVINTERFACE_SERENUM_BUS_ENUMERATOR);
			// INVALID_HANDLE_VALUE (-1) marks a failed call.
			IntPtr hDevInfoSet = SetupDiGetClassDevs(ref guidComPorts, 0, IntPtr.Zero, DIGCF_PRESENT);
			if (hDevInfoSet == new IntPtr(-1))
				throw new Exception("Failed to get device information set for the COM ports");
			try
			{
				List<DeviceInfo> coms = new List<DeviceInfo>();
				int iMemberIndex = 0;
				// Enumerates indices 0, 1, 2 and so on until SetupDiEnumDeviceInfo returns false,
				// whether from running past the last item or from an error, adding one entry per
				// device.
				while (true)
				{
					var spDevInfoData = new SP_DEVINFO_DATA();
					// cbSize must be set before each call, or the native function rejects the
					// structure.
					spDevInfoData.cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
					if (!SetupDiEnumDeviceInfo(hDevInfoSet, iMemberIndex, ref spDevInfoData))
						break;
					DeviceInfo pDI = new DeviceInfo();
					GetDeviceDescription(hDevInfoSet, spDevInfoData, ref pDI);
					coms.Add(pDI);
					iMemberIndex++;
				}
				return coms;
			}
			finally
			{
				// Runs on both return and exception, so the native list is always released.
				SetupDiDestroyDeviceInfoList(hDevInfoSet);
			}
		}

		/// <summary>
		/// Reads the friendly-name property into a 256-character buffer. The structure arrives by
		/// value and is handed to native code by reference.
		/// </summary>
		private static void GetDeviceDescription(IntPtr hDeviceInfoSet, SP_DEVINFO_DATA deviceInfoData, ref DeviceInfo ADI)
		{
			StringBuilder propertyBuffer = new StringBuilder(256);
			UInt32 propertyRegDataType;
			UInt32 propertyBufferSize = (uint)propertyBuffer.Capacity;

			var result = SetupDiGetDeviceRegistryProperty(
				hDeviceInfoSet,
				ref deviceInfoData,
				SPDRP_FRIENDLYNAME,
				out propertyRegDataType,
				propertyBuffer,
				propertyBufferSize,
				out propertyBufferSize);
			// A device without a readable friendly name throws, which aborts the whole list in
			// GetAllCOMPorts.
			if (result == false)
				throw new Exception("Can not read registry value PortName for device " + deviceInfoData.ClassGuid);

			string desc = propertyBuffer.ToString();
			// In following lines are removed bytes of store port name "COMxx". It's defined by construct " (COMxx)" in desription.
			int idx = desc.LastIndexOf('(');
			// For "USB Serial Port (COM3)", decsription is "USB Serial Port" (idx - 1 drops the
			// space) and name is "COM3". LastIndexOf keeps earlier parentheses inside the
			// description. Without a parenthesis, the whole text is the name.
			ADI.decsription = desc.Substring(0, Math.Max(idx - 1, 0));
			ADI.name = desc.Substring(Math.Max(idx, 0)).Trim(new char[] { ' ', ')', '(' });
		}
	}
}
