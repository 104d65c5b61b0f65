/*
 * A domain object of variable length: Data starts at the default size and is resized when the
 * untyped length changes.
 */
namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public sealed class TIBNTDomainCO : TIBNTCustomDomainCO
    {
        public TIBNTDomainCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            // A positive FUntypedDataLen takes precedence; zero or below falls back to DomainLen.
            if (FUntypedDataLen > 0)
            {
                return FUntypedDataLen;
            }
            return TComObjLen.DomainLen;
        }

        protected override void SetUntypedDataLen(int AValue)
        {
            base.SetUntypedDataLen(AValue);
            // The buffer is reallocated only when the size changes, so existing bytes survive an
            // unchanged length, while a new buffer starts zero-filled.
            if (GetDataLen() != Data.Length)
            {
                Data = new byte[GetDataLen()];
            }
        }
    }
}
