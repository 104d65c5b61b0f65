/*
 * Three abstract bases convert a communication object's raw byte value to display text and back,
 * each with its own encoding. Domain objects default to hex and can show ASCII. Integer objects
 * render numbers from DataLen little-endian bytes. String objects default to ASCII. All three
 * return null from GetStrListItemByVal, and the string base also overrides the XML save and load
 * hooks so its value is stored as displayed text and read back as ASCII bytes instead of hex.
 */
using System.Text;
using FenteVo.IBNTConfig.Utils;
using System.Windows;
using System.Windows.Controls;

namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    #region DOMAIN_BASE

    public abstract class TIBNTCustomDomainCO : TCustomIBCommObj
    {

        protected TIBNTCustomDomainCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            // Domain values start out shown as hex, which also decides how StringValueToBytes
            // parses input.
            ShowAs = TShowAs.hex;
        }

        public override byte[] StringValueToBytes(string AValue)
        {
            // Parsing follows the object's own ShowAs, not the caller's: str takes the text's
            // ASCII bytes, while hex and def both go through the hex parser.
            switch (ShowAs)
            {
                case TShowAs.str:
                    return Encoding.ASCII.GetBytes(AValue);
                default:
                    return TUtils.HexStringToBytes(AValue);
            }
        }


        public override string BytesValueToString(byte[] AValue, TShowAs AShowAs = TShowAs.def)
        {
            // Only an explicit str request gives text; def and hex both give a hex string.
            if (AShowAs == TShowAs.str)
                return TUtils.TrimString(Encoding.ASCII.GetString(AValue));
            else
                return TUtils.BytesToHexString(AValue);
        }

        public override TStrListItem GetStrListItemByVal()
        {
            return null;
        }
    }

    #endregion // DOMAIN_BASE

    #region INT_BASE

    public abstract class TIBNTCustomIntegerCO : TCustomIBCommObj
    {
        protected TIBNTCustomIntegerCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
        }

        public override string BytesValueToString(byte[] AValue, TShowAs AShowAs = TShowAs.def)
        {
            if (AShowAs == TShowAs.hex)
                return TUtils.BytesToHexString(AValue);
            else
                return ByteValueAsDefautString(AValue);
        }

        /// <summary>
        /// Renders the value for the def and str display modes; each integer kind supplies its own
        /// rendering from the bytes.
        /// </summary>
        protected abstract string ByteValueAsDefautString(byte[] AValue);

        /// <summary>
        /// The value as DataLen little-endian bytes; higher bytes are dropped.
        /// </summary>
        protected byte[] NumberToBytes(uint AValue)
        {
            var lRes = new byte[DataLen];
            // Example with DataLen 2: 0x00012345 keeps only 45 23. DataLen must not exceed 4, the
            // size of the source bytes.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(AValue), 0, lRes, 0, DataLen);
            return lRes;
        }

        /// <summary>
        /// DataLen little-endian bytes as an unsigned 32-bit number.
        /// </summary>
        protected uint BytesToNumber(byte[] AValue)
        {
            var lBuffer = new byte[4];
            // Only the first DataLen bytes are copied and the rest stay zero, so the number is
            // zero-extended. AValue must hold at least DataLen bytes.
            System.Buffer.BlockCopy(AValue, 0, lBuffer, 0, DataLen);
            return System.BitConverter.ToUInt32(lBuffer, 0);
        }
    }

    /// <summary>
    /// not supported yet
    /// </summary>
    public abstract class TIBNTCustomSIntCO : TIBNTCustomIntegerCO
    {
        protected TIBNTCustomSIntCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
        }

        public override TStrListItem GetStrListItemByVal()
        {
            return null;
        }

        /// <summary>
        /// The number (an empty text is 0) as DataLen little-endian bytes.
        /// </summary>
        public override byte[] StringValueToBytes(string AValue)
        {
            // Convert.ToInt32 throws on non-numeric text. A negative number is cast to its
            // two's-complement uint, so -1 with DataLen 1 stores FF.
            return NumberToBytes((uint)((AValue == "") ? 0 : System.Convert.ToInt32(AValue)));
        }

        protected override string ByteValueAsDefautString(byte[] AValue)
        {
            // Shifting the top byte into bit 31 and back extends its sign.
            int lShift = 32 - 8 * DataLen;
            // With DataLen 1 the shift is 24, so FF becomes 0xFF000000 and the arithmetic right
            // shift yields -1. With DataLen 4 the shift is 0.
            return (((int)BytesToNumber(AValue) << lShift) >> lShift).ToString();
        }
    }
    #endregion // INT_BASE

    #region STRING_BASE

    public abstract class TIBNTCustomStrCO : TCustomIBCommObj
    {
        protected TIBNTCustomStrCO(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            // String objects are shown as ASCII text unless switched to hex.
            ShowAs = TShowAs.str;
        }

        public override byte[] StringValueToBytes(string AValue)
        {
            return Encoding.ASCII.GetBytes(AValue);
        }

        public override string BytesValueToString(byte[] AValue, TShowAs AShowAs = TShowAs.def)
        {
            // def and str both give ASCII text passed through TUtils.TrimString; only hex shows
            // the raw bytes.
            if (AShowAs == TShowAs.hex)
                return TUtils.BytesToHexString(AValue);
            else
                return TUtils.TrimString(Encoding.ASCII.GetString(AValue));
        }

        public override TStrListItem GetStrListItemByVal()
        {
            return null;
        }

        protected override string GetDataForSave()
        {
            // The XML holds the value as GetValueAsString renders it, which is empty while
            // IsValueValid is false. GetBytesFromSavedXml below turns that text back into ASCII
            // bytes.
            return GetValueAsString();
        }

        protected override byte[] GetBytesFromSavedXml(string AStrData)
        {
            return Encoding.ASCII.GetBytes(AStrData);
        }
    }
    #endregion // STRING_BASE
}
