using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using FenteVo.IBNTConfig.Configuration.ComObjects;
using Xunit;

namespace FenteVo.IBNTConfig.Tests
{
  public class CommObjDefTests
  {
    [Fact]
    public void ShippedDefinitionParsesAndDefinesEachNumberOnce()
    {
      // The program's project copies the file beside its exe, and so beside this test.
      var LDoc = new XmlDocument();
      LDoc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IBNTCommObjDef.xml"));
      var LGroups = new List<string>();
      foreach (XmlElement LItem in LDoc.SelectNodes("/IBNT/GroupDef/Item"))
      {
        Assert.True(Convert.ToUInt32(LItem.GetAttribute("interval")) > 0);
        LGroups.Add(LItem.InnerText);
      }

      var LNums = new List<int>();
      var LTypes = new Dictionary<TCONums, TCOType>();
      foreach (XmlElement LCO in LDoc.SelectNodes("/IBNT/CommObjectList/ComObject"))
      {
        int LNum = Convert.ToUInt16(LCO.GetAttribute("num"));
        LNums.Add(LNum);
        Assert.Equal(((TCONums)LNum).ToString(), LCO.GetAttribute("name"));
        LTypes[(TCONums)LNum] = TCustomCommObj.StrToCOType(LCO.GetAttribute("type"));
        TCustomCommObj.StrToAccessType(LCO.GetAttribute("access"));
        if (LCO.HasAttribute("showas"))
          TCustomCommObj.StrToShowAs(LCO.GetAttribute("showas"));
        // A group name missing from GroupDef would make a group with no interval, never read.
        if (LCO.HasAttribute("group"))
          Assert.Contains(LCO.GetAttribute("group"), LGroups);
        foreach (XmlElement LItem in LCO.SelectNodes("StrList/Item"))
          Convert.ToUInt32(LItem.GetAttribute("value"));
      }

      Assert.Equal(Enum.GetValues(typeof(TCONums)).Cast<int>(), LNums.OrderBy(n => n));
      // The start window writes a 32-byte password; Net is read as a 32-bit value.
      Assert.Equal(TCOType.LongStr, LTypes[TCONums.AccesCodeVerify]);
      Assert.Equal(TCOType.Unsigned32, LTypes[TCONums.Net]);
    }

    [Fact]
    public void StrToCOTypeGivesEachNamesOwnType()
    {
      foreach (TCOType LType in Enum.GetValues(typeof(TCOType)))
      {
        Assert.Equal(LType.ToString(), TCustomCommObj.COTypetoStr(LType));
        Assert.Equal(LType, TCustomCommObj.StrToCOType(LType.ToString()));
      }
    }
  }
}
