/*
 * A string object whose Data buffer is allocated once, at construction, to the fixed LongStrLen
 * size.
 */
namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public sealed class TIBNTLongStrCO : TIBNTCustomStrCO
    {
        public TIBNTLongStrCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.LongStrLen;
        }
    }
}
