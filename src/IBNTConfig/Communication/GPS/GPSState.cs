/*
 * GPS receiver states numbered 0 to 4, from undefined through fix to off.
 */
namespace FenteVo.IBNTConfig.Communication.GPS
{
  public enum GPSState
  {
    UNDEFINED = 0,
    SEARCHING = 1,
    FIX_2D = 2,
    FIX_3D = 3,
    OFF = 4
  }
}
