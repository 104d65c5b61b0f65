/*
 * Remembers recent connection settings for each communication type and persists them in a settings
 * XML. There is one store class per type, and each extends the previous one. The direct store
 * keeps an index, the Ethernet store adds a most-recently-used list of IP addresses, and the
 * AirGate store adds a matching list of IDs. Saving and loading chain through base calls, so each
 * level writes or reads its own part of the same Connection element. TIBNTConnStoreList owns one
 * store of each type in an array indexed by the type value, records which type was used last, and
 * reads or writes all stores in one file.
 */
using System;
using System.Linq;
using System.Xml;
using FenteVo.Communication.InteliComServer;
using FenteVo.IBNTConfig.Utils;
using FenteVo.IBNTConfig.Configuration;

#region TIBNTCustomConStore
namespace FenteVo.IBNTConfig.ConnectionStore
{
    public abstract class TIBNTCustomConStore
    {
        /// <summary>
        /// Set by each constructor and written as the type attribute.
        /// </summary>
        public TCommunicationType ConType { get; set; }

        public int Index { get; set; }
        /// <summary>
        /// Upper bound on the length of the recent lists that UpdateConList keeps.
        /// </summary>
        public int MaxItems { get; set; }

        public TIBNTCustomConStore()
        {
            Index = 0;
            MaxItems = 10;
        }

        public virtual void AddConnection(int AIdx, string AIP, string AID)
        {
            Index = AIdx;
        }

        /// <summary>
        /// Exact, case-sensitive match against the three type strings. Anything else throws
        /// ArgumentException, which LoadFromFile turns into a false result.
        /// </summary>
        public static TCommunicationType StrToConType(string AType)
        {
            if (AType == TIBNTStrings.strConType_Direct)
                return TCommunicationType.ctDirect;

            else if (AType == TIBNTStrings.strConType_Ethernet)
                return TCommunicationType.ctEthernet;

            else if (AType == TIBNTStrings.strConType_AirGate)
                return TCommunicationType.ctAirgate;

            else
                throw new ArgumentException(TIBNTStrings.excUnknownCOConType);
        }
        /// <summary>
        /// Reverse of StrToConType; a value outside the three known types throws ArgumentException.
        /// </summary>
        public static string ConTypeToStr(TCommunicationType AType)
        {
            switch (AType)
            {
                case TCommunicationType.ctAirgate:
                    return TIBNTStrings.strConType_AirGate;

                case TCommunicationType.ctDirect:
                    return TIBNTStrings.strConType_Direct;

                case TCommunicationType.ctEthernet:
                    return TIBNTStrings.strConType_Ethernet;

                default:
                    throw new ArgumentException(TIBNTStrings.excUnknownCOConType);
            }
        }

        public abstract void SaveToXMLNode(XmlNode AXmlNode);

        public abstract void LoadFromXMLNode(XmlNode AXmlNode);
    }
}
#endregion








#region TIBNTDirectConStore
namespace FenteVo.IBNTConfig.ConnectionStore
{
    public class TIBNTDirectConStore : TIBNTCustomConStore
    {
        public TIBNTDirectConStore()
        {
            ConType = TCommunicationType.ctDirect;
        }

        /// <summary>
        /// RemoveAll clears the node's attributes and children first, so old entries do not remain
        /// in a reused node. Derived classes call this before they append their lists.
        /// </summary>
        public override void SaveToXMLNode(XmlNode AXmlNode)
        {
            //-- delete all stream contain 
            AXmlNode.RemoveAll();
            TUtils.XmlNodeAddAttr(AXmlNode, TIBNTStrings.xa_type, TIBNTCustomConStore.ConTypeToStr(ConType));
            TUtils.XmlNodeAddAttr(AXmlNode, TIBNTStrings.xa_index, Index.ToString());
        }

        /// <summary>
        /// Unknown attributes are ignored, and an unparsable index or unknown type throws to the
        /// caller.
        /// </summary>
        public override void LoadFromXMLNode(XmlNode AXmlNode)
        {
            // read all attribut from xml file
            foreach (XmlNode xa in AXmlNode.Attributes)
            {
                if (xa.Name == TIBNTStrings.xa_type)
                    ConType = StrToConType(xa.Value);

                else if (xa.Name == TIBNTStrings.xa_index)
                    Index = Convert.ToInt32(xa.Value);
            }
        }
    }
}
#endregion

