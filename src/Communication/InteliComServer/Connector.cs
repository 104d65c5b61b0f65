/*
 * Declares shared enumerations for data kinds and for communication routes (direct, Ethernet,
 * Airgate). Also declares callback delegate shapes that report an integer result, some adding a
 * byte buffer with a count.
 */
using System.Net.Sockets;
using System.Net.NetworkInformation;

using FenteVo.IBNTConfig;
using FenteVo.IBNTConfig.Utils;
using FenteVo.IBNTConfig.Communication;
using FenteVo.IBNTConfig.Configuration;
using FenteVo.IBNTConfig.Communication.GPS;
using FenteVo.IBNTConfig.Communication.Discovery;
using System.Windows;

namespace FenteVo.Communication.InteliComServer
{
  public enum KindData { Numeric, Text, Date, Time, Binary };

  public enum TCommunicationType { ctDirect, ctEthernet, ctAirgate };

  public delegate void SumEventDelegate(int AKind, int AResult, byte[] AData, int ACount);

  public delegate void ResultDelegate(int AResult);

  public delegate void ReadConfigDelegate(int AResult, byte[] AData, int ACount);

}
