/*
 * Groups communication objects under names and gives each group a counter that turns elapsed
 * periods into signals. TIBNTComObjGroups creates groups by name on first use and fills them from
 * XML. LoadGroupsFromNode defines the groups and their intervals, and AddComOBjToGroupByNode and
 * AddToGroup then put objects into them. An empty name never becomes a group, and an object
 * appears at most once within one group.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace FenteVo.IBNTConfig.Configuration
{
	using System.Collections.Generic;
	
	using FenteVo.IBNTConfig.Configuration.ComObjects;
	using FenteVo.IBNTConfig.Utils;
	using Convert = System.Convert;

    #region ComObjGroup
    public class TIBNTComObjGroup : List<TCustomIBCommObj>
    {
        /// <summary>
        /// Period accumulated since the last signal; it is set back to 0 each time the group
        /// signals.
        /// </summary>
        private uint PeriodCounter;

        /// <summary>
        /// Counts how many times SignalPeriod has returned true; nothing here resets it.
        /// </summary>
        public uint SignaledCount;

        public string Name;

        /// <summary>
        /// Threshold in the same units as the APeriod values passed to SignalPeriod; 0 disables
        /// signalling.
        /// </summary>
        public uint Interval;

        /// <summary>
        /// Adds APeriod to the counter and returns true once the sum reaches Interval, then
        /// restarts from 0 and drops any excess. Example: Interval 1000 with steps of 300 gives
        /// 300, 600 and 900 (false), then 1200 (true, counter back to 0). A zero Interval or zero
        /// period returns false and leaves the counter as it is.
        /// </summary>
        public Boolean SignalPeriod(uint APeriod)
        {
            if ( (Interval == 0) || (APeriod == 0))
                return false;

            PeriodCounter += APeriod;
            Boolean Result = PeriodCounter >= Interval;
            if (Result)
            {
                SignaledCount++;
                PeriodCounter = 0;
            }
            return Result;
        }

        public TIBNTComObjGroup(string AName)
        {
            Name = AName;
            PeriodCounter = 0; 
        }

        public bool AddComObj(TCustomIBCommObj AComObj)
        {
            bool res = true;

            //-- Add only if not exist yet in list
            if (IndexOf(AComObj) < 0)
                Add(AComObj);
            else
                res = false;

            return res;
        }
    }
    #endregion

    #region ComObjGroups
    public class TIBNTComObjGroups : List<TIBNTComObjGroup>
    {
        public TIBNTComObjGroups():
            base()
        {
        }

        /// <summary>
        /// Finds the group by name, creating and appending it when it is missing, then adds the
        /// object. Repeating the call with the same object and name changes nothing.
        /// </summary>
        public void AddToGroup(TCustomIBCommObj AComObj, string AName)
        {
            //-- If AName is empty is it not assigned to any group!
            if (AName != "")
            {
                TIBNTComObjGroup group;
                group = GetGroupByName(AName);

                if (group == null)
                {
                    group = new TIBNTComObjGroup(AName);
                    Add(group);
                }
                //-- Group cannot be NULL, we did not use the return value of AddToGroup
                group.AddComObj(AComObj);
            }
        }

        //-- Add group identified by the name, if the group already exist, previous is returned
        public TIBNTComObjGroup AddGroup(string AName)
        {
            TIBNTComObjGroup lGroup = null;

            // An empty name returns null and creates nothing, which lets LoadGroupsFromNode skip
            // unnamed items.
            if (AName != "")
            {
                lGroup = GetGroupByName(AName);

                if (lGroup == null)
                {
                    TIBNTComObjGroup group = new TIBNTComObjGroup(AName);
                    Add(group);
                    lGroup = group;
                }
            }
            return lGroup;
        }

        //-- Remove the group identified by the name
        public void RemoveGroup(string AName)
        {
            TIBNTComObjGroup group = GetGroupByName(AName);
            if (group != null)
                Remove(group);
        }

        /// <summary>
        /// Linear search using ordinal, case-sensitive string equality. It returns the first match,
        /// or null for an empty or unknown name.
        /// </summary>
        public TIBNTComObjGroup GetGroupByName(string AName)
        {
            if (AName != "")
            {
                foreach (TIBNTComObjGroup g in this)
                {
                    //-- find the group by name
                    if (g.Name == AName)
                    {
                        return g;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each Item child defines a group named by its text. An existing group of that name is
        /// reused and its interval is overwritten.
        /// </summary>
        public void LoadGroupsFromNode(XmlNode AXmlNode)
        {
            foreach (XmlNode px in AXmlNode.ChildNodes)
            {
                if (px.Name == TIBNTStrings.xn_Item)
                {
                    TIBNTComObjGroup g;
                    g = AddGroup(TUtils.XmlGetNodeText(px));

                    if (g != null)
                    {
                        foreach (XmlNode xa in px.Attributes)
                        {
                            if (xa.Name == TIBNTStrings.xa_interval)
                            {
                                try
                                {
                                    g.Interval = Convert.ToUInt32(xa.Value);
                                }
                                catch
                                {
                                    // Text that is not a valid unsigned 32-bit number sets 0,
                                    // which SignalPeriod treats as never firing.
                                    g.Interval = 0;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void AddComOBjToGroupByNode(XmlNode AXmlNode, TCustomIBCommObj AComObj)
        {
            foreach (XmlNode px in AXmlNode.ChildNodes)
            {
                if (px.Name == TIBNTStrings.xn_Item)
                {
                    TIBNTComObjGroup g;
                    // Only groups that are already defined are used and unknown names are ignored,
                    // so group definitions must be loaded before objects are assigned.
                    g = GetGroupByName(TUtils.XmlGetNodeText(px));
                    if (g != null)
                    {
                        g.AddComObj(AComObj);
                    }
                }
            }
        }
    }
    #endregion
}
