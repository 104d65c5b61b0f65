/*
 * Parses a network list from one byte buffer: a one-byte count followed by that many fixed 22-byte
 * records. Each record holds a 17-byte ASCII name, a four-byte ID read with BitConverter, and a
 * flag byte whose bits mark 2G and 3G support. GetFullText renders the name together with those
 * technologies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenteVo.IBNTConfig.Utils;

namespace FenteVo.IBNTConfig.Configuration
{
    /// <summary>
    /// One network from network list
    /// </summary>
    public class TIBNTNetListItem
    {
        private const int FNameLen = 17;
        public const int ItemLen = 22;

        public string Name { get; set; }
        public uint ID { get; set; }
        private bool GSM { get; set; }
        private bool UTRAN { get; set; }

        public TIBNTNetListItem(byte[] AArray, int AIdx)
        {
            int lIdx = AIdx;

            Name = TUtils.TrimString(Encoding.ASCII.GetString(AArray, lIdx, FNameLen));
            // The ID occupies bytes 17 to 20 of the record and the flag byte is byte 21, which
            // fills the 22-byte ItemLen.
            ID = System.BitConverter.ToUInt32(AArray, lIdx + FNameLen);
            byte lByte = AArray[lIdx + FNameLen + 4];
            GSM = (lByte & 0x01) != 0;
            UTRAN = (lByte & 0x02) != 0;
        }

        public string GetFullText()
        {
            string lRes = Name;
            string lTech = "";
            int lCounter = 0;
            if (GSM)
            {
                lTech += "2G";
                lCounter++;
            }

            if (UTRAN)
            {
                if (lCounter > 0)
                    lTech += ", ";
                lTech += "3G";
                lCounter++;
            }

            // A network with both flags set gives "Name(2G, 3G)"; with neither flag set, only the
            // name is returned.
            if (lCounter > 0)
                lRes += "(" + lTech + ")";

            return lRes;
        }
    }

    /// <summary>
    /// List of networks
    /// </summary>
    public class TIBNTNetList : List<TIBNTNetListItem>
    {
        public TIBNTNetList(byte[] AArray)
            : base()
        {
            int lIdx = 0;
            // First byte is count of networks
            int lCount = AArray[lIdx];
            lIdx++;
            for (int i = 0; i < lCount; i++)
            {
                this.Add(new TIBNTNetListItem(AArray, lIdx));
                lIdx += TIBNTNetListItem.ItemLen;
            }
        }
    }
}
