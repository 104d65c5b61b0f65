/*
 * Maps display texts to numeric values for list-style communication objects and stores the pairs
 * as XML. Lookups scan the items in order, so the first match wins when texts or values repeat.
 * The value-by-text and text-by-value lookups fall back to defaults instead of failing, while the
 * item and index lookups return null or -1.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using FenteVo.IBNTConfig.Utils;

namespace FenteVo.IBNTConfig.Configuration
{
    public class TStrListItem
    {
        public string Text { get; set; }
        public uint Value { get; set; }

        public TStrListItem()
        {
        }
        
        public TStrListItem(string AText, uint AValue)
        {
            Text = AText;
            Value = AValue;
        }
        public override string ToString()
        {
            // Controls that display items through ToString show the text.
            return Text;
        }
    }

    public class TStrList : List<TStrListItem>
    {

        public uint GetValByStr(string AStr)
        {
            foreach (TStrListItem lItem in this)
            {
                if (lItem.Text == AStr)
                    return lItem.Value;
            }
            // An unknown text yields the first item's value, or 0 for an empty list, so a miss
            // looks like a match.
            if (Count > 0)
                return this[0].Value;
            else
                return 0;
        }

        public string GetStrByVal(uint AVal)
        {
            foreach (TStrListItem lItem in this)
            {
                if (lItem.Value == AVal)
                    return lItem.Text;
            }
            // An unmatched value shows TIBNTStrings.strErrorValue when the list has items, but an
            // empty string when the list is empty.
            if (Count > 0)
                return TIBNTStrings.strErrorValue;
            else
                return "";
        }
        
        public TStrListItem GetItemByVal(uint AVal)
        {
            foreach (TStrListItem lItem in this)
            {
                if (lItem.Value == AVal)
                    return lItem;
            }
            return null;
        }

        public TStrListItem GetItemByStr(string AStr)
        {
            foreach (TStrListItem lItem in this)
            {
                if (lItem.Text == AStr)
                    return lItem;
            }
            return null;
        }

        /// <summary>
        /// searche item in items and returns its index
        /// </summary>
        /// <param name="AStr">, for which item index is searched</param>
        /// <returns>its index</returns>
        public int GetItemIndexByStr(string AStr)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Text == AStr)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// searche item in items and returns its index
        /// </summary>
        /// <param name="AVal">, for which item index is searched</param>
        /// <returns>its index</returns>
        public int GetItemIndexByVal(uint AVal)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Value == AVal)
                    return i;
            }
            return -1;
        }

        public void SaveToXMLNode(XmlNode AXmlNode)
        {
            XmlDocument lXmlDoc = AXmlNode.OwnerDocument;

            // RemoveAll drops the node's existing children and attributes, so the node ends up
            // holding only the item elements.
            AXmlNode.RemoveAll();

            foreach (TStrListItem lItem in this)
            {
                XmlNode lDdlItem = lXmlDoc.CreateElement(TIBNTStrings.xn_Item);
                // Each item becomes an element with the value as an attribute and the text as
                // content; LoadFromXMLNode reads this layout back.
                TUtils.XmlNodeAddAttr(lDdlItem, TIBNTStrings.xa_value, lItem.Value.ToString());
                lDdlItem.InnerText = lItem.Text;
                AXmlNode.AppendChild(lDdlItem);
            }
        }

        public void LoadFromXMLNode(XmlNode AXmlNode)
        {
            // Loading replaces the whole list, and child nodes with other names are ignored.
            Clear();
            foreach (XmlNode lNode in AXmlNode.ChildNodes)
            {
                if (lNode.Name == TIBNTStrings.xn_Item)
                {
                    TStrListItem lDdlVal = new TStrListItem();
                    // Items without a value attribute keep 0. Convert.ToUInt32 throws on
                    // non-numeric or negative text.
                    lDdlVal.Value = 0;
                    foreach (XmlAttribute lAttr in lNode.Attributes)
                    {
                        if (lAttr.Name == TIBNTStrings.xa_value)
                        {
                            lDdlVal.Value = Convert.ToUInt32(lAttr.Value);
                        }
                    }
                    lDdlVal.Text = TUtils.XmlGetNodeText(lNode);
                    this.Add(lDdlVal);
                }
            }
        }

    }
}
