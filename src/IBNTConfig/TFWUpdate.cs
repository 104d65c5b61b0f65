/*
 * Holds the progress state of one firmware upload: which part is sent and from which file,
 * together with retry, block, packet and progress counters. It also maps the part type to its
 * display name.
 */
using System;
using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig
{
	/// <summary>
	/// As a struct it is copied on assignment, so Init and Clear change only the instance they are
	/// called on, not earlier copies.
	/// </summary>
	public struct TFWUpdate
	{
		public TFWType FWType;
		public System.String FWFile;
		public System.UInt32 RepeatCounter;
		public System.UInt32 RCInitialValue;
		public System.Boolean Writing;
		public System.Int32 MaxTransportedPacketSize;
		public System.Boolean BlockUpdateStarted;
		public System.Boolean DataTransferStarted;
		public System.Int32 StartBlockPos;
		public System.Int32 EndBlockPos;
		public System.Int32 BlockCount;
		public System.Int32 TransportedPacketCount;
		public System.Int32 LastBlockPacketCount;
		public System.Int32 SentPacketCntAck;
		public System.Int32 SentPacketCntNotAck;
		public System.Int32 ProgressWaitingMax;
		public System.Int32 ProgressWaitingStepCount;
		public System.Int32 ProgressWaitingDirection;

		public void Init(TFWType AFWType, System.String AFWFile, System.UInt32 AInitRepeatCount, System.Int32 AMaxTransportedPacketSize)
		{
			FWType = AFWType;
			FWFile = AFWFile;

			RepeatCounter = AInitRepeatCount;
			// The count is stored twice so that RCInitialValue keeps the starting value whatever
			// later happens to RepeatCounter.
			RCInitialValue = AInitRepeatCount;

			Writing = false;
			MaxTransportedPacketSize = AMaxTransportedPacketSize;
			StartBlockPos = 0;
			EndBlockPos = 0;
			BlockCount = 0;
			TransportedPacketCount = 0;
			LastBlockPacketCount = 0;
			SentPacketCntAck = 0;
			SentPacketCntNotAck = 0;
			BlockUpdateStarted = false;
			DataTransferStarted = false;

			ProgressWaitingMax = 100;
			ProgressWaitingStepCount = 25;
			ProgressWaitingDirection = 1;
		}

		public void Clear()
		{
			// Resets to no part, an empty file name, zero repeats and zero packet size. The
			// progress fields still receive 100, 25 and 1 from Init.
			Init(TFWType.fwtNone, "", 0, 0);
		}

		public System.String GetFWPartAsString()
		{
			return GetFWPartAsString(FWType);
		}

		/// <summary>
		/// For example, fwtIBNTFirmwareWithPages gives "firmware" and fwtIBNTFirmware gives "raw
		/// firmware". fwtNone and any value not listed fall to the default and give "none".
		/// </summary>
		public System.String GetFWPartAsString(TFWType AFWType)
		{
			switch (AFWType)
			{
				case TFWType.fwtIBNTFirmware:
					return TIBNTStrings.strFirmware;

				case TFWType.fwtIBNTFirmwareWithPages:
					return TIBNTStrings.strFirmwarePage;

				case TFWType.fwtIBNTLogo:
					return TIBNTStrings.strLogo;

				case TFWType.fwtIBNTPages:
					return TIBNTStrings.strPage;

				case TFWType.fwtCellularModuleFirmware:
					return TIBNTStrings.strCellModFW;

				default:
					return TIBNTStrings.strNone;
			}
		}

	}
}
