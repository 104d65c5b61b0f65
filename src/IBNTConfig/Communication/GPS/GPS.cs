/*
 * Turns a 13-byte GPS record into display texts for WPF bindings. LoadFromBuff decodes the state,
 * coordinates, altitude and satellite count, then passes all five texts to SetTexts, which stores
 * them and raises a single change notification. UpdateData feeds it from a communication object
 * only when that object reports a valid value. InitData, which the constructor also runs, blanks
 * every text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FenteVo.IBNTConfig.Configuration.ComObjects;
using FenteVo.IBNTConfig.DataObject;

namespace FenteVo.IBNTConfig.Communication.GPS
{
    /// <summary>
    /// GPSData is 13 bytes: byte 0 state (GPSState), bytes 1-4 latitude and bytes 5-8 longitude
    /// (Int32 little-endian, 1e-6 degrees), bytes 9-10 altitude (Int16 little-endian, metres),
    /// byte 11 number of satellites, byte 12 reserved.
    /// </summary>
    public class GPS : INotifyPropertyChanged, IUpdateData
    {
        public string Status { get; private set; }
        public string Latitude { get; private set; }
        public string Longitude { get; private set; }
        public string Altitude { get; private set; }
        public string Satellites { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public GPS()
        {
            InitData();
        }

        public void InitData()
        {
            SetTexts(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Returns false and keeps the previous texts when the buffer is null or shorter than 12
        /// bytes, since the read throws and is caught. A state byte outside the listed GPSState
        /// values shows as Unknown rather than failing, and byte 12 is never read.
        /// </summary>
        public bool LoadFromBuff(byte[] Buff)
        {
            if (Buff == null)
            {
                return false;
            }
            try
            {
                string state;
                switch ((GPSState)Buff[0])
                {
                    case GPSState.UNDEFINED: state = "Undefined"; break;
                    case GPSState.SEARCHING: state = "Searching"; break;
                    case GPSState.FIX_2D: state = "2D fix"; break;
                    case GPSState.FIX_3D: state = "3D fix"; break;
                    case GPSState.OFF: state = "Off"; break;
                    default: state = "Unknown"; break;
                }
                // Everything is read before anything is set, so a short buffer changes nothing.
                SetTexts(state, Degrees(BitConverter.ToInt32(Buff, 1)), Degrees(BitConverter.ToInt32(Buff, 5)),
                         BitConverter.ToInt16(Buff, 9) + " m", Buff[11].ToString());
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The result of LoadFromBuff is ignored here, so a bad buffer from a valid object silently
        /// keeps the old texts.
        /// </summary>
        public void UpdateData(TCustomIBCommObj AComObj)
        {
            if (AComObj.IsValueValid)
            {
                LoadFromBuff(AComObj.Data);
            }
        }

        /// <summary>
        /// Decimal division keeps all six digits exact: 50123456 gives 50.123456° and -14500000
        /// gives -14.500000°. The invariant culture keeps the dot as separator whatever the system
        /// locale is.
        /// </summary>
        private static string Degrees(int AMicroDegrees)
        {
            return (AMicroDegrees / 1000000m).ToString("0.000000", CultureInfo.InvariantCulture) + "°";
        }

        private void SetTexts(string AStatus, string ALatitude, string ALongitude, string AAltitude, string ASatellites)
        {
            Status = AStatus;
            Latitude = ALatitude;
            Longitude = ALongitude;
            Altitude = AAltitude;
            Satellites = ASatellites;
            // An empty name tells the bindings that every property changed.
            OnPropertyChanged(string.Empty);
        }
    }
}
