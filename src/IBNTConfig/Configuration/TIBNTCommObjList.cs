/*
 * Holds the device's communication objects, built from a description XML, and moves their stored
 * values to and from a data XML. LoadDescrFromXML first reads the group definitions into the
 * shared Groups collection. It then creates one typed object per ComObject element through
 * CreateCOFromXMLNode and CreatComObjByType and attaches each object to its groups. SaveDataToXML
 * writes the values of writable, storable objects under a versioned CommObjectList element.
 * LoadDataFromXML checks that version and passes each list to LoadComObjectsDataFormNode, which
 * matches entries by number and either sends the value to the configuration or refreshes the
 * controls.
 */
using System;
using System.Xml;

namespace FenteVo.IBNTConfig.Configuration
{
	using System.Collections.Generic;
	using System.Windows;

	using FenteVo.IBNTConfig.Configuration.ComObjects;
	using FenteVo.IBNTConfig.Utils;
	using Convert = System.Convert;

	public class TIBNTCommObjList : List<TCustomIBCommObj>
    {
        /// <summary>
        /// Target for write requests when data is loaded; when it is null, loaded values only
        /// refresh the controls.
        /// </summary>
        protected TIBNTConfiguration FConfig;
        private TIBNTComObjGroups FGroups;

        //-- make it public read only
        public TIBNTComObjGroups Groups
        {
            get { return FGroups; }
        }

        public TIBNTCommObjList(TIBNTConfiguration AConfig)
            : base()
        {
            //-- Create groups as first to be able to attached to the COs
            FGroups = new TIBNTComObjGroups();

            FConfig = AConfig;
        }

        /// <summary>
        /// Linear search by object number that returns the first match or -1. Numbers are not
        /// checked for uniqueness when objects are created, so a later object with a repeated
        /// number is never found here.
        /// </summary>
        public int IndexOf(ushort ANum)
        {
            for (int i = 0; i < Count; i++ )
            {
                if (this[i].Num == ANum)
                    return i;
            }
            return -1;
        }

        // one place create comObj depens on its type on runtime
        private TCustomIBCommObj CreatComObjByType(ushort ANumber, TAccesType AAccesType, TCOType AType)
        {
            // Maps each TCOType to its class. Any other value returns null, which makes
            // CreateCOFromXMLNode fail and stops the description load.
            switch (AType)
            {
                case TCOType.Domain:
                    return new TIBNTDomainCO(ANumber, AAccesType, AType);
                case TCOType.Domain6:
                    return new TIBNTDomain6CO(ANumber, AAccesType, AType);
                case TCOType.Domain8:
                    return new TIBNTDomain8CO(ANumber, AAccesType, AType);
                case TCOType.LongStr:
                    return new TIBNTLongStrCO(ANumber, AAccesType, AType);
                case TCOType.ShortStr:
                    return new TIBNTShortStrCO(ANumber, AAccesType, AType);
                case TCOType.Signed16:
                    return new TIBNTSigned16CO(ANumber, AAccesType, AType);
                case TCOType.Signed32:
                    return new TIBNTSigned32CO(ANumber, AAccesType, AType);
                case TCOType.Signed8:
                    return new TIBNTSigned8CO(ANumber, AAccesType, AType);
                case TCOType.StrList:
                    return new TIBNTStrListCO(ANumber, AAccesType, AType);
                case TCOType.Unsigned16:
                    return new TIBNTUnsigned16CO(ANumber, AAccesType, AType);
                case TCOType.Unsigned32:
                    return new TIBNTUnsigned32CO(ANumber, AAccesType, AType);
                case TCOType.Unsigned8:
                    return new TIBNTUnsigned8CO(ANumber, AAccesType, AType);

                default: return null;
            }
        }


