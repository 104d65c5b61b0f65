// Stands in for the InteliComServer COM server (InteliComServer.dll, CLSID
// {BDA27DF9-BE9F-4BD1-B130-CCD4287F1AD9}) and the IB-NT module behind it, which cannot be had here.
// A plain in-memory module: written values are kept and read back, unwritten objects read as zeros.
// Its SIM starts locked: SimPinStat reads 1 (PIN required) until a PIN is written to UnlockSIM.
// Results come as IInteliComServerMainEvents calls on the advised sink, from the server's own
// thread, found by name on the sink's interface as IDispatch would (the interface is declared in
// the program, which this assembly cannot reference).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace InteliComServer
{
  public class InteliComServerMain
  {
    // TCONums (src/IBNTConfig/Configuration/ComObjects/TCommObjectsEnumerations.cs)
    private const int AccesCodeVerify = 1, AccesCodeChange = 2, SimPinStat = 58, UnlockSIM = 59, GSMUpdateFW = 83;
    // SimPinStat values (src/IBNTConfig/IBNTCommObjDef.xml)
    private const byte PinReady = 0, PinRequired = 1;
    // ResultCodes, ErrorCodes, StateCodes (src/ReturnCode.cs)
    private const int rcOK = 0, rcAlreadyConnected = 1, rcAlreadyDisconnected = 2, rcInvalidCOM = 3,
      rcNoAddress = 8, rcResolveError = 9;
    private const int ecOK = 0, ecNoConnection = 16, ecBadPassword = 105;
    private const int scDisconnected = 0, scConnected = 1;
    // TCellularError.GSMU_E_OK (src/IBNTConfig/Communication/TCellularError.cs)
    private const byte GSMU_E_OK = 1;
    // TCommunicationType.ctDirect (src/Communication/InteliComServer/Connector.cs)
    private const int ctDirect = 0;
    // TIBNTConst.StartGSMUpdateFW (src/IBNTConfig/TIBNTConst.cs): written to GSMUpdateFW to start
    // a cellular module update
    private const uint StartGSMUpdate = 0x87654321u;

    private readonly Dictionary<int, byte[]> FValues = new Dictionary<int, byte[]>();
    private readonly BlockingCollection<Action> FEvents = new BlockingCollection<Action>();
    private object FSink;
    private volatile bool FConnected;
    private bool FGSMUpdateStarted;
    private byte FSimPinStat = PinRequired;

    /// <summary>
    /// The data of the last read, valid when its OnReadCommObjResult reported OK.
    /// </summary>
    public byte[] ReadData { get; private set; }

    public InteliComServerMain()
    {
      new Thread(() => { foreach (Action LEvent in FEvents.GetConsumingEnumerable()) LEvent(); }) { IsBackground = true }.Start();
    }

    public void Advise(object ASink)
    {
      FSink = ASink;
    }

    /// <summary>
    /// The stand-in module answers at once, so there is no time limit to keep.
    /// </summary>
    public void SetTimeouts(int AAccessTimeout, int AComTimeout, int AComMaxRepeat, int AConnectionMaxRepeat)
    {
    }

    /// <summary>
    /// Checks the parameters and returns a ResultCodes value; on OK the connection completes on the
    /// server's thread: OnConnectionState(Connected) and OnOpenConnection(OK), or, when the address
    /// does not resolve, OnOpenConnection(ResolveError).
    /// </summary>
    public int OpenConnection(int AType, int ACOM, string AAddress, int APort, string AAirGateIdent)
    {
      if (FConnected)
        return rcAlreadyConnected;
      if (AType == ctDirect)
      {
        if (!SerialPort.GetPortNames().Contains("COM" + ACOM))
          return rcInvalidCOM;
      }
      else if (string.IsNullOrEmpty(AAddress))
        return rcNoAddress;

      FEvents.Add(() =>
      {
        if (AType != ctDirect)
        {
          try
          {
            Dns.GetHostAddresses(AAddress);
          }
          catch (Exception)
          {
            Raise("OnOpenConnection", rcResolveError);
            return;
          }
        }
        FConnected = true;
        Raise("OnConnectionState", scConnected);
        Raise("OnOpenConnection", rcOK);
      });
      return rcOK;
    }

    public int CloseConnection()
    {
      if (!FConnected)
        return rcAlreadyDisconnected;
      FConnected = false;
      FEvents.Add(() =>
      {
        Raise("OnConnectionState", scDisconnected);
        Raise("OnCloseConnection", rcOK);
      });
      return rcOK;
    }

    /// <summary>
    /// Answers with OnReadCommObjResult; the value, fitted to ALen bytes, is then in ReadData.
    /// </summary>
    public void ReadCommObj(int ANum, int ALen)
    {
      Answer("OnReadCommObjResult", () =>
      {
        byte[] LData = new byte[ALen];
        byte[] LValue;
        if ((ANum == GSMUpdateFW) && FGSMUpdateStarted)
          LData[0] = GSMU_E_OK;
        else if (ANum == SimPinStat)
          LData[0] = FSimPinStat;
        else if (FValues.TryGetValue(ANum, out LValue))
          Array.Copy(LValue, LData, Math.Min(ALen, LValue.Length));
        ReadData = LData;
        return ecOK;
      });
    }

    /// <summary>
    /// Answers with OnWriteCommObjResult. AccesCodeVerify is checked against the password last
    /// written to AccesCodeChange; a PIN written to UnlockSIM unlocks the SIM; GSMUpdateFW takes the
    /// start value and the update blocks.
    /// </summary>
    public void WriteCommObj(int ANum, byte[] AData)
    {
      byte[] LData = (byte[])AData.Clone();
      Answer("OnWriteCommObjResult", () =>
      {
        byte[] LPassword;
        switch (ANum)
        {
          case AccesCodeVerify:
            FValues.TryGetValue(AccesCodeChange, out LPassword);
            return (AsPassword(LData) == AsPassword(LPassword)) ? ecOK : ecBadPassword;
          case UnlockSIM:
            FSimPinStat = PinReady;
            break;
          case GSMUpdateFW:
            FGSMUpdateStarted |= (LData.Length == 4) && (BitConverter.ToUInt32(LData, 0) == StartGSMUpdate);
            return ecOK;
        }
        FValues[ANum] = LData;
        return ecOK;
      });
    }

    private static string AsPassword(byte[] AData)
    {
      return (AData == null) ? "" : Encoding.ASCII.GetString(AData).Split('\0')[0];
    }

    private void Answer(string AEvent, Func<int> AWork)
    {
      FEvents.Add(() => Raise(AEvent, FConnected ? AWork() : ecNoConnection));
    }

    private void Raise(string AEvent, int AResult)
    {
      Type LIntf = FSink.GetType().GetInterface("IInteliComServerMainEvents");
      LIntf.GetMethod(AEvent).Invoke(FSink, new object[] { AResult });
    }
  }
}
