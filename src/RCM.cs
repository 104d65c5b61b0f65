/*
 * Turns a ResultCodes value into readable text through a single stateless switch over properties
 * of the ResultCodesRes resource class. Each listed member maps to its own text, and any value not
 * listed is returned as the enum's ToString output.
 */
namespace FenteVo
{
    static class RCM
    {
        /// <summary>
        /// Returns textual description of result code
        /// </summary>
        /// <param name="AResultCodes">Input result code</param>
        /// <returns>Text describing result code</returns>
        public static string GetMsgByRC(ResultCodes AResultCodes)
        {
            // Works like ECM.GetMsgByEC but for the separate ResultCodes enum. The two lookups
            // share no code, so a text change in one does not reach the other.
            switch (AResultCodes)
            {
                case ResultCodes.OK: return ResultCodesRes.rs_rcmOK;
                case ResultCodes.AlreadyConnected: return ResultCodesRes.rs_rcmAlreadyConnected;
                case ResultCodes.AlreadyDisconnected: return ResultCodesRes.rs_rcmAlreadyDisconnected;
                case ResultCodes.InvalidCOM: return ResultCodesRes.rs_rcmInvalidCOM;
                case ResultCodes.OpenCOMError: return ResultCodesRes.rs_rcmOpenCOMError;
                case ResultCodes.InitCOMError: return ResultCodesRes.rs_rcmInitCOMError;
                case ResultCodes.ThreadError: return ResultCodesRes.rs_rcmThreadError;
                case ResultCodes.CantStartResolving: return ResultCodesRes.rs_rcmCantStartResolving;
                case ResultCodes.NoAddress: return ResultCodesRes.rs_rcmNoAddress;
                case ResultCodes.ResolveError: return ResultCodesRes.rs_rcmResolveError;
                case ResultCodes.ConnectError: return ResultCodesRes.rs_rcmConnectError;
                case ResultCodes.VerReadError: return ResultCodesRes.rs_rcmVerReadError;
                case ResultCodes.OpenMXPXDrvIni: return ResultCodesRes.rs_rcmOpenMXPXDrvIni;
                case ResultCodes.OpenNoIdentAnsAG: return ResultCodesRes.rs_rcmOpenNoIdentAnsAG;
                case ResultCodes.OpenNoSlotAG: return ResultCodesRes.rs_rcmOpenNoSlotAG;
                case ResultCodes.OpenNoIBPromptAG: return ResultCodesRes.rs_rcmOpenNoIBPromptAG;
                case ResultCodes.OpenIBNotRegAG: return ResultCodesRes.rs_rcmOpenIBNotRegAG;
                case ResultCodes.OpenNumConnLimitAG: return ResultCodesRes.rs_rcmOpenNumConnLimitAG;
                // Unlisted members give their identifier and unnamed numbers give their digits.
                // For example, a value of 500 with no matching member gives "500", so a caller is
                // not left without a message.
                default: return AResultCodes.ToString();
            }
        }

    }
}