        /// <summary>
        /// Clearing empties only the object list. Groups keeps its earlier groups and members, and
        /// a reload reuses groups that have the same names.
        /// </summary>
        public bool LoadDescrFromXML(string AXMLFileName, Boolean AInit)
        {
            // to avoid duplicite items - first clear the list
            if (AInit)
                Clear();

            try
            {
                XmlDocument doc = new XmlDocument();
                // Stops the document from fetching external resources such as DTDs while it loads.
                doc.XmlResolver = null;

                doc.Load(AXMLFileName);

                XmlElement root = doc.DocumentElement;


                // Load groups defs
                string p = "/IBNT/GroupDef";
                // The XPath is absolute from the document root. If GroupDef is missing, the null
                // node makes LoadGroupsFromNode throw, and the catch below returns false.
                XmlNode GroupDefRoot = root.SelectSingleNode(p);
                Groups.LoadGroupsFromNode(GroupDefRoot);


                // Read all ComObjects from the list
                p = "/IBNT/CommObjectList/ComObject";
                XmlNodeList comObjectNodes = root.SelectNodes(p);

                // The first element that cannot become an object returns false, but objects
                // created before it stay in the list.
                foreach (XmlNode xn in comObjectNodes)
                {
                    // Read one ComObject
                    if (!CreateCOFromXMLNode(xn))
                        return false;
                }
                return true;
            }
            catch
            {
            }
            // Any exception ends here with false, such as a missing file, malformed XML or an
            // attribute that fails to convert.
            return false;
        }

        private bool CreateCOFromXMLNode(XmlNode AXmlNode)
        {
            // These are the values used for attributes the element leaves out.
            ushort num = 0;
            int reqSpace = 0;
            TAccesType accessType = TAccesType.Read;
            TCOType type = TCOType.Unsigned16;
            TShowAs showAs = TShowAs.def;
            String name = "";
            String defValue = "";
            String group = "";
            int supportFrom = 0;
            int supportTo = -1;
            Boolean storable = true;    //-- if not found the Storable attribute on ComObject, default value assigned is True

            TCustomIBCommObj tmpCO = null;

            // Conversions throw on bad text; for example, a num of "70000" overflows ushort. The
            // exception leaves the object uncreated and reaches the catch in LoadDescrFromXML.
            // Attributes with other names are ignored.
            foreach (XmlNode xa in AXmlNode.Attributes)
            {
                if (xa.Name == TIBNTStrings.xa_num)
                    num = Convert.ToUInt16(xa.Value);

                else if (xa.Name == TIBNTStrings.xa_name)
                    name = xa.Value;

                else if (xa.Name == TIBNTStrings.xa_type)
                    type = TCustomCommObj.StrToCOType(xa.Value);

                else if (xa.Name == TIBNTStrings.xa_access)
                    accessType = TCustomCommObj.StrToAccessType(xa.Value);

                else if (xa.Name == TIBNTStrings.xa_default)
                    defValue = xa.Value;

                else if (xa.Name == TIBNTStrings.xa_group)
                    group = xa.Value;

                else if (xa.Name == TIBNTStrings.xa_showas)
                    showAs = TCustomCommObj.StrToShowAs(xa.Value);
                
                else if (xa.Name == TIBNTStrings.xa_reqspace)
                    reqSpace = Convert.ToInt32(xa.Value);

                else if (xa.Name == TIBNTStrings.xa_supportfrom)
                    supportFrom = Convert.ToInt32(xa.Value);
                
                else if (xa.Name == TIBNTStrings.xa_supportto)
                    supportTo = Convert.ToInt32(xa.Value);

                else if (xa.Name == TIBNTStrings.xa_storable)
                    storable = Convert.ToBoolean(xa.Value);
            }

            tmpCO = CreatComObjByType(num, accessType, type);

            if (tmpCO == null)
                return false;

            tmpCO.Name = name;
            tmpCO.SetDefaultDataFromString(defValue);
            tmpCO.InitToDefault();

            // ShowAs is assigned only for an explicit value, so an object without the attribute
            // keeps the ShowAs it was constructed with.
            if (showAs != TShowAs.def)
                tmpCO.ShowAs = showAs;

            tmpCO.UntypedDataLen = reqSpace;
            tmpCO.SupportFrom = supportFrom;
            tmpCO.SupportTo = supportTo;
            tmpCO.Storable = storable;

            if (AXmlNode.HasChildNodes)
            {
                foreach (XmlNode px in AXmlNode.ChildNodes)
                {
                    if (px.Name == TIBNTStrings.xn_StrList)
                    {
                        // GetStringListFromNode returns null for an element with no items, so
                        // StrList is set to null rather than to an empty list.
                        tmpCO.StrList = GetStringListFromNode(px);
                    }

                    else if (px.Name == TIBNTStrings.xn_Descr)
                    {
                        tmpCO.Description = TUtils.XmlGetNodeText(px);
                    }
                    else if (px.Name == TIBNTStrings.xn_Groups)
                    {
                        //-- Read groups info - to which group does it belongs
                        Groups.AddComOBjToGroupByNode(px, tmpCO);
                    }
                }
            }
            // Marks the value as not yet read from the device.
            tmpCO.IsValueValid = false;
            Add(tmpCO);
            // Membership can come from both the Groups child and the group attribute. If both name
            // the same group, AddComObj ignores the second add.
            FGroups.AddToGroup(tmpCO, group);
            return true;
        }

