/*
 * Known error and result codes map to fixed texts, and a value with no text comes back as its
 * decimal number.
 */
using Xunit;

namespace FenteVo.IBNTConfig.Tests
{
  public class MessageTests
  {
    [Fact]
    public void CodesGiveTheirTextsAndUnknownValuesTheirNumber()
    {
      Assert.Equal("Communication timeout", ECM.GetMsgByEC(ErrorCodes.Timeout));
      Assert.Equal("First communication", ECM.GetMsgByEC(ErrorCodes.First));
      Assert.Equal("151", ECM.GetMsgByEC((ErrorCodes)151));
      Assert.Equal("COM port open error (serial port in use?)", RCM.GetMsgByRC(ResultCodes.OpenCOMError));
      Assert.Equal("99", RCM.GetMsgByRC((ResultCodes)99));
    }
  }
}
