/*
 * Enumerations used by discovery: controller types with fixed numeric codes, and identifiers for
 * fields in discovered data.
 */
using System;

namespace FenteVo.IBNTConfig.Communication.Discovery
{
  #region Controller Type

  public enum TControllerType { UNKNOWN = 0, ID = 4, IGS_NT = 5, IL_NT = 6, IC_NT = 7 };

  #endregion

  internal enum TDataID : int
  {
    AHID_FORMAT_VERSION = 0x00,
    AHID_IB_TYPE,
    AHID_SERIAL_NUMBER,
    AHID_IB_FIRMWARE_VERSION,
    AHID_IP_ADDRESS,
    AHID_MAC_ADDR,
    AHID_COMMUNICATION_PORT,
    AHID_ACCESS_TYPE,
    AHID_AIRGATE_ID,
    AHID_CONTROLLERS_ARRAY,
    AHID_IS_CTRL_LIST_COMLETE_FLG,
    /// <summary>
    /// Controller fields restart at 0x3E8 (1000), so CHID_NAME is 1001 and CHID_SERIAL_NUMBER is
    /// 1002, while the AHID fields count up from 0 to 10.
    /// </summary>
    CHID_TYPE = 0x3E8,
    CHID_NAME,
    CHID_SERIAL_NUMBER
  };
}
