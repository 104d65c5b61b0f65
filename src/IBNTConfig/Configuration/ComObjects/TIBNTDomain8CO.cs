/*
 * A domain object whose Data buffer is allocated once, at construction, to the fixed Domain8Len
 * size.
 */
namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public sealed class TIBNTDomain8CO : TIBNTCustomDomainCO
    {
        public TIBNTDomain8CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Domain8Len;
        }
    }
}