#region TIBNTEthernetConStore
namespace FenteVo.IBNTConfig.ConnectionStore
{
    public class TIBNTEthernetConStore : TIBNTDirectConStore
    {
        public TStrList IPList { get; protected set; }

        public TIBNTEthernetConStore()
		{
            IPList = new TStrList();
            ConType = TCommunicationType.ctEthernet;
        }

        /// <summary>
        /// Keeps AList as a most-recently-used list. A known item moves to position 0. A new
        /// non-blank item is inserted at 0, and when the list then exceeds AMaxItems, the item at
        /// index AMaxItems is removed. Example with AMaxItems 10 and ten items: inserting makes 11,
        /// and RemoveAt(10) drops the oldest. Only one item is removed per call, and a new blank
        /// item is ignored.
        /// </summary>
        protected void UpdateConList(TStrList AList, string AItem, int AMaxItems)
        {
            int i = AList.GetItemIndexByStr(AItem);
                
            if (i == -1)
                {//new
                    //if it is empty string, return
                    if (AItem.Trim() == "") { return; }

                    //Item not found - ADD item to begin of list
                    TStrListItem li = new TStrListItem(AItem, 0);
                    AList.Insert(0, li);

                    //if count > MaxItems -> remove extra items
                    if (AList.Count > AMaxItems)
                        AList.RemoveAt(AMaxItems);
                }
                else
            {//reuse
                //item found = move it to the begin of list
                TStrListItem li = AList[i];
                AList.RemoveAt(i);
                AList.Insert(0, li);
            }
        }

        public override void AddConnection(int AIdx, string AIP, string AID)
        {
            // The base receives 0 instead of AIdx, so Index is 0 after any call through this
            // store, including calls that come from the AirGate store.
            base.AddConnection(0, AIP, AID);

            UpdateConList(IPList, AIP, MaxItems);
        }

        public override void SaveToXMLNode(XmlNode AXmlNode)
        {
            base.SaveToXMLNode(AXmlNode);   //-- to save Index, params, etc.

            // The IP list goes into a child element that is appended after the base has cleared
            // the node.
            XmlNode xNodeIP = AXmlNode.OwnerDocument.CreateElement(TIBNTStrings.xn_IPList);
            AXmlNode.AppendChild(xNodeIP);
            IPList.SaveToXMLNode(xNodeIP);
        }

        public override void LoadFromXMLNode(XmlNode AXmlNode)
        {
            base.LoadFromXMLNode(AXmlNode); //-- to load Index, params, etc.

                XmlNode xNodeIP = AXmlNode.SelectSingleNode(TIBNTStrings.xn_IPList);

            // A missing IPList element leaves the current list as it is instead of clearing it.
            if (xNodeIP != null)
                IPList.LoadFromXMLNode(xNodeIP);
        }
    }
}
#endregion

#region TIBNTAirgateConStore
namespace FenteVo.IBNTConfig.ConnectionStore
{
    public class TIBNTAirgateConStore : TIBNTEthernetConStore
    {
        public TStrList AirGateIDList { get; protected set; }

        public TIBNTAirgateConStore()
        {
            AirGateIDList = new TStrList();
            ConType = TCommunicationType.ctAirgate;
        }

        public override void AddConnection(int AIdx, string AIP, string AID)
        {
            // The Ethernet step runs first and updates the IP list, then the ID is recorded in
            // this store's own list.
            base.AddConnection(AIdx, AIP, AID);

            UpdateConList(AirGateIDList, AID, MaxItems);
        }

        public override void SaveToXMLNode(XmlNode AXmlNode)
        {
            base.SaveToXMLNode(AXmlNode);   //-- Index and IPList

            XmlNode xNodeID = AXmlNode.OwnerDocument.CreateElement(TIBNTStrings.xn_AgIDList);
            AXmlNode.AppendChild(xNodeID);
            AirGateIDList.SaveToXMLNode(xNodeID);
        }

        public override void LoadFromXMLNode(XmlNode AXmlNode)
        {
            base.LoadFromXMLNode(AXmlNode); //-- Index and IPList

            XmlNode xNodeID = AXmlNode.SelectSingleNode(TIBNTStrings.xn_AgIDList);

            // As with the IP list, a missing element keeps the current IDs.
            if (xNodeID != null)
                AirGateIDList.LoadFromXMLNode(xNodeID);
        }
    }
}
#endregion