        private TStrList GetStringListFromNode(XmlNode AXmlNode)
        {
            TStrList res = new TStrList();
            res.LoadFromXMLNode(AXmlNode);
            if (res.Count > 0)
                return res;
            return null;
        }

        private bool CreateXMLComObjDataNodes(XmlNode AXMLNode)
        {
            XmlNode se;

            foreach (TCustomIBCommObj co in this)
            {
                if (co.AccesType == TAccesType.ReadWrite && co.Storable) // do not store read only values/comobj
                {
                    // Only read-write, storable objects produce a ComObject element, and every
                    // other object is left out of the file. The method always returns true.
                    se = AXMLNode.OwnerDocument.CreateElement(TIBNTStrings.xn_ComObject);
                    AXMLNode.AppendChild(se);
                    co.SaveDataToXmlNode(se);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds IBNT/CommObjectList with a version attribute taken from TIBNTConst.DataVersion
        /// and one ComObject child per saved object, then writes it. Only a failed save returns
        /// false, and an empty list still yields a file.
        /// </summary>
        public bool SaveDataToXML(String AXMLFileName)
        {

            bool res = false;

            // (1) Create XML document
            XmlDocument doc = new XmlDocument();


            // (2) Create root node and add it to document
            XmlNode root = doc.CreateElement(TIBNTStrings.xn_IBNT);
            doc.AppendChild(root);

            // (3) Create child node and add it to root node, then fill all controlers
            XmlNode commObjListNode = doc.CreateElement(TIBNTStrings.xn_CommObjectList);
            root.AppendChild(commObjListNode);

            // (4) Create row with version
            TUtils.XmlNodeAddAttr(commObjListNode, TIBNTStrings.xa_version, TIBNTConst.DataVersion.ToString());
           

            // (5) Fill all controlers one by one
            if (CreateXMLComObjDataNodes(commObjListNode))
            {
                // (6) Save document to file
                try
                {
                    doc.Save(AXMLFileName);
                    res = true;
                }
                catch
                {
                }
            }

            return res;
        }

        public TLoadCODataResult LoadDataFromXML(String AXMLFileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            try
            {
                doc.Load(AXMLFileName);
            }
            catch
            {
                // A missing file or malformed XML is reported as InvalidFileFormat before any
                // object is touched.
                return TLoadCODataResult.InvalidFileFormat;
            }

            XmlElement root = doc.DocumentElement;

            // Read all ComObjects from the list
            // Each CommObjectList node is checked on its own, and an error in any of them stops
            // the load even if objects were already loaded and sent.
            XmlNodeList commObjListNodes = root.SelectNodes("/IBNT/CommObjectList");

            // Counts the objects updated across all CommObjectList elements. A file with no such
            // element, or with only unmatched entries, ends as NoComObjects.
            uint cnt = 0;
            //-- There shall be only one 'CommObjectList' node! 
            foreach (XmlNode xn in commObjListNodes)
            {
                Boolean versionFound = false;
                //-- Read out the file version
                foreach (XmlNode xa in xn.Attributes)
                {
                    if (xa.Name == TIBNTStrings.xa_version)
                    {
                        versionFound = true;

                        //-- if version messmatch, return error code
                        uint verNum = 0;

                        // A version that is not an unsigned number gives VersionMismatch, and any
                        // version above DataVersion gives UnsupportedVersion. Versions equal to or
                        // below DataVersion are loaded.
                        try // check if valid version is found
                        {
                            verNum = System.Convert.ToUInt32(xa.Value);
                        }
                        catch
                        {
                            return TLoadCODataResult.VersionMismatch;
                        }

                        if (verNum > TIBNTConst.DataVersion)
                            return TLoadCODataResult.UnsupportedVersion;

                        //-- Version is o.k. -> Load the Comobject node
                        cnt += LoadComObjectsDataFormNode(xn, verNum);
                    }
                }
                // A list element without a version attribute stops the load with MissingVersion,
                // even if earlier lists were already applied and sent.
                if (!versionFound)
                    return TLoadCODataResult.MissingVersion;
            }

            if (cnt > 0)
                return TLoadCODataResult.OK;
            else
                return TLoadCODataResult.NoComObjects;

        }

        //-- return number of processed/updated Comobject nodes
        public uint LoadComObjectsDataFormNode(XmlNode ANode, uint AVersion)
        {
            uint result = 0;

            // Repeats the caller's version check, so a direct call with a newer version loads
            // nothing and returns 0.
            if (AVersion > TIBNTConst.DataVersion)
                return result;                   // loading of xml data file >000> not supported yet

            //-- Read all ComObject nodes
            XmlNodeList comObjectNodes;

            try
            {
                // Selects only the direct ComObject children of this list element.
                comObjectNodes = ANode.SelectNodes(TIBNTStrings.xn_ComObject);
            }
            catch
            {
                return result;
            }
 
            // First check if such Comobject node already exist
            foreach (XmlNode xn in comObjectNodes)
            {
                ushort nodeNum = 0;
                Boolean numAttrValid = false;
 
                foreach (XmlNode xa in xn.Attributes)
                {
                    if (xa.Name == TIBNTStrings.xa_num)
                    {
                        try
                        {
                            nodeNum = System.Convert.ToUInt16(xa.Value);
                            numAttrValid = true;
                        }
                        catch
                        { 
                        }
                    }
                }

                // Entries are skipped and not counted when num cannot be parsed, when the number
                // is not in the list, or when the object is not storable. Unlike saving, loading
                // does not check the access type.
                if (numAttrValid)
                {
                    int listIdx = IndexOf(nodeNum);

                    if (listIdx != -1)
                    {
                        //-- Node Comobject exist
                        TCustomIBCommObj comObj = this[listIdx];

                        //-- Load only storable ComObjects!
                        if (comObj.Storable)
                        {
                            //read data from Node
                            comObj.LoadDataFromXmlNode(xn);
                            // The count is raised before the value is sent to the configuration or
                            // shown in the controls.
                            result++;
                            if (FConfig != null)    //-- Transfer to Config only if Config exist (not in wizard)
                                FConfig.CreateRequestAndSend(TAccesType.Write, comObj, comObj.Data);
                            else
                                comObj.UpdateList.UpdateControls();

                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Load Default ComObject values to all ComObjects
        /// </summary>
        public void InitCommObjs()
        {
            // Resets every object to its default and marks it as not read from the device. Groups
            // and list membership stay unchanged.
            foreach (TCustomIBCommObj co in this)
            {
                co.IsValueValid = false;    //initialized (not loaded from device)
                co.InitToDefault();
            }
        }
    }
}
