using System;
using System.Windows.Controls;
using FenteVo.IBNTConfig.Communication;
using System.Xml;
using System.Windows;

namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    /// <summary>
    /// Holds the raw bytes of one settings object plus its number, access type and value type.
    /// Subclasses supply the length and the conversions between text and bytes.
    /// </summary>
    public abstract class TCustomCommObj
    {
        public byte[] Data { get; set; }
        private byte[] DefaultData { get; set; }

        public string Name { get; set; }

        public TStrList StrList { get; set; }

        public string Description { get; set; }

        public TShowAs ShowAs { get; set; }

        #region PROTECTED PROPERTIES

        public ushort Num { get; protected set; }

        public TAccesType AccesType { get; protected set; }

        public TCOType Type { get; protected set; }

        #endregion // PROTECTED PROPERTIES

        /// <summary>
        /// Recomputed by GetDataLen on every read.
        /// </summary>
        public int DataLen
        {
            get { return GetDataLen(); }
        }

        /// <summary>
        /// FUntypedDataLen is used just for untyped TCO and internal storage of DataLen
        /// controling if the DataArray size is equal to FUntypedDataLen
        /// </summary>
        protected int FUntypedDataLen;
        public int UntypedDataLen
        {
            get { return FUntypedDataLen; }
            // Goes through the virtual setter, so a subclass can act on a new length.
            set { SetUntypedDataLen(value); }
        }

        #region CONSTRUCTOR

        protected TCustomCommObj(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base()
        {
            Num = ANumber;
            AccesType = AAccesType;
            Type = AType;
            // Data and DefaultData stay null until they are set or loaded.
            Data = null;
            DefaultData = null;
            Name = "";
            StrList = null;
            Description = "";
        }
        #endregion // CONSTRUCTOR

        #region TYPE_CONVERTING

        /// <summary>
        /// convert string to TCOType type
        /// </summary>
        /// <param name="AType">Comobj type as string</param>
        /// <returns>Comobj type</returns>
        public static TCOType StrToCOType(string AType)
        {
            // Matching is exact and case-sensitive, and any other text throws ArgumentException.
            if (AType == TIBNTStrings.strType_Domain)
                return TCOType.Domain;

            else if (AType == TIBNTStrings.strType_Domain6)
                return TCOType.Domain6;

            else if (AType == TIBNTStrings.strType_Domain8)
                return TCOType.Domain8;

            else if (AType == TIBNTStrings.strType_LongStr)
                return TCOType.LongStr;

            else if (AType == TIBNTStrings.strType_ShortStr)
                return TCOType.ShortStr;

            else if (AType == TIBNTStrings.strType_Signed16)
                return TCOType.Signed16;

            else if (AType == TIBNTStrings.strType_Signed32)
                return TCOType.Signed32;

            else if (AType == TIBNTStrings.strType_Signed8)
                return TCOType.Signed8;

            else if (AType == TIBNTStrings.strType_Unsigned16)
                return TCOType.Unsigned16;

            else if (AType == TIBNTStrings.strType_Unsigned32)
                return TCOType.Unsigned32;

            else if (AType == TIBNTStrings.strType_Unsigned8)
                return TCOType.Unsigned8;

            else if (AType == TIBNTStrings.strType_StrList)
                return TCOType.StrList;

            else 
                throw new ArgumentException("Unknown ComObj Type");
        }

        /// <summary>
        /// convert type to string
        /// </summary>
        /// <param name="AType">comobj type</param>
        /// <returns></returns>
        public static string COTypetoStr(TCOType AType)
        {
            // Gives the name for each listed type; any other value throws ArgumentException.
            switch (AType)
            {
                case TCOType.Domain:
                    return TIBNTStrings.strType_Domain;

                case TCOType.Domain6:
                    return TIBNTStrings.strType_Domain6;

                case TCOType.Domain8:
                    return TIBNTStrings.strType_Domain8;

                case TCOType.LongStr:
                    return TIBNTStrings.strType_LongStr;

                case TCOType.ShortStr:
                    return TIBNTStrings.strType_ShortStr;

                case TCOType.Signed16:
                    return TIBNTStrings.strType_Signed16;

                case TCOType.Signed32:
                    return TIBNTStrings.strType_Signed32;

                case TCOType.Signed8:
                    return TIBNTStrings.strType_Signed8;

                case TCOType.StrList:
                    return TIBNTStrings.strType_StrList;

                case TCOType.Unsigned16:
                    return TIBNTStrings.strType_Unsigned16;

                case TCOType.Unsigned32:
                    return TIBNTStrings.strType_Unsigned32;

                case TCOType.Unsigned8:
                    return TIBNTStrings.strType_Unsigned8;

                default:
                    throw new ArgumentException("Unknown ComObj Type");
            }
        }

        /// <summary>
        /// convert string to show as type
        /// </summary>
        /// <param name="AType">ComObj show as type as String</param>
        /// <returns>comobj show as type</returns>
        public static TShowAs StrToShowAs(string AType)
        {
            // Accepts only "Def", "Str" and "Hex", case-sensitive; anything else throws.
            if (AType == TIBNTStrings.strShowAs_Def)
                return TShowAs.def;

            if (AType == TIBNTStrings.strShowAs_Str)
                return TShowAs.str;

            if (AType == TIBNTStrings.strShowAs_Hex)
                return TShowAs.hex;

            throw new ArgumentException("Unknown ComObj ShowAs");
        }

        /// <summary>
        /// convert string to access type
        /// </summary>
        /// <param name="AType">ComObj access type as String</param>
        /// <returns>comobj access type</returns>
        public static TAccesType StrToAccessType(string AType)
        {
            // Accepts only "ReadWrite", "Read" and "Write", case-sensitive; anything else throws.
            if (AType == TIBNTStrings.strAType_ReadWrite)
                return TAccesType.ReadWrite;

            if (AType == TIBNTStrings.strAType_Read)
                return TAccesType.Read;

            if (AType == TIBNTStrings.strAType_Write)
                return TAccesType.Write;

            throw new ArgumentException("Unknown ComObj AccesType");
        }

        #endregion // TYPE_CONVERTING

        #region STANDARD FCE

        #region VALUE_MANIPULATION
        /// <summary>
        /// It converts raw data presented in bytes to textual represenatition of the value, typicaly used for GUI targets
        /// </summary>
        /// <returns>Textual representation of the value</returns>
        public virtual string GetValueAsString()
        {
            // Uses the object's own ShowAs setting.
            return BytesValueToString(Data, ShowAs);
        }

        /// <summary>
        /// It converts textual representation of the value to raw data in bytes and sets it to values Data property
        /// </summary>
        /// <param name="AValue">Textual representation of the value</param>
        public void SetValueFromString(string AValue)
        {
            // The subclass converts the text, and the bytes then go to UpdateData, the same path
            // used when loading from XML.
            UpdateData(StringValueToBytes(AValue));
        }

        /// <summary>
        /// It converts textual representation of the value to raw data in bytes and sets it to values defaut Property
        /// </summary>
        /// <param name="AValue">Textual representation of the value</param>
        public void SetDefaultDataFromString(string AValue)
        {
            // Only stores the default; Data is unchanged until InitToDefault.
            DefaultData = StringValueToBytes(AValue);
        }



        /// <summary>
        /// sets CO data as default data
        /// </summary>
        public void InitToDefault()
        {
            // Before SetDefaultDataFromString has been called, DefaultData is null, and null is
            // what reaches UpdateData.
            UpdateData(DefaultData);
        }
        #endregion // VALUE_MANIPULATION
        #endregion // STANDARD FCE

        #region VIRTUAL FCE

        /// <summary>
        /// gets length of the data, especialy usefull for untyped COs
        /// </summary>
        /// <returns>the length of data</returns>
        public abstract int GetDataLen();

        /// <summary>
        /// UntypedDataLen seter
        /// </summary>
        /// <param name="AValue"></param>
        protected virtual void SetUntypedDataLen(int AValue)
        {
            // Stores the value only; subclasses override this to react.
            FUntypedDataLen = AValue;
        }

        /// <summary>
        /// Coverts value to array of bytes for configurator and checks value if is OK
        /// </summary>
        /// <param name="AValue">String value of comobj</param>
        /// <returns></returns>
        public abstract Byte[] StringValueToBytes(string AValue);

        /// <summary>
        /// Converts array of bytes to string value for configurator
        /// </summary>
        /// <param name="AValue">value of comob</param>
        /// <param name="AShowAs">show as definition - default as definition in device </param>
        /// <returns></returns>
        public abstract string BytesValueToString(byte[] AValue, TShowAs AShowAs = TShowAs.def);

        public abstract TStrListItem GetStrListItemByVal();

        public abstract bool SaveDataToXmlNode(XmlNode AXMLNode);

        public abstract bool LoadDataFromXmlNode(XmlNode AXMLNode);


        public abstract void UpdateData(byte[] AData);
        #endregion  //VIRTUAL FCE
    
    }
}
