/*
 * Builds raw device buffers for the log and network lists and checks the texts they yield. It also
 * tests address parsing with a default port and the fallbacks of the string list.
 */
using System.Linq;
using System.Text;
using FenteVo.IBNTConfig.Configuration;
using FenteVo.IBNTConfig.Utils;
using Xunit;

namespace FenteVo.IBNTConfig.Tests
{
  public class RulesTests
  {
    /// <summary>
    /// Record layout: little-endian year, then month, day, hour, minute and second bytes, two bytes
    /// 1 and 0, the ASCII message and a zero terminator.
    /// </summary>
    static byte[] LogRecord(int AYear, byte AMonth, byte ADay, byte AHour, byte AMin, byte ASec, string AMsg)
    {
      return new byte[] { (byte)AYear, (byte)(AYear >> 8), AMonth, ADay, AHour, AMin, ASec, 1, 0 }
        .Concat(Encoding.ASCII.GetBytes(AMsg)).Concat(new byte[] { 0 }).ToArray();
    }

    [Fact]
    public void LogListGivesOneLinePerRecord()
    {
      byte[] lBuf = new byte[] { 2, 0 }.Concat(LogRecord(2024, 3, 7, 9, 5, 1, "Boot"))
        .Concat(LogRecord(2025, 12, 31, 23, 59, 58, "Link down")).ToArray();
      // Each record becomes day.month.year, time and a (GMT) tag with zero-padded fields, then the
      // message, and every line ends with CRLF, the last one included.
      Assert.Equal("07.03.2024, 09:05:01(GMT) - Boot\r\n31.12.2025, 23:59:58(GMT) - Link down\r\n",
        new TIBNTLogList(lBuf).GetText());
    }

    /// <summary>
    /// Entry layout: the name zero-padded to 17 bytes, the ID as four bytes in host byte order,
    /// then one flags byte.
    /// </summary>
    static byte[] NetEntry(string AName, uint AID, byte AFlags)
    {
      byte[] lName = new byte[17];
      Encoding.ASCII.GetBytes(AName).CopyTo(lName, 0);
      return lName.Concat(System.BitConverter.GetBytes(AID)).Concat(new byte[] { AFlags }).ToArray();
    }

    [Fact]
    public void NetListGivesNamesIdsAndTechnologies()
    {
      TIBNTNetList lList = new TIBNTNetList(new byte[] { 2 }.Concat(NetEntry("Alpha", 23001, 3))
        .Concat(NetEntry("Beta", 23002, 2)).ToArray());
      // Flags 3 give both technologies and flags 2 only 3G, so bit 0 stands for 2G and bit 1 for
      // 3G.
      Assert.Equal(new[] { "Alpha(2G, 3G)", "Beta(3G)" }, lList.Select(i => i.GetFullText()));
      Assert.Equal(new uint[] { 23001, 23002 }, lList.Select(i => i.ID));
    }

    [Fact]
    public void GetIPAndPortTakesDefaultsAndRefusesBadAddresses()
    {
      string lIP = "";
      int lPort = 0;
      Assert.True(TUtils.GetIPAndPort(" 127.0.0.1 ", ref lIP, ref lPort, 23));
      Assert.Equal("127.0.0.1", lIP);
      Assert.Equal(23, lPort);
      Assert.True(TUtils.GetIPAndPort("host:8080", ref lIP, ref lPort, 23));
      Assert.Equal(8080, lPort);
      // A port of 99999 is out of range, so the default port is used instead.
      Assert.True(TUtils.GetIPAndPort("host:99999", ref lIP, ref lPort, 44445));
      Assert.Equal(44445, lPort);
      // An empty host or a second colon makes the parse fail.
      Assert.False(TUtils.GetIPAndPort(" :80", ref lIP, ref lPort, 23));
      Assert.False(TUtils.GetIPAndPort("a:1:2", ref lIP, ref lPort, 23));
    }

    [Fact]
    public void StrListFallsBackForUnknownTextsAndValues()
    {
      TStrList lList = new TStrList { new TStrListItem("Off", 4), new TStrListItem("On", 5) };
      Assert.Equal(5u, lList.GetValByStr("On"));
      // Unknown text yields the first item's value, 4. An unknown value yields "Invalid Value",
      // while an empty list gives 0 and an empty string.
      Assert.Equal(4u, lList.GetValByStr("Maybe"));
      Assert.Equal("Invalid Value", lList.GetStrByVal(9));
      Assert.Equal(0u, new TStrList().GetValByStr("On"));
      Assert.Equal("", new TStrList().GetStrByVal(9));
    }
  }
}
