/*
 * Callback signatures reporting an integer result, block-preparation outcomes, and queue thread
 * states.
 */
namespace FenteVo.IBNTConfig.Communication
{
  public delegate void AsynchrFnDel(ushort ACONum, int AResult);

  public delegate void IBNTComResultDelegate(int AResult);

  public enum TPrepareBlockRes { PBR_OK, PBR_LAST, PBR_ERROR };

  public enum TQueueThreadState { qtsRunning, qtsSleeping, qtsWaiting, qtsTerminated };
}
