/*
 * Unsigned integer objects that turn their raw Data bytes into a uint for lookup and display.
 * Where a StrList is set, values map to its named items; otherwise plain decimal text is used.
 */
using System;

namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    public abstract class TIBNTCustomUIntCO : TIBNTCustomIntegerCO
    {
        protected TIBNTCustomUIntCO(UInt16 ANumber, TAccesType AAccesType, TCOType AType): base(ANumber, AAccesType, AType) { }

        public override TStrListItem GetStrListItemByVal()
        {
            if (base.StrList != null)
            {
                var lBuffer = new byte[4];
                // Copies DataLen bytes into a zero-filled 4-byte buffer, so the unused high bytes
                // read as 0. On a little-endian machine, Data {0x34, 0x12} with DataLen 2 gives
                // 0x1234.
                Buffer.BlockCopy(Data, 0, lBuffer, 0, DataLen);
                return base.StrList.GetItemByVal(BitConverter.ToUInt32(lBuffer, 0));
            }
            return null;
        }

        /// <summary>
        /// The item text where a StrList is set, else the number (an empty text is 0), as DataLen
        /// little-endian bytes.
        /// </summary>
        public override byte[] StringValueToBytes(string AValue)
        {
            // Convert.ToUInt32 throws FormatException for non-numeric text and OverflowException
            // for negative text or text above uint.MaxValue.
            return NumberToBytes((StrList != null) ? StrList.GetValByStr(AValue) : ((AValue == "") ? 0 : Convert.ToUInt32(AValue)));
        }

        protected override string ByteValueAsDefautString(byte[] AValue)
        {
            uint lVal = BytesToNumber(AValue);
            return (StrList != null) ? StrList.GetStrByVal(lVal) : lVal.ToString();
        }
    }
}
