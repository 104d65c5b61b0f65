using System.IO.Ports;

namespace FenteVo.IBNTConfig.Communication
{
  /// <summary>
  /// Values are explicit. GSMU_E_NOT_SET is 0, so a default-initialized variable reads as not set.
  /// </summary>
  public enum TCellularError
  {
    GSMU_E_NOT_SET = 0,
    GSMU_E_OK = 1,
    GSMU_E_RETRY = 2,
    GSMU_E_FATAL = 3,
    GSMU_E_BUSY = 4,
    GSMU_E_BAD_BLOCK_PART_LEN = 5,
    GSMU_E_DATA_OUT_OF_RANGE = 6,
    GSMU_E_IN_PROGRESS = 7,
    GSMU_E_UNKNOWN = 8,   /**< We're receiving something not yet defined/decoded */
    GSMU_E_INVALID_STATE = 9,   /** When we try an action in a way we shouldn't */
    GSMU_E_INVALID_TRANSITION = 10,  /**< When the state transition is invalid. Should never happen */
    GSMU_E_DONE = 11,  /**< Used to notify caller no further processing is needed. */
    GSMU_E_TIMEOUT = 12,
    GSMU_E_INVALID_PORT = 13,
    GSMU_E_CAN_START_UPDATE = 14,
    GSMU_E_SERIAL_WRITE = 15,
    GSMU_E_SERIAL_OPEN = 16
  };
}
