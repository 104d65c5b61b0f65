using System;
using System.Linq;
using System.Windows.Media;
using FenteVo.IBNTConfig.Utils;

namespace FenteVo.IBNTConfig.Configuration
{
    /// <summary>
    /// Program settings. DebugEnabled is set by a /debug or -debug switch on the command line;
    /// ConfigParamVer is the module's configuration parameter version, read after connecting.
    /// </summary>
    public class TIBNTSetup
    {
        public bool DebugEnabled { get; private set; }
        public byte ConfigParamVer { get; set; }
        public bool ReadAllComObject { get; private set; }
        public bool PeriodicRead { get; private set; }
        public uint BasePeriod { get; private set; }
        public uint MaxErrUploadCnt { get; private set; }
        public Brush UIControlOKColor { get; private set; }
        public Brush UIControlErrorColor { get; private set; }
        public Brush StatusBarOkColor { get; private set; }
        public Brush StatusBarErrorColor { get; private set; }

        public TIBNTSetup()
        {
            foreach (string LArg in Environment.GetCommandLineArgs().Skip(1))
            {
                // A bare "debug" without '/' or '-' is not a switch.
                string LSwitch = (LArg != "") ? TUtils.ExtractSwitchChar(LArg) : LArg;
                if ((LSwitch.Length < LArg.Length) && (string.Compare(LSwitch, "debug", true) == 0))
                    DebugEnabled = true;
            }
            ReadAllComObject = true;
            PeriodicRead = true;
            BasePeriod = TIBNTConst.DefaultBaseTimerPeriod;
            MaxErrUploadCnt = TIBNTConst.DefaultFWUploadCount;
            UIControlOKColor = Brushes.Gray;
            UIControlErrorColor = Brushes.Red;
            StatusBarOkColor = Brushes.Black;
            StatusBarErrorColor = Brushes.Red;
        }
    }
}
