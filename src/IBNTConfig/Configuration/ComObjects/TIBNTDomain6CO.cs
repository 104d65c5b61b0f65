/*
 * A domain object whose Data buffer is allocated once, at construction, to the fixed Domain6Len
 * size.
 */
namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public sealed class TIBNTDomain6CO : TIBNTCustomDomainCO
    {
        public TIBNTDomain6CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Domain6Len;
        }
    }
}
