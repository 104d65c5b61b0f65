/*
 * Feeds raw buffers to the date-time and GPS data objects and checks the texts they expose. The
 * tests also cover flag bytes, unknown states, short buffers and reset.
 */
using FenteVo.IBNTConfig.Communication.GPS;
using FenteVo.IBNTConfig.DataObject.DateTime;
using Xunit;

namespace FenteVo.IBNTConfig.Tests
{
    public class DataObjectTests
    {
        [Fact]
        public void IBNTDateTimeShowsTimeAndFlags()
        {
            var LTime = new IBNTDateTime();
            Assert.Equal(string.Empty, LTime.Time);
            // flags (actual), year 2024, 17.5. 12:30:00, day of week, zone index 14 = GMT +1:00
            byte[] LBuff = { 2, 0xE8, 0x07, 5, 17, 12, 30, 0, 5, 14 };
            Assert.True(LTime.LoadFromBuff(LBuff));
            // The stored 12:30 is shown as 13:30, shifted by the one hour of the selected zone.
            Assert.Equal("13:30 (GMT +1:00) 17.5.2024", LTime.Time);
            LBuff[0] = 0;
            LTime.LoadFromBuff(LBuff);
            // Flag byte 0 marks the same value with a leading star.
            Assert.Equal("*13:30 (GMT +1:00) 17.5.2024", LTime.Time);
            LBuff[0] = 1;
            LTime.LoadFromBuff(LBuff);
            // Flag byte 1 replaces the whole text with a placeholder, zone included.
            Assert.Equal("##:## ##.##.####", LTime.Time);
            LBuff[0] = 2;
            LBuff[3] = 0;
            LTime.LoadFromBuff(LBuff);
            // A zero month makes time and date read as zeros, while the zone text is still shown.
            Assert.Equal("0:00 (GMT +1:00) 0.0.0", LTime.Time);
        }

        [Fact]
        public void GPSShowsTexts()
        {
            var LGPS = new GPS();
            // 3D fix, latitude 50.123456, longitude -14.5, altitude -12 m, 7 satellites
            byte[] LBuff = { 3, 0xC0, 0xD2, 0xFC, 0x02, 0x60, 0xBF, 0x22, 0xFF, 0xF4, 0xFF, 7, 0 };
            Assert.True(LGPS.LoadFromBuff(LBuff));
            Assert.Equal("3D fix", LGPS.Status);
            Assert.Equal("50.123456°", LGPS.Latitude);
            Assert.Equal("-14.500000°", LGPS.Longitude);
            Assert.Equal("-12 m", LGPS.Altitude);
            Assert.Equal("7", LGPS.Satellites);
            LBuff[0] = 9;
            LGPS.LoadFromBuff(LBuff);
            Assert.Equal("Unknown", LGPS.Status);
            // Five bytes cannot hold the coordinates, so the load fails and the status keeps its
            // earlier text.
            Assert.False(LGPS.LoadFromBuff(new byte[5]));
            Assert.Equal("Unknown", LGPS.Status);
            LGPS.InitData();
            Assert.Equal(string.Empty, LGPS.Latitude);
        }
    }
}
