/*
 * Round-trips a connection store through a temporary file. Connections of three kinds are stored
 * and saved, then read into a fresh list whose active type, direct index and per-kind lists must
 * match what was stored.
 */
using System.IO;
using System.Linq;
using FenteVo.Communication.InteliComServer;
using FenteVo.IBNTConfig.ConnectionStore;
using Xunit;

namespace FenteVo.IBNTConfig.Tests
{
    public class ConnStoreTests
    {
        [Fact]
        public void StoredConnectionsComeBackFromFile()
        {
            string lFile = Path.GetTempFileName();
            try
            {
                TIBNTConnStoreList lList = new TIBNTConnStoreList();
                lList.StoreConnection(TCommunicationType.ctDirect, 2, "COM3 - USB", "COM3 - USB");
                lList.StoreConnection(TCommunicationType.ctEthernet, 0, "127.0.0.1", "127.0.0.1");
                lList.StoreConnection(TCommunicationType.ctEthernet, 0, "127.0.0.2:2000", "127.0.0.2:2000");
                lList.StoreConnection(TCommunicationType.ctEthernet, 0, "127.0.0.1", "127.0.0.1");
                // This is the last connection stored, and its kind is expected back as the active
                // type. Its address and ID land in separate lists.
                lList.StoreConnection(TCommunicationType.ctAirgate, 0, "127.0.0.3", "ID42");
                Assert.True(lList.SaveToFile(lFile));

                TIBNTConnStoreList lLoaded = new TIBNTConnStoreList();
                Assert.True(lLoaded.LoadFromFile(lFile));
                Assert.Equal(TCommunicationType.ctAirgate, lLoaded.ActiveConnType);
                Assert.Equal(2, lLoaded.GetDirectConnStore().Index);
                Assert.Equal(new[] { "127.0.0.1", "127.0.0.2:2000" },
                             lLoaded.GetEthernetConnStore().IPList.Select(i => i.Text));
                Assert.Equal(new[] { "127.0.0.3" }, lLoaded.GetAirgateConnStore().IPList.Select(i => i.Text));
                Assert.Equal(new[] { "ID42" }, lLoaded.GetAirgateConnStore().AirGateIDList.Select(i => i.Text));
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary file never outlives the
                // test.
                File.Delete(lFile);
            }
        }
    }
}
