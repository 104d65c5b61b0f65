/*
 * Parses a device log from one byte buffer: a two-byte little-endian count, then that many
 * variable-length records. Each record is nine header bytes of date, time, weekday and zone,
 * followed by a zero-terminated ASCII message. Each record reports how many bytes it consumed so
 * the list can step to the next one, and GetText joins the formatted records.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FenteVo.IBNTConfig.Configuration
{
    /// <summary>
    /// One article from log list
    /// </summary>
    public class TIBNTLogListItem
    {
        public int ItemLen { get; set; }

        protected ushort year { get; set; }
        protected byte month { get; set; }
        protected byte day { get; set; }
        protected byte hour { get; set; }
        protected byte minute { get; set; }
        protected byte sec { get; set; }
        protected byte dayOfWeek { get; set; }
        protected byte timeZone { get; set; }
        protected string message { get; set; }

        public TIBNTLogListItem(byte[] AArray, int AIdx)
        {
            int lIdx = AIdx;

            message = "";
            ItemLen = 0;

            // The year is little-endian: bytes 34 12 give 0x1234.
            year = (ushort)(AArray[lIdx++] + AArray[lIdx++] * 256);
            month = AArray[lIdx++];
            day = AArray[lIdx++];
            hour = AArray[lIdx++];
            minute = AArray[lIdx++];
            sec = AArray[lIdx++];
            dayOfWeek = AArray[lIdx++];
            timeZone = AArray[lIdx++];

            // The message runs until a zero byte or the end of the buffer.
            for (; (lIdx < AArray.Length); lIdx++)
            {
                if (AArray[lIdx] == 0)
                    break;
                message += Encoding.ASCII.GetString(AArray, lIdx, 1);
            }
            // Steps past the terminator so ItemLen covers it. For example, 9 header bytes plus a
            // 3-character message gives 13.
            lIdx++;
            ItemLen = lIdx - AIdx;
        }

        public override string ToString()
        {
            // Prints day.month.year, then the time labelled GMT, then the message, as one
            // CRLF-terminated line per record.
            return string.Format("{0:00}.{1:00}.{2:0000}, {3:00}:{4:00}:{5:00}(GMT) - {7}\r\n",
                day, month, year, hour, minute, sec, timeZone, message);
        }
    }

    /// <summary>
    /// List of articles for items from log
    /// </summary>
    public class TIBNTLogList : List<TIBNTLogListItem>
    {
        public TIBNTLogList(byte[] AArray)
            : base()
        {
            int lIdx = 0;
            // First two bytes are count of logs
            ushort lCount = (ushort)(AArray[lIdx++] + AArray[lIdx++] * 256);
            // Records are read back to back, each starting where the previous one's ItemLen ends.
            for (int i = 0; i < lCount; i++)
            {
                TIBNTLogListItem lLLI = new TIBNTLogListItem(AArray, lIdx);
                Add(lLLI);
                lIdx += lLLI.ItemLen;
            }
        }

        public string GetText()
        {
            StringBuilder lRes = new StringBuilder();
            foreach (TIBNTLogListItem lLLI in this)
            {
                lRes.Append(lLLI.ToString());
            }
            return lRes.ToString();
        }
    }
}
