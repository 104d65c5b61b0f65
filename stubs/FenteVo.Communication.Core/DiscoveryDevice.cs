// Stands in for the LAN discovery library (FenteVo.Communication.Core.dll) behind the program's
// Explore LAN dialog (TDiscovery, TExploredDevice).
// Setting: the environment variable DISCOVERY_ADDRESS is the IPv4 address the request goes to;
// unset, it is the broadcast 255.255.255.255 (runs and tests set 127.0.0.1).
// Wire format: the request is the ASCII text "DISCOVER" sent over UDP to port 7099. Each module
// answers the sender with one datagram of UTF-8 text, one "key=value" a line:
//   type=NT|COM|LITE|CM_E (or a number), serial=<uint>, fw=<major>.<minor>,
//   mac=00-11-22-33-44-55, port=<comm port>, access=IP|Airgate, airgate=<id>, complete=0|1,
//   format=<byte>, unit=<address>,<name> (one line per connected unit).
// The device's IP address is the answer's source address. Unknown keys are ignored, missing ones
// keep their defaults, an answer that does not parse is skipped. Answers are collected until the
// timeout ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using FenteVo.Cooperation;

namespace FenteVo.Cooperation
{
	public class ApplicationVersion
	{
		private readonly int _major;
		private readonly int _minor;

		public ApplicationVersion(int major, int minor)
		{
			_major = major;
			_minor = minor;
		}

		public override string ToString()
		{
			return _major + "." + _minor;
		}
	}
}

namespace FenteVo.Communication.Core
{
	public class DiscoveryDevice
	{
		public enum DeviceType { COM = 1, LITE = 2, NT = 3, CM_E = 4 }
		public enum AccessType { IP, Airgate }

		public class Unit
		{
			public byte Address { get; set; }
			public string Name { get; set; }
		}

		public const int DiscoveryPort = 7099;
		public const string AddressVariable = "DISCOVERY_ADDRESS";
		private const string Request = "DISCOVER";

		public byte FormatVersion { get; private set; }
		public DeviceType Type { get; private set; }
		public uint SerialNumber { get; private set; }
		public ApplicationVersion FirmwareVersion { get; private set; } = new ApplicationVersion(0, 0);
		public IPAddress IPAddress { get; private set; }
		public PhysicalAddress MACAddress { get; private set; } = PhysicalAddress.None;
		public ushort CommunicationPort { get; private set; }
		public AccessType SelectedAccessType { get; private set; }
		public string AirgateIdentifier { get; private set; } = "";
		public bool IsUnitsListComplete { get; private set; }
		public List<Unit> Units { get; } = new List<Unit>();

		// bit n set: a unit at address n is connected
		public BitArray ConnectedUnits
		{
			get
			{
				BitArray bits = new BitArray(256);
				foreach (Unit unit in Units)
					bits[unit.Address] = true;
				return bits;
			}
		}

		public static List<DiscoveryDevice> Search(int timeout)
		{
			List<DiscoveryDevice> result = new List<DiscoveryDevice>();
			string target = Environment.GetEnvironmentVariable(AddressVariable) ?? "255.255.255.255";
			using (UdpClient client = new UdpClient(0))
			{
				client.EnableBroadcast = true;
				byte[] request = Encoding.ASCII.GetBytes(Request);
				client.Send(request, request.Length, new IPEndPoint(IPAddress.Parse(target), DiscoveryPort));

				DateTime end = DateTime.Now.AddMilliseconds(timeout);
				int left;
				while ((left = (int)(end - DateTime.Now).TotalMilliseconds) > 0)
				{
					client.Client.ReceiveTimeout = left;
					IPEndPoint from = null;
					byte[] answer;
					try
					{
						answer = client.Receive(ref from);
					}
					catch (SocketException)
					{
						break;
					}
					try
					{
						result.Add(Parse(from.Address, Encoding.UTF8.GetString(answer)));
					}
					catch
					{
					}
				}
			}
			return result;
		}

		private static DiscoveryDevice Parse(IPAddress from, string answer)
		{
			DiscoveryDevice device = new DiscoveryDevice { IPAddress = from };
			foreach (string line in answer.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = line.IndexOf('=');
				if (eq < 0)
					continue;
				string value = line.Substring(eq + 1).Trim();
				switch (line.Substring(0, eq).Trim())
				{
					case "type": device.Type = (DeviceType)Enum.Parse(typeof(DeviceType), value); break;
					case "serial": device.SerialNumber = uint.Parse(value); break;
					case "fw":
						string[] fw = value.Split('.');
						device.FirmwareVersion = new ApplicationVersion(int.Parse(fw[0]), int.Parse(fw[1]));
						break;
					case "mac": device.MACAddress = PhysicalAddress.Parse(value.ToUpperInvariant()); break;
					case "port": device.CommunicationPort = ushort.Parse(value); break;
					case "access": device.SelectedAccessType = (AccessType)Enum.Parse(typeof(AccessType), value); break;
					case "airgate": device.AirgateIdentifier = value; break;
					case "complete": device.IsUnitsListComplete = value == "1"; break;
					case "format": device.FormatVersion = byte.Parse(value); break;
					case "unit":
						int comma = value.IndexOf(',');
						device.Units.Add(new Unit { Address = byte.Parse(value.Substring(0, comma)), Name = value.Substring(comma + 1) });
						break;
				}
			}
			return device;
		}
	}
}