#region TIBNTConnStoreList
namespace FenteVo.IBNTConfig.ConnectionStore
{
    /// <summary>
    /// IBNTSettings.xml: Settings/StartWnd/ConnectionList (attributes version and connection, the
    /// last used type) holding one Connection element per store.
    /// </summary>
    public class TIBNTConnStoreList
    {
        private const int FileVersion = 1;

        // indexed by TCommunicationType (ctDirect 0, ctEthernet 1, ctAirgate 2)
        private readonly TIBNTCustomConStore[] FStores =
            { new TIBNTDirectConStore(), new TIBNTEthernetConStore(), new TIBNTAirgateConStore() };

        /// <summary>
        /// Written as the connection attribute. It holds the enum's zero value until
        /// StoreConnection or a load sets it.
        /// </summary>
        public TCommunicationType ActiveConnType { get; set; }

        public TIBNTDirectConStore GetDirectConnStore()
        {
            return (TIBNTDirectConStore)FStores[(int)TCommunicationType.ctDirect];
        }

        public TIBNTEthernetConStore GetEthernetConnStore()
        {
            return (TIBNTEthernetConStore)FStores[(int)TCommunicationType.ctEthernet];
        }

        public TIBNTAirgateConStore GetAirgateConnStore()
        {
            return (TIBNTAirgateConStore)FStores[(int)TCommunicationType.ctAirgate];
        }

        /// <summary>
        /// Marks AType as last used and forwards the call to that store. A value outside the array
        /// range throws after ActiveConnType has already changed.
        /// </summary>
        public void StoreConnection(TCommunicationType AType, int AIdx, string AIP, string AID)
        {
            ActiveConnType = AType;
            FStores[(int)AType].AddConnection(AIdx, AIP, AID);
        }

        public bool SaveToFile(string AXMLFileName)
        {
            XmlDocument doc = new XmlDocument();
            // Store elements are appended in array order under Settings/StartWnd/ConnectionList.
            XmlNode xNodeList = TUtils.XmlGeneratePathElements(doc, null,
                TIBNTStrings.xn_Setings + "/" + TIBNTStrings.xn_StartWnd + "/" + TIBNTStrings.xn_ConnectionList);
            TUtils.XmlNodeAddAttr(xNodeList, TIBNTStrings.xa_version, FileVersion.ToString());
            // ConTypeToStr runs outside the try, so an unknown ActiveConnType throws instead of
            // returning false.
            TUtils.XmlNodeAddAttr(xNodeList, TIBNTStrings.xa_connection, TIBNTCustomConStore.ConTypeToStr(ActiveConnType));

            foreach (TIBNTCustomConStore lStore in FStores)
            {
                XmlNode xNodeCon = doc.CreateElement(TIBNTStrings.xn_Connection);
                xNodeList.AppendChild(xNodeCon);
                lStore.SaveToXMLNode(xNodeCon);
            }

            // Only writing the file is guarded, and a failure there returns false.
            try
            {
                doc.Save(AXMLFileName);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// An unreadable file or unknown type name returns false; the stores read so far keep
        /// their new contents.
        /// </summary>
        public bool LoadFromFile(string AXMLFileName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(AXMLFileName);

                XmlNode xNodeList = doc.SelectSingleNode("/" + TIBNTStrings.xn_Setings + "/" +
                    TIBNTStrings.xn_StartWnd + "/" + TIBNTStrings.xn_ConnectionList);

                string lType = "";
                // If the attribute is absent, ActiveConnType keeps its current value. A missing
                // ConnectionList element leads to an exception at SelectNodes, which the catch
                // below turns into false.
                if (TUtils.XmlNodeGetAttrValue(xNodeList, TIBNTStrings.xa_connection, ref lType))
                    ActiveConnType = TIBNTCustomConStore.StrToConType(lType);

                foreach (XmlNode xn in xNodeList.SelectNodes(TIBNTStrings.xn_Connection))
                {
                    // Each Connection element goes to the store named by its type attribute, and
                    // elements without one are skipped. Two elements of the same type both load
                    // into the same store, the later one last.
                    if (TUtils.XmlNodeGetAttrValue(xn, TIBNTStrings.xa_type, ref lType))
                        FStores[(int)TIBNTCustomConStore.StrToConType(lType)].LoadFromXMLNode(xn);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }
    }
}
#endregion
