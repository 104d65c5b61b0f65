using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FenteVo.Communication.InteliComServer;
using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig.Communication
{
  /// <summary>
  /// The link to the InteliComServer. One worker thread sends the queued requests one at a time,
  /// the firmware queue before the ordinary one, and waits for each result event at most
  /// CommTimeout. Finished requests go to the processed queue and are announced by AsynchrFn.
  /// </summary>
  public class TIBNTCommunication : InteliComServer.IInteliComServerMainEvents
  {
    private readonly InteliComServer.InteliComServerMain FServer;
    private readonly object FLock = new object();
    private readonly Queue<TCustomRequest> FQueue = new Queue<TCustomRequest>();
    private readonly Queue<TCustomRequest> FFWQueue = new Queue<TCustomRequest>();
    private readonly Queue<TCustomRequest> FProcessedQueue = new Queue<TCustomRequest>();
    private readonly AutoResetEvent FAnswered = new AutoResetEvent(false);
    private int FAnswer;
    private TCustomRequest FCurrent;
    private bool FCloseReq;
    private TQueueThreadState FState;
    private ResultDelegate FOnOpen;
    private ResultDelegate FOnClose;

    public bool Registered { get; private set; }
    public AsynchrFnDel AsynchrFn { get; set; }
    public TCommunicationType CommunicationType { get; set; }
    public int COM { get; set; }
    public string IBAddress { get; set; }
    public int IBPort { get; set; }
    public string AirGateIBIdent { get; set; }
    public int ConnectionMaxRepeat { get; set; }
    public StateCodes ICSConnectionState { get; private set; }
    public bool IsFWWritingActivate { get; private set; }

    public int CommTimeout { get { return GetTimeouts()[1]; } }

    public TIBNTCommunication()
    {
      ConnectionMaxRepeat = TIBNTConst.DefaultConnectionMaxRepeat;
      try
      {
        FServer = new InteliComServer.InteliComServerMain();
        FServer.Advise(this);
        Registered = true;
      }
      catch (Exception)
      {
        Registered = false;
      }
      new Thread(ThreadProc) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Access timeout, com timeout and com max repeat of the connection type.
    /// </summary>
    private int[] GetTimeouts()
    {
      switch (CommunicationType)
      {
        case TCommunicationType.ctEthernet:
          return new int[] { TIBNTConst.DefaultIBAccessTO, TIBNTConst.DefaultIBComTO, TIBNTConst.DefaultIBComMaxRepeat };
        case TCommunicationType.ctAirgate:
          return new int[] { TIBNTConst.DefaultAirGateAccessTO, TIBNTConst.DefaultAirGateComTO, TIBNTConst.DefaultAirGateComMaxRepeat };
        default:
          return new int[] { TIBNTConst.DefaultDirectConAccessTO, TIBNTConst.DefaultDirectConComTO, TIBNTConst.DefaultDirectConMaxRepeat };
      }
    }

    public bool IsICSConencted()
    {
      return (ICSConnectionState == StateCodes.Connected) || (ICSConnectionState == StateCodes.DropoutConnected);
    }

    /// <summary>
    /// False when the server refuses the parameters; otherwise the result comes later through
    /// AOnOpen, and the end of the connection through AOnClose.
    /// </summary>
    public bool OpenConnection(ResultDelegate AOnOpen, ResultDelegate AOnClose)
    {
      int[] LTimeouts = GetTimeouts();
      FOnOpen = AOnOpen;
      FOnClose = AOnClose;
      FServer.SetTimeouts(LTimeouts[0], LTimeouts[1], LTimeouts[2], ConnectionMaxRepeat);
      return FServer.OpenConnection((int)CommunicationType, COM, IBAddress, IBPort, AirGateIBIdent) == (int)ResultCodes.OK;
    }

    /// <summary>
    /// The worker closes the connection once the queues are empty; AImmediately drops what is
    /// queued first. A terminated worker cannot, so the connection is closed here.
    /// </summary>
    public void CloseConnection(bool AImmediately)
    {
      bool LByWorker;
      lock (FLock)
      {
        if (AImmediately)
        {
          FQueue.Clear();
          FFWQueue.Clear();
        }
        LByWorker = FCloseReq = (FState != TQueueThreadState.qtsTerminated);
        Monitor.PulseAll(FLock);
      }
      if (!LByWorker && Registered)
        FServer.CloseConnection();
    }

    public void InitQueues()
    {
      lock (FLock)
      {
        FQueue.Clear();
        FFWQueue.Clear();
        FProcessedQueue.Clear();
        IsFWWritingActivate = false;
      }
    }

    public void Add(TCustomRequest ARequest)
    {
      if (ARequest == null)
        return;
      lock (FLock)
      {
        FQueue.Enqueue(ARequest);
        Monitor.PulseAll(FLock);
      }
    }

    /// <summary>
    /// Firmware requests are sent after WakeUpThread, so a whole upload is queued first.
    /// </summary>
    public void AddFW(TCustomRequest ARequest)
    {
      lock (FLock)
        FFWQueue.Enqueue(ARequest);
    }

    public void WakeUpThread()
    {
      lock (FLock)
        Monitor.PulseAll(FLock);
    }

    /// <summary>
    /// Starts the firmware mode with an empty firmware queue.
    /// </summary>
    public void InitWriteFW()
    {
      lock (FLock)
      {
        FFWQueue.Clear();
        IsFWWritingActivate = true;
      }
    }

    /// <summary>
    /// Ends the firmware mode and keeps what is queued, such as a cellular update's closing block,
    /// which is still sent.
    /// </summary>
    public void CancelWriteFW()
    {
      IsFWWritingActivate = false;
    }

    public TCustomRequest RecieveProcessedRequest()
    {
      lock (FLock)
        return (FProcessedQueue.Count > 0) ? FProcessedQueue.Dequeue() : null;
    }

    public void ClearProcessedQueue()
    {
      lock (FLock)
        FProcessedQueue.Clear();
    }

    public void WaitForFinalizeQueue()
    {
      WaitWhilePending(r => true);
    }

    public void FlushRequests(TAccesType AReqType)
    {
      WaitWhilePending(r => r.ReqType == AReqType);
    }

    private void WaitWhilePending(Func<TCustomRequest, bool> AMatch)
    {
      lock (FLock)
      {
        while ((FState != TQueueThreadState.qtsTerminated) &&
               (FFWQueue.Concat(FQueue).Any(AMatch) || ((FCurrent != null) && AMatch(FCurrent))))
          Monitor.Wait(FLock);
      }
    }

    public void TerminateComThread()
    {
      lock (FLock)
      {
        FState = TQueueThreadState.qtsTerminated;
        Monitor.PulseAll(FLock);
      }
    }

    private void ThreadProc()
    {
      TCustomRequest LReq;
      while (true)
      {
        lock (FLock)
        {
          while ((FState != TQueueThreadState.qtsTerminated) && (FFWQueue.Count + FQueue.Count == 0) && !FCloseReq)
          {
            FState = TQueueThreadState.qtsSleeping;
            Monitor.PulseAll(FLock);
            Monitor.Wait(FLock);
          }
          if (FState == TQueueThreadState.qtsTerminated)
            return;
          LReq = (FFWQueue.Count > 0) ? FFWQueue.Dequeue() : (FQueue.Count > 0) ? FQueue.Dequeue() : null;
          // The close waits until nothing is left to send.
          FCloseReq = FCloseReq && (LReq != null);
          FCurrent = LReq;
          FState = TQueueThreadState.qtsWaiting;
        }
        if (LReq == null)
          FServer.CloseConnection();
        else
          Process(LReq);
      }
    }

    private void Process(TCustomRequest ARequest)
    {
      TCustomIBCommObj LCO = ARequest.IBCommObj;
      int LTimeout = IsFWWritingActivate ? Math.Max(CommTimeout, TIBNTConst.DefaultMinFWUploadTO) : CommTimeout;

      FAnswered.Reset();
      if (ARequest.ReqType == TAccesType.Write)
        FServer.WriteCommObj(LCO.Num, ARequest.Data);
      else
        FServer.ReadCommObj(LCO.Num, LCO.DataLen);
      LCO.LastComError = FAnswered.WaitOne(LTimeout) ? (ErrorCodes)FAnswer : ErrorCodes.Timeout;
      if ((ARequest.ReqType == TAccesType.Read) && (LCO.LastComError == ErrorCodes.OK))
      {
        ARequest.Data = FServer.ReadData;
        LCO.Data = ARequest.Data;
        LCO.IsValueValid = true;
      }

      lock (FLock)
      {
        FCurrent = null;
        FProcessedQueue.Enqueue(ARequest);
        Monitor.PulseAll(FLock);
      }
      AsynchrFn(LCO.Num, (int)LCO.LastComError);
    }

    #region IInteliComServerMainEvents
    public void OnOpenConnection(int AResult)
    {
      FOnOpen(AResult);
    }

    public void OnCloseConnection(int AResult)
    {
      FOnClose(AResult);
    }

    public void OnConnectionState(int AResult)
    {
      ICSConnectionState = (StateCodes)AResult;
    }

    public void OnReadCommObjResult(int AResult)
    {
      FAnswer = AResult;
      FAnswered.Set();
    }

    public void OnWriteCommObjResult(int AResult)
    {
      FAnswer = AResult;
      FAnswered.Set();
    }

    public void OnSumEvent(int AKind, int AResult, object AData, int ACount)
    {
    }

    public void OnReadConfigResult(int AResult, object AData, int ACount)
    {
    }
    #endregion
  }
}
