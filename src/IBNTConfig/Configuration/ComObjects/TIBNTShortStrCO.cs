/*
 * A string object whose Data buffer is allocated once, at construction, to the fixed ShortStrLen
 * size.
 */
namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public sealed class TIBNTShortStrCO : TIBNTCustomStrCO
    {
        public TIBNTShortStrCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.ShortStrLen;
        }
    }
}
