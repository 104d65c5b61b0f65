using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig.Communication
{
  /// <summary>
  /// One read or write of a comm object. Data holds the bytes to write, or the bytes a read
  /// returned.
  /// </summary>
  public class TCustomRequest
  {
    public TAccesType ReqType { get; private set; }
    public TCustomIBCommObj IBCommObj { get; private set; }
    public byte[] Data { get; set; }

    public TCustomRequest(TAccesType AReqType, TCustomIBCommObj AIBCommObj)
    {
      ReqType = AReqType;
      IBCommObj = AIBCommObj;
    }
  }
}
