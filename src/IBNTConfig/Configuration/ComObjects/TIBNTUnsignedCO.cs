/*
 * Unsigned integer communication objects of 8, 16 and 32 bits, plus a string-list object. Each
 * differs from the others only in the length it returns from TComObjLen through GetDataLen. Each
 * constructor allocates a zero-filled Data array of that length, so Data always matches the
 * declared size.
 */
namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public sealed class TIBNTUnsigned8CO : TIBNTCustomUIntCO
    {
        public TIBNTUnsigned8CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Unsigned8Len;
        }
    }

    public sealed class TIBNTUnsigned16CO : TIBNTCustomUIntCO
    {
        public TIBNTUnsigned16CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Unsigned16Len;
        }
    }

    public sealed class TIBNTUnsigned32CO : TIBNTCustomUIntCO
    {
        public TIBNTUnsigned32CO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.Unsigned32Len;
        }
    }

    /// <summary>
    /// The string-list object shares the unsigned integer base class and is built the same way,
    /// only with StrListLen bytes of Data.
    /// </summary>
    public sealed class TIBNTStrListCO : TIBNTCustomUIntCO
    {
        public TIBNTStrListCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            Data = new byte[GetDataLen()];
        }

        public override int GetDataLen()
        {
            return TComObjLen.StrListLen;
        }
    }
}
