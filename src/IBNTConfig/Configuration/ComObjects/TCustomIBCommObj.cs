using System.Linq;
using System.Windows.Controls;
using FenteVo.IBNTConfig.Configuration;
using System.Xml;
using FenteVo.IBNTConfig.Utils;
using System;

namespace FenteVo.IBNTConfig.Configuration.ComObjects
{
    /// <summary>
    /// base custom comobj class
    /// </summary>
    public abstract class TCustomIBCommObj  : TCustomCommObj
    {
        #region LISTS

        /// <summary>
        /// list of the controls that are included in the Update
        /// task when the comobj is updated -> it has changed
        /// </summary>
        public TIBNTControlUpdateList UpdateList { get; private set; }

        /// <summary>
        /// list of the controls that are controlling their visibility
        /// related to the comobj visibility
        /// </summary>
        public IBNTControlVisibilityList VisibilityList { get; private set; }
        #endregion // LISTS;

        #region OTHER PROPERTIES

        public ErrorCodes LastComError { get; set; }
        public bool IsValueValid { get; set; }

        public int SupportFrom { get; set; }

        public int SupportTo { get; set; }

        public bool Storable { get; set; }

        #endregion //OTHER PROPERTIES
 
        #region CONSTRUCTOR
        protected TCustomIBCommObj(ushort ANumber, TAccesType AAccesType, TCOType AType)
            : base(ANumber, AAccesType, AType)
        {
            LastComError = ErrorCodes.OK;
            IsValueValid = true;
            // Each object gets its own empty update and visibility lists.
            UpdateList = new TIBNTControlUpdateList();
            VisibilityList = new IBNTControlVisibilityList();
        }
        #endregion // CONSTRUCTOR

        public override bool SaveDataToXmlNode(XmlNode AXMLNode)
        {
            // Writes num and name attributes and a Data child, and always returns true.
            TUtils.XmlNodeAddAttr(AXMLNode, TIBNTStrings.xa_num, Num.ToString());
            TUtils.XmlNodeAddAttr(AXMLNode, TIBNTStrings.xa_name, Name);

            XmlNode lData = AXMLNode.OwnerDocument.CreateElement(TIBNTStrings.xn_Data);
            AXMLNode.AppendChild(lData);
            lData.InnerText = GetDataForSave();

            return true;
        }
        protected virtual string GetDataForSave()
        {
            return (TUtils.BytesToHexString(Data));
        }
        
        public override bool LoadDataFromXmlNode(XmlNode AXMLNode)
        {
            String lStrData = "";

            XmlNodeList lList = AXMLNode.SelectNodes(TIBNTStrings.xn_Data);
            // The text of every Data child is joined in document order and parsed as one value.
            // With no Data child, an empty string is parsed.
            foreach (XmlNode lValNode in lList)
            {
                lStrData += TUtils.XmlGetNodeText(lValNode);
            }

            UpdateData(GetBytesFromSavedXml(lStrData));
            return true;
        }

        protected virtual byte[] GetBytesFromSavedXml(string AStrData)
        {
            return TUtils.HexStringToBytes(AStrData);
        }

        public override void UpdateData(byte[] AData)
        {
            // Data is passed as the target and is not reassigned here.
            TUtils.UpdateBytesArray(AData, Data);
        }
         
        /// <summary>
        /// updates value - gets the confirmation if the value is valid
        /// </summary>
        /// <returns>string value of string</returns>
        public override string GetValueAsString()
        {
            // An invalid value shows as an empty string, whatever the bytes hold.
            return (IsValueValid) ? base.GetValueAsString() : string.Empty;
        }

        /// <summary>
        /// checks if the value is supported for actual config version 
        /// </summary>
        /// <param name="ACfgParVer">actual device config version</param>
        /// <returns>true if the value is supported by actual device</returns>
        public bool IsSupportedForVersion(byte ACfgParVer)
        {

            /// SERVICE - there is comObj supported up from version and to verstion
            /// when lower version is bigger then second one, it means the variables can be
            /// uses from version X and then from version Y
            /// For example SERVICE has to be supported from 0 to something and also from 0x30000
            /// 
            if (SupportFrom > SupportTo)
                return ((ACfgParVer >= SupportFrom) || (ACfgParVer <= SupportTo));
            else
                return ((ACfgParVer >= SupportFrom) && (ACfgParVer <= SupportTo));
        }

        public TComObjState GetComObjState()
        {
            // NotObject maps to Missing, and every error other than OK and NotObject maps to
            // Error.
            switch (LastComError)
            {
                case ErrorCodes.OK:
                    return TComObjState.OK;
                case ErrorCodes.NotObject:
                    return TComObjState.Missing;
                default:
                    return TComObjState.Error;
            }
        }


    }
}
