using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using FenteVo.IBNTConfig.Communication;
using System.IO;
using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig.Configuration
{
    /// <summary>
    /// This object is one central object for the communication.
    /// IBNT says what comand has to be sent, comes here an CO object
    /// for the given command to ask if the ConfigParamVer version is supported
    /// and if yes then it put the request to the communication queue
    /// </summary>
    public class TIBNTConfiguration
    {
        public TIBNTCommObjList CommObjects { get; set; }
        public TIBNTCommunication CommUnit { get; set; }
        public TComState CommState { get; set; }
        public int ConnectionTimeout { get; set; }

        public TIBNTSetup Setup { get; private set; }

        /// <summary>
        /// it holds the information if the user made any changes in the configuration values
        /// it is used for reading and writing controller ID
        /// </summary>
        public bool ConfigChangedByUser { get; set; }

        #region CONSTRUCTOR

        /// <summary>
        /// Setup is kept as given, and CreateRequest reads Setup.ConfigParamVer on every call
        /// rather than copying it here.
        /// </summary>
        public TIBNTConfiguration(TIBNTSetup ASetup)
        {
            Setup = ASetup;
            // The object list gets a reference to this configuration. A new instance starts
            // Disconnected, with no user changes and a ConnectionTimeout of zero until it is set.
            CommObjects = new TIBNTCommObjList(this);
            CommUnit = new TIBNTCommunication();
            CommState = TComState.Disconnected;

            ConfigChangedByUser = false;
        }
        #endregion //CONSTRUCTOR

        #region COMMUNICATION

        /// <summary>
        ///  It creates request from given AReqType (read or write), CO defifnition and given data.
        ///  Function checks the correcteness of data size, supported CO version etc.
        /// 
        /// </summary>
        /// <param name="AReqType"></param>
        /// <param name="AIBCommObj"></param>
        /// <param name="AData"></param>
        /// <returns></returns>
        public TCustomRequest CreateRequest(TAccesType AReqType, TCustomIBCommObj AIBCommObj, byte[] AData)
        {
            // Returns null, and builds nothing, when the object is null, when any bit of AReqType
            // is missing from the object's AccesType (for example a Write against a read-only
            // object), when the object's version range excludes Setup.ConfigParamVer, or for a
            // write with null data.
            TCustomRequest lRequest = null;

            // check if can be used for actual options and ControllerConfigParVer
            if ((AIBCommObj != null) &&
                ((AReqType & AIBCommObj.AccesType) == AReqType) &&
                (AIBCommObj.IsSupportedForVersion(Setup.ConfigParamVer)))
            {

                if (AReqType == TAccesType.Write)
                {
                    // if there is no data, it does not request
                    if (AData != null)
                    {
                        {
                            lRequest = new TCustomRequest(AReqType, AIBCommObj);
                            // Write data is used as given when its length matches DataLen exactly,
                            // or when firmware writing is active, so a firmware block of any
                            // length passes through.
                            if ((AIBCommObj.DataLen == AData.Length) || CommUnit.IsFWWritingActivate)
                            {
                                lRequest.Data = AData;
                            }
                            else
                            {
                                // Otherwise the data is fitted to DataLen. With DataLen 8, a
                                // 5-byte input gives 5 copied bytes and 3 zero bytes, and a
                                // 12-byte input keeps only its first 8.
                                lRequest.Data = new byte[AIBCommObj.DataLen];
                                int lLen = Math.Min(AIBCommObj.DataLen, AData.Length);
                                Buffer.BlockCopy(AData, 0, lRequest.Data, 0, lLen);
                            }
                        }
                    }
                }
                else
                {
                    // Reads carry no payload.
                    lRequest = new TCustomRequest(AReqType, AIBCommObj);
                    lRequest.Data = null;
                }
            }

            return lRequest;
        }

        public bool CreateRequestAndSend(TAccesType AReqType, TCustomIBCommObj AIBCommObj, byte[] AData = null)
        {
            // Returns true only when a request was built; the false cases are the ones listed on
            // CreateRequest.
            TCustomRequest lCR = CreateRequest(AReqType, AIBCommObj, AData);
            CommUnit.Add(lCR);
            return (lCR != null);
        }

        public TCustomRequest CreateRequestNum(TAccesType AReqType, ushort ANum, byte[] AData)
        {
            // An unknown object number gives null without calling CreateRequest.
            int lIndex = CommObjects.IndexOf(ANum);
            if (lIndex == -1)
                return null;
            else
                return CreateRequest(AReqType,CommObjects[lIndex], AData);
        }

        public bool CreateRequestNumAndSend(TAccesType AReqType, ushort ANum, byte[] AData)
        {
            // An unknown object number gives false.
            int lIndex = CommObjects.IndexOf(ANum);
            if (lIndex == -1)
                return false;
            else
                return CreateRequestAndSend(AReqType, CommObjects[lIndex], AData);
        }

        public bool CreateRequestNumAndSend(TAccesType AReqType, TCONums ANum, byte[] AData = null)
        {
            return CreateRequestNumAndSend(AReqType, (ushort)ANum, AData);
        }

        public TCustomRequest CreateRequestNum(TAccesType AReqType, TCONums ANum, byte[] AData)
        {
            return CreateRequestNum(AReqType, (ushort)ANum, AData);
        }


        /// <summary>
        /// get the first valid answer from the request queue
        /// </summary>
        /// <returns></returns>
        public TCustomRequest RecieveRequest()
        {
            return CommUnit.RecieveProcessedRequest();
        }

        public void ClearProcessedQueue()
        {
            CommUnit.ClearProcessedQueue();
        }

        /// <summary>
        /// sends if the modified data are valid or not 
        /// </summary>
        /// <param name="AValid"></param>
        public void ConfirmData(bool AValid)
        {
            // The device receives a single byte, 1 for valid and 0 for invalid.
            byte[] lValidByteArray = new byte[1];

            if (AValid)
                lValidByteArray[0] = 1;
            else
                lValidByteArray[0] = 0;

            CreateRequestNumAndSend(TAccesType.Write, TCONums.ConfirmConfig, lValidByteArray);
            // The flag is cleared once the write is queued, not when the device answers.
            ConfigChangedByUser = false;
        }

        public void StartGSMUpdateFW()
        {
            // This goes through the firmware queue, which skips the access, version and length
            // checks of CreateRequest. The fixed value is sent as four bytes in BitConverter
            // order, and a read of the same object follows at once to get the update status.
            CreateAndSendWriteFWRequest(TCONums.GSMUpdateFW, BitConverter.GetBytes(TIBNTConst.StartGSMUpdateFW));
            SendGSMUpdateFWStatusCheck();
        }

        public void SendGSMUpdateFWStatusCheck()
        {
            CreateAndSendReadFWRequest(TCONums.GSMUpdateFW);
        }


        /// <summary>
        /// Block the thread till all remaining request is processsed and finish the queue
        /// </summary>
        public void WaitForFinalizeQueue()
        {
            CommUnit.WaitForFinalizeQueue();
        }

        public void SetNewPassword(string APassword)
        {
            // ASCII encoding turns any non-ASCII character into '?'. CreateRequest then fits the
            // length to the object's DataLen, so a longer password is cut and a shorter one is
            // zero-padded, unless firmware writing is active.
            CreateRequestNumAndSend(TAccesType.Write, TCONums.AccesCodeChange, Encoding.ASCII.GetBytes(APassword));
        }

        public void UnlockSIM(string APIN)
        {
            // The same ASCII encoding and length fitting apply as in SetNewPassword.
            CreateRequestNumAndSend(TAccesType.Write, TCONums.UnlockSIM, Encoding.ASCII.GetBytes(APIN));
        }
        #endregion // COMMUNICATION

        #region MANIPULATION

        /// <summary>
        /// adds all supported comobjects to the communication read queue
        /// some comobj cannot be read this way (controllerID, SIM state, GSM modem FW)
        /// so they are skipped automatically
        /// </summary>
        public void ReadAllComObj()
        {
            // These four objects are left out of the bulk read. Every other object goes through
            // CreateRequest, so read-protected or unsupported ones produce no request.
            foreach (TCustomIBCommObj lIBCO in this.CommObjects)
            {
                switch ((TCONums)lIBCO.Num)
                {
                    case TCONums.ControllerIDString:
                    case TCONums.ControllerAppType:
                    case TCONums.SttsSim:
                    case TCONums.GSMUpdateFW:
                        break;
                    default:
                        CreateRequestAndSend(TAccesType.Read, lIBCO, null);
                        break;
                }   
            }
        }

        /// <summary>
        /// gets the instance of the given comobj
        /// </summary>
        /// <param name="ANum">number of the comobj</param>
        /// <returns>comobj in the nodeviewmodel</returns>
        public TCustomIBCommObj GetComObjByNum(TCONums ANum)
        {
            return GetComObjByNum((ushort)ANum);
        }

        /// <summary>
        /// gets the instance of the given comobj by unsigned short
        /// </summary>
        /// <param name="ANum">number of the comobj</param>
        /// <returns>comobj in the nodeviewmodel</returns>
        public TCustomIBCommObj GetComObjByNum(UInt16 ANum)
        {
            int lIndex = CommObjects.IndexOf(ANum);
            if (lIndex == -1)
                return null;
            else
                return CommObjects[lIndex];
        }
        #endregion // MANIPULATION

        #region GSM_FW_UPDATING

        /// <summary>
        /// creates and set queueing of writing of FW
        /// </summary>
        /// <param name="AIBCommObj">FW CO</param>
        /// <param name="AData">data to be written</param>
        protected void CreateAndSendWriteFWRequest(TCustomIBCommObj AIBCommObj, byte[] AData)
        {
            // There is no access, version or length check here; a null object or null data queues
            // nothing.
            if ((AIBCommObj != null) && (AData != null))
            {
                TCustomRequest lRequest = new TCustomRequest(TAccesType.Write, AIBCommObj);
                lRequest.Data = AData;
                CommUnit.AddFW(lRequest);
            }
        }
       
        /// <summary>
        /// creates and set queueing of writing of FW
        /// </summary> 
        /// <param name="ANum">number of the FW CO</param>
        /// <param name="AData">data to be written</param>
        protected void CreateAndSendWriteFWRequest(TCONums ANum, byte[] AData)
        {
            CreateAndSendWriteFWRequest(GetComObjByNum(ANum), AData);
        }

        /// <summary>
        /// creates and set queueing of reading of FW
        /// </summary>
        /// <param name="AIBCommObj">FW CO</param>
        protected void CreateAndSendReadFWRequest(TCustomIBCommObj AIBCommObj)
        {
            if (AIBCommObj != null)
            {
                // Queued on the firmware queue with no access or version check; a null object
                // queues nothing.
                TCustomRequest lRequest = new TCustomRequest(TAccesType.Read, AIBCommObj);
                lRequest.Data = null;
                CommUnit.AddFW(lRequest);
            }
        }

        /// <summary>
        /// creates and set queueing of reading of FW
        /// </summary>
        /// <param name="ANum">number of the FW CO</param>
        protected void CreateAndSendReadFWRequest(TCONums ANum)
        {
            CreateAndSendReadFWRequest(GetComObjByNum(ANum));
        }

        /// <summary>
        /// gets proper FW CO based on the FW part type
        /// </summary>
        /// <param name="APart">Part type of the file to be written</param>
        /// <returns>Start FW CO object</returns>
        public TCustomIBCommObj GetStartFWWriteCO(TFWType APart)
        {
            TCONums lAdr;
            // Any part type other than firmware, logo or pages uses the combined
            // firmware-and-pages start object.
            switch (APart)
            {
                case TFWType.fwtIBNTFirmware:
                    lAdr = TCONums.FWProgStart;
                    break;
                case TFWType.fwtIBNTLogo:
                    lAdr = TCONums.LogoProgStart;
                    break;
                case TFWType.fwtIBNTPages:
                    lAdr = TCONums.ImpPagesProgStart;
                    break;
                default:
                    lAdr = TCONums.FWImpPagesProgStart;
                    break;
            }
            return GetComObjByNum(lAdr);
        }

        /// <summary>
        /// queue data for fw updating
        /// </summary>
        /// <param name="AFileStream">updating file stream</param>
        /// <param name="APart">part of the file to be written</param>
        /// <param name="AMaxTranspSize">maximum size of the CO package, to bypass transport layer MNP ve version 4.6. </param>
        /// <returns></returns>
        public int QueueIBNTFirmwareData(FileStream AFileStream, TFWType APart, int AMaxTranspSize)
        {
            // Each block needs 4 bytes for its address, so a limit of 4 or less leaves no room for
            // data and nothing is queued.
            if (AMaxTranspSize <= 4)
                return 0;

            TCustomIBCommObj lStartCO = GetStartFWWriteCO(APart);
            TCustomIBCommObj lPageCO = GetComObjByNum(TCONums.BlockWrite);
            TCustomIBCommObj lEndPageCO = GetComObjByNum(TCONums.EndProg);
            TCustomIBCommObj lCurCO;

            byte[] lDataArr;
            int lBlockSize;

            int lCounter = 0;
            // Example with AMaxTranspSize 260 and a 600-byte file: a start block with bytes 0 to
            // 255, a page block at 256 with bytes 256 to 511, and an end block at 512 with the
            // last 88 bytes. The method returns 3.
            int lUsableSize = AMaxTranspSize - 4; // first 4 bytes are address

            AFileStream.Position = 0;

            do
            {
                lBlockSize = (int)(AFileStream.Length - AFileStream.Position);
                if (lBlockSize <= lUsableSize)
                    //It's last block
                {
                    lUsableSize = lBlockSize;
                    lCurCO = lEndPageCO;
                }
                else
                {
                    lCurCO = lPageCO;
                }

                // The first block always uses the start object, even when it also holds the last
                // data. The loop runs until an end block is queued, so such a file is followed by
                // an end block holding only the 4-byte address.
                if (AFileStream.Position == 0)
                    //It's first block
                {
                    lCurCO = lStartCO;
                }

                lDataArr = new byte[lUsableSize + 4];
                // Each block begins with the file offset of its data as a 32-bit value in
                // BitConverter order.
                BitConverter.GetBytes((UInt32)AFileStream.Position).CopyTo(lDataArr, 0);

                AFileStream.Read(lDataArr, 4, lUsableSize);

                CreateAndSendWriteFWRequest(lCurCO, lDataArr);
                lCounter++;

            } while (lCurCO != lEndPageCO);
            return lCounter;
        }

        /// <summary>
        /// queue data for GSM fw updating
        /// </summary>
        /// <param name="AFileStream"></param>
        /// <param name="AFWUpdate"></param>
        /// <returns></returns>
        public int QueueBlockFirmwareData(FileStream AFileStream, ref TFWUpdate AFWUpdate)
        {
            TCustomIBCommObj lCO = GetComObjByNum(TCONums.GSMUpdateFW);
            byte[] lData;
            int lBlockSize;


            int lCounter = 0;
            // One byte of every packet is taken by the length prefix.
            int lUsableSize = AFWUpdate.MaxTransportedPacketSize-1;

            // When the start position is the end of the file, a single zero byte is written as an
            // empty block. The method then returns 0 and queues no status read.
            if (AFileStream.Length == AFWUpdate.StartBlockPos)
            {
                lData = new byte[1];
                lData[0] = 0;
                CreateAndSendWriteFWRequest(lCO, lData);
                return lCounter;
            }


            AFileStream.Position = AFWUpdate.StartBlockPos;
            
            while (true)
            {
                // Blocks cover the file from StartBlockPos up to EndBlockPos, and the last block
                // shrinks to what is left.
                lBlockSize = AFWUpdate.EndBlockPos - (int)AFileStream.Position;
                
                if (lBlockSize <= 0)
                    break;

                if (lBlockSize <= lUsableSize)
                    lUsableSize = lBlockSize;


                lData = new byte[lUsableSize + 1];
                // The first byte holds the payload length cast to a byte. With
                // MaxTransportedPacketSize 101, each full block is 1 length byte plus 100 data
                // bytes.
                lData[0] = (byte)(lUsableSize);

                AFileStream.Read(lData, 1, lUsableSize);
                CreateAndSendWriteFWRequest(lCO, lData);

                lCounter++;
            }

            // The status read follows only when at least one block was queued.
            if (lCounter != 0)
                SendGSMUpdateFWStatusCheck();

            return lCounter;
        }

        #endregion //GSM_FW_UPDATING


    }
}
