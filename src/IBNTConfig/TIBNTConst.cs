/*
 * Defaults for communication: ports, access and communication timeouts and repeat counts per
 * connection kind, and timer and restart waiting periods.
 */
namespace FenteVo.IBNTConfig
{
  internal static class TIBNTConst
  {
    /// <summary>
    /// TExploredDevice.GetConnectionAddr compares against this value to decide whether the port is
    /// shown.
    /// </summary>
    public const ushort DefaultIBPort = 23;
    public const ushort DefaultAirGatePort = 44445;
    public const int DefaultIBAccessTO = 20000;
    public const int DefaultIBComTO = 20000;
    public const int DefaultIBComMaxRepeat = 0;
    public const int DefaultAirGateAccessTO = 40000;
    public const int DefaultAirGateComTO = 40000;
    public const int DefaultAirGateComMaxRepeat = 0;
    public const int DefaultDirectConAccessTO = 1000;
    public const int DefaultDirectConComTO = 1000;
    public const int DefaultDirectConMaxRepeat = 0;
    public const int DefaultConnectionMaxRepeat = 1;
    public const int DefaultMinFWUploadTO = 20000;
    public const int DefaultBaseTimerPeriod = 200;
    public const int DefaultFWUploadCount = 3;
    public const int RestartWaitingTime = 10000;
    public const int FWRestartWaitingTime = 20000;
    public const uint StartGSMUpdateFW = 0x87654321u;
    public const int DataVersion = 0;
  }
}
