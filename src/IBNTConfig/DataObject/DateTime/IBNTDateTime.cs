/*
 * Decodes a date/time record from a byte buffer and presents it as a display string shifted by a
 * time zone offset. UpdateData hands a communication object's data to LoadFromBuff, which sets the
 * validity flags and date fields and then raises PropertyChanged for Time. The Time getter builds
 * its text from those shared fields on each read. InitData returns the object to its initial
 * state, in which Time is an empty string until a buffer loads.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig.DataObject.DateTime
{
    public class IBNTDateTime : INotifyPropertyChanged, IUpdateData
    {
        private bool isInit;
        private bool isValid;
        private bool isActual;
        private UInt16 Year;
        private byte Month;
        private byte Day;
        private byte Hour;
        private byte Minute;
        private byte Sec;
        private byte DayOfWeek;
        private byte TimeZone;
        const string notActual = "*";
        const string timeFMT = "{0}:{1}  {2}.{3}.{4}";

        /// <summary>
        /// Offsets in minutes, indexed by the TimeZone byte; for example, index 9 gives -210, shown
        /// as "(GMT -3:30)", and index 13 gives 0.
        /// </summary>
        private static int[] TimeShifts = {
                    -720, -660, -600,
                    -540, -480, -420, -360, -300, -240, -210,
                    -180, -120, -60, 0, 60, 120,
                    180, 210, 240, 270, 300, 330, 345, 360,
                    390, 420, 480, 540, 570, 600, 660, 720, 780
                
                };



        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public IBNTDateTime()
        {
            InitData();
        }

        public void InitData()
        {
            // While isInit is set, Time returns an empty string; only a LoadFromBuff call that
            // gets past the null check clears it.
            isInit = true;
            Day = 0;
            Month = 0;
            Year = 0;
            Hour = 0;
            Minute = 0;
            Sec = 0;
            TimeZone = 0;
            DayOfWeek = 0;
            OnPropertyChanged("Time");
        }
        
        public bool LoadFromBuff(byte[] Buff)
        {
            if (Buff == null)
            {
                return false;
            }
            // isInit is cleared before parsing, so a buffer that throws part way still leaves
            // earlier fields overwritten but raises no notification.
            isInit = false;
            try
            {
                int idx = 0;
                // Byte 0 holds flags: bit 0 clear means valid, bit 1 set means actual. The
                // post-increment on the next line moves idx to 1 only after both bits are read.
                isValid = (Buff[idx] & 1) == 0;
                isActual = (Buff[idx++] & 2) != 0;
                if (isValid)
                {
                    // When valid, the buffer needs 10 bytes: the year in bytes 1 and 2 in machine
                    // byte order, then month, day, hour, minute, second, day of week and time zone
                    // index.
                    Year = BitConverter.ToUInt16(Buff, idx);
                    idx += 2;
                    Month = Buff[idx++];
                    Day = Buff[idx++];
                    Hour = Buff[idx++];
                    Minute = Buff[idx++];
                    Sec = Buff[idx++];
                    DayOfWeek = Buff[idx++];
                    TimeZone = Buff[idx++];
                }
            }
            catch
            {
                return false;
            }
            OnPropertyChanged("Time");
            return true;
        }

        /// <summary>
        /// Only valid objects are loaded, and the result of LoadFromBuff is discarded.
        /// </summary>
        public void UpdateData(TCustomIBCommObj AComObj)
        {
            if (AComObj.IsValueValid)
            {
                LoadFromBuff(AComObj.Data);
            }
        }

        public string Time
        {
            get
            {
                string s;
                if (isInit)
                {
                    s = string.Empty;
                }
                else
                {
                    if (!isValid)
                    {
                        s = "##:## ##.##.####";
                    }
                    else
                    {
                        char c;
                        byte h, m;
                        bool errFlag = false;
                        int offset;
                        // For offset -210, Abs gives 210, so h is 3, m is 30 and c is '-'.
                        offset = TimeShifts[TimeZone];
                        h = (byte)(Math.Abs(offset) / 60);
                        m = (byte)(Math.Abs(offset) % 60);
                        
                        
                        c = offset < 0 ? '-':'+';
                        s = string.Format("(GMT {0}{1}:{2:00})", c, h, m);
                        try
                        {
                            // Seconds are dropped. A field out of range, such as month 0, throws
                            // here and leads to the all-zero text below.
                            System.DateTime t = new System.DateTime(Year, Month, Day, Hour, Minute, 0);
                            t = t.AddMinutes(offset);
                            // The zone text from above sits between time and date. For hour 23,
                            // minute 5 and offset 120, AddMinutes rolls into the next day and
                            // gives "1:05 (GMT +2:00)" followed by that date.
                            s = string.Format("{0}:{1:00} {5} {2}.{3}.{4}", t.Hour, t.Minute,
                                                        t.Day, t.Month, t.Year, s);
                        }
                        catch (ArgumentOutOfRangeException)
                        { errFlag = true; }

                        if (errFlag)
                        {
                            s = string.Format("{0}:{1:00} {5} {2}.{3}.{4}", 0, 0,
                                                        0, 0, 0, s);

                        }

                        // A value without the actual bit gets a leading "*".
                        if (!isActual)
                        {
                            s = notActual + s;
                        }
                    }
                }
                return s;
            }
        }

    }
}
