/*
 * Turns an ErrorCodes value into readable text by choosing the matching property of the
 * ErrorCodesRes resource class. The lookup is one static switch with no fields or shared state, so
 * calls need no setup and no particular order. Members named in the switch get their resource
 * text, and two of them share one text. Any other value, such as a member the switch leaves out or
 * a number cast to ErrorCodes, comes back as the enum's own ToString output instead.
 */
namespace FenteVo
{
    /// <summary>
    /// Static holder for the error-code lookup. It has no instance state, so GetMsgByEC is called
    /// as ECM.GetMsgByEC(code), and each answer depends only on its argument and the resource
    /// property it reads.
    /// </summary>
    static class ECM
    {
        /// <summary>
        /// Returns textual description of error code
        /// </summary>
        /// <param name="AErrorCodes">Input error code</param>
        /// <returns>Text describing error code</returns>
        public static string GetMsgByEC(ErrorCodes AErrorCodes)
        {
            // Each case returns directly, so the matching label ends the method and no break
            // statements are needed. C# rejects two case labels with the same constant, so every
            // ErrorCodes member listed here has its own underlying value. A new member that reuses
            // an existing value cannot be listed alongside the member it duplicates.
            switch (AErrorCodes)
            {
                // Success has a text of its own, so a caller may pass any returned code, including
                // OK, straight to this method without first testing whether an error occurred.
                case ErrorCodes.OK: return ErrorCodesRes.rs_ecmOK;
                case ErrorCodes.Timeout: return ErrorCodesRes.rs_ecmTimeout;
                case ErrorCodes.BadMessage: return ErrorCodesRes.rs_ecmBadMessage;
                case ErrorCodes.NotObject: return ErrorCodesRes.rs_ecmNotObject;
                case ErrorCodes.Access: return ErrorCodesRes.rs_ecmAccess;
                case ErrorCodes.Toggle: return ErrorCodesRes.rs_ecmToggle;
                case ErrorCodes.HistDir: return ErrorCodesRes.rs_ecmHistDir;
                case ErrorCodes.HistFile: return ErrorCodesRes.rs_ecmHistFile;
                case ErrorCodes.HistWrite: return ErrorCodesRes.rs_ecmHistWrite;
                case ErrorCodes.HistLenRec: return ErrorCodesRes.rs_ecmHistLenRec;
                case ErrorCodes.CfgFile: return ErrorCodesRes.rs_ecmCfgFile;
                case ErrorCodes.BadCfgTab: return ErrorCodesRes.rs_ecmBadCfgTab;
                case ErrorCodes.CfgMem: return ErrorCodesRes.rs_ecmCfgMem;
                case ErrorCodes.BadCfgTabVer: return ErrorCodesRes.rs_ecmBadCfgTabVer;
                // Because every label is a distinct constant, the order of these cases has no
                // effect on which text is returned, so new cases can be inserted anywhere in the
                // list.
                case ErrorCodes.UnexpectedDataLen: return ErrorCodesRes.rs_ecmUnexpectedDataLen;
                case ErrorCodes.ShortDataBuff: return ErrorCodesRes.rs_ecmShortDataBuff;
                case ErrorCodes.NoConnection: return ErrorCodesRes.rs_ecmNoConnection;
                case ErrorCodes.CantGetCfgLen: return ErrorCodesRes.rs_ecmCantGetCfgLen;
                case ErrorCodes.UnexpectedCfgLen: return ErrorCodesRes.rs_ecmUnexpectedCfgLen;
                case ErrorCodes.StreamWriteError: return ErrorCodesRes.rs_ecmStreamWriteError;
                case ErrorCodes.UnmatchedCRC: return ErrorCodesRes.rs_ecmUnmatchedCRC;
                case ErrorCodes.CantGetCfgMax: return ErrorCodesRes.rs_ecmCantGetCfgMax;
                case ErrorCodes.BadWrCfgLen: return ErrorCodesRes.rs_ecmBadWrCfgLen;
                case ErrorCodes.StreamReadError: return ErrorCodesRes.rs_ecmStreamReadError;
                case ErrorCodes.IncorrectFile: return ErrorCodesRes.rs_ecmIncorrectFile;
                case ErrorCodes.OpenFile: return ErrorCodesRes.rs_ecmOpenFile;
                case ErrorCodes.OverlappedBlocks: return ErrorCodesRes.rs_ecmOverlappedBlocks;
                case ErrorCodes.IncorrectLocation: return ErrorCodesRes.rs_ecmIncorrectLocation;
                case ErrorCodes.FileError: return ErrorCodesRes.rs_ecmFileError;
                case ErrorCodes.DirectConnRequired: return ErrorCodesRes.rs_ecmDirectConnRequired;
                case ErrorCodes.ProgrammingCancelled: return ErrorCodesRes.rs_ecmProgrammingCancelled;
                case ErrorCodes.CantProgTerm: return ErrorCodesRes.rs_ecmCantProgTerm;
                case ErrorCodes.DownloadError: return ErrorCodesRes.rs_ecmDownloadError;
                case ErrorCodes.BadProg: return ErrorCodesRes.rs_ecmBadProg;
                case ErrorCodes.Reconnecting: return ErrorCodesRes.rs_ecmReconnecting;
                // The member named First is mapped to the application-not-running text rather than
                // to a resource named after itself, so a caller receiving ErrorCodes.First sees
                // that message, and renaming either side must keep this pairing.
                case ErrorCodes.First: return ErrorCodesRes.rs_ecmAppNotRunning;
                case ErrorCodes.UnexpectedMess: return ErrorCodesRes.rs_ecmUnexpectedMess;
                case ErrorCodes.NoUnreadRec: return ErrorCodesRes.rs_ecmNoUnreadRec;
                case ErrorCodes.ParNotCfg: return ErrorCodesRes.rs_ecmParNotCfg;
                case ErrorCodes.ParBadLen: return ErrorCodesRes.rs_ecmParBadLen;
                case ErrorCodes.BadPassword: return ErrorCodesRes.rs_ecmBadPassword;
                case ErrorCodes.FullEEQueue: return ErrorCodesRes.rs_ecmFullEEQueue;
                case ErrorCodes.LongPar: return ErrorCodesRes.rs_ecmLongPar;
                case ErrorCodes.BadCfg: return ErrorCodesRes.rs_ecmBadCfg;
                case ErrorCodes.BadCmd: return ErrorCodesRes.rs_ecmBadCmd;
                case ErrorCodes.NoCmd: return ErrorCodesRes.rs_ecmNoCmd;
                case ErrorCodes.LongRdData: return ErrorCodesRes.rs_ecmLongRdData;
                case ErrorCodes.LongWrData: return ErrorCodesRes.rs_ecmLongWrData;
                case ErrorCodes.UnknownPeriph: return ErrorCodesRes.rs_ecmUnknownPeriph;
                case ErrorCodes.InvalidPeriphOp: return ErrorCodesRes.rs_ecmInvalidPeriphOp;
                case ErrorCodes.EepromBusy: return ErrorCodesRes.rs_ecmEepromBusy;
                case ErrorCodes.ProgrNotAllowed: return ErrorCodesRes.rs_ecmProgrNotAllowed;
                case ErrorCodes.PowerError: return ErrorCodesRes.rs_ecmPowerError;
                case ErrorCodes.NextReq: return ErrorCodesRes.rs_ecmNextReq;
                case ErrorCodes.ProgrError: return ErrorCodesRes.rs_ecmProgrError;
                case ErrorCodes.MUDisconnect: return ErrorCodesRes.rs_ecmMUDisconnect;
                case ErrorCodes.NodeDead: return ErrorCodesRes.rs_ecmNodeDead;
                case ErrorCodes.NodeBadPar: return ErrorCodesRes.rs_ecmNodeBadPar;
                case ErrorCodes.AccessDenied: return ErrorCodesRes.rs_ecmAccessDenied;
                case ErrorCodes.BadContrAddress: return ErrorCodesRes.rs_ecmBadContrAddress;
                case ErrorCodes.BadOscDefinition: return ErrorCodesRes.rs_ecmBadOscDefinition;
                case ErrorCodes.BadKey: return ErrorCodesRes.rs_ecmBadKey;
                case ErrorCodes.KeyError: return ErrorCodesRes.rs_ecmKeyError;
                case ErrorCodes.BadWrValue: return ErrorCodesRes.rs_ecmBadWrValue;
                case ErrorCodes.NoSlot: return ErrorCodesRes.rs_ecmNoSlot;
                // NoConn reuses the same rs_ecmNoConnection text as NoConnection above, so these
                // two distinct codes produce identical wording and cannot be told apart from the
                // message alone.
                case ErrorCodes.NoConn: return ErrorCodesRes.rs_ecmNoConnection;
                case ErrorCodes.LockBlockRead: return ErrorCodesRes.rs_ecmLockBlockRead;
                case ErrorCodes.LockCommand: return ErrorCodesRes.rs_ecmLockCommand;
                case ErrorCodes.LockHistoryReq: return ErrorCodesRes.rs_ecmLockHistoryReq;
                case ErrorCodes.LockProgramming: return ErrorCodesRes.rs_ecmLockProgramming;
                case ErrorCodes.IBCommError: return ErrorCodesRes.rs_ecmIBCommError;
                case ErrorCodes.ACReqData: return ErrorCodesRes.rs_ecmACReqData;
                case ErrorCodes.ACReqSms: return ErrorCodesRes.rs_ecmACReqSms;
                case ErrorCodes.ACReqEmail: return ErrorCodesRes.rs_ecmACReqEmail;
                case ErrorCodes.ACReqMobil: return ErrorCodesRes.rs_ecmACReqMobil;
                case ErrorCodes.ACReqFax: return ErrorCodesRes.rs_ecmACReqFax;
                case ErrorCodes.AccessDeniedAbort: return ErrorCodesRes.rs_ecmAccessDeniedAbort;
                case ErrorCodes.IBAccessDenied: return ErrorCodesRes.rs_ecmIBAccessDenied;
                case ErrorCodes.DataOverrun: return ErrorCodesRes.rs_ecmDataOverrun;
                case ErrorCodes.AccessRightMissing: return ErrorCodesRes.rs_ecmAccessRightMissing;
                case ErrorCodes.AdminRequired: return ErrorCodesRes.rs_ecmAdminRequired;
                case ErrorCodes.AdminBadUser: return ErrorCodesRes.rs_ecmAdminBadUser;
                case ErrorCodes.ParamValueForced: return ErrorCodesRes.rs_ecmParamValueForced;
                case ErrorCodes.AdminBadOper: return ErrorCodesRes.rs_ecmAdminBadOper;
                case ErrorCodes.UnmatchedMode: return ErrorCodesRes.rs_ecmUnmatchedMode;
                case ErrorCodes.UnmatchedInterface: return ErrorCodesRes.rs_ecmUnmatchedInterface;
                case ErrorCodes.IPAddressDenied: return ErrorCodesRes.rs_ecmIPAddressDenied;
                // Unknown is a real enum member with its own resource text, separate from the
                // default branch below, which handles only values this switch does not list.
                case ErrorCodes.Unknown: return ErrorCodesRes.rs_ecmUnknown;
                case ErrorCodes.BadReg: return ErrorCodesRes.rs_ecmBadReg;
                case ErrorCodes.AlarmLock: return ErrorCodesRes.rs_ecmAlarmLock;
                case ErrorCodes.HistLock: return ErrorCodesRes.rs_ecmHistLock;
                case ErrorCodes.BadAlarmStart: return ErrorCodesRes.rs_ecmBadAlarmStart;
                case ErrorCodes.UnknownHistRec: return ErrorCodesRes.rs_ecmUnknownHistRec;
                case ErrorCodes.TooManyObjs: return ErrorCodesRes.rs_ecmTooManyObjs;
                case ErrorCodes.TermNotReady: return ErrorCodesRes.rs_ecmTermNotReady;
                case ErrorCodes.WriteErr: return ErrorCodesRes.rs_ecmWriteErr;
                case ErrorCodes.IBNotReg: return ErrorCodesRes.rs_ecmIBNotReg;
                case ErrorCodes.NoIBPrompt: return ErrorCodesRes.rs_ecmNoIBPrompt;
                case ErrorCodes.TooManyConn: return ErrorCodesRes.rs_ecmTooManyConn;
                case ErrorCodes.ContrInit: return ErrorCodesRes.rs_ecmContrInit;
                case ErrorCodes.BadHistRec: return ErrorCodesRes.rs_ecmBadHistRec;
                case ErrorCodes.BadLang: return ErrorCodesRes.rs_ecmBadLang;
                case ErrorCodes.BadObject: return ErrorCodesRes.rs_ecmBadObject;
                case ErrorCodes.LockAccess: return ErrorCodesRes.rs_ecmLockAccess;
                case ErrorCodes.BadProgData: return ErrorCodesRes.rs_ecmBadProgData;
                // Fallback for every value not listed above. Enum.ToString returns the member name
                // when the value matches a named member, so a new ErrorCodes member added without
                // a case here shows its identifier. A raw number with no matching member, such as
                // (ErrorCodes)9999 when no member equals 9999, gives the digits "9999" unless the
                // enum carries the Flags attribute. Either way the caller gets text.
                default: return AErrorCodes.ToString();
            }
        }

    }
}
