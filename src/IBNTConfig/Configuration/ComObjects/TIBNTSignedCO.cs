/*
 * Signed integer communication objects of 8, 16 and 32 bits that differ only in length. Each
 * returns its byte count from TComObjLen through GetDataLen, and its constructor allocates Data of
 * exactly that size, zero-filled.
 */
namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public sealed class TIBNTSigned8CO : TIBNTCustomSIntCO
    {
        public TIBNTSigned8CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            // Calling the override from the constructor is fine here because it returns a constant
            // and reads no field of this class.
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Signed8Len;
        }
    }

    public sealed class TIBNTSigned16CO : TIBNTCustomSIntCO
    {
        public TIBNTSigned16CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Signed16Len;
        }
    }

    public sealed class TIBNTSigned32CO : TIBNTCustomSIntCO
    {
        public TIBNTSigned32CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Signed32Len;
        }
    }
}
