/*
 * Fakes an answering module on the loopback discovery port. The test checks that a search lists
 * every answer with the right address, and that a later silent search empties the list.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FenteVo.Communication.Core;
using FenteVo.IBNTConfig.Communication.Discovery;
using Xunit;

namespace FenteVo.IBNTConfig.Tests
{
	public class DiscoveryTests
	{
		[Fact]
		public async Task DiscoveryListsAnsweringModules()
		{
			Environment.SetEnvironmentVariable(DiscoveryDevice.AddressVariable, "127.0.0.1");
			using (UdpClient lModules = new UdpClient(new IPEndPoint(IPAddress.Loopback, DiscoveryDevice.DiscoveryPort)))
			{
				// Without this timeout, a missing probe would block the responder task forever
				// instead of failing the test.
				lModules.Client.ReceiveTimeout = 5000;
				Task lResponder = Task.Run(() =>
				{
					IPEndPoint lFrom = null;
					lModules.Receive(ref lFrom);
					// The first answer has type NT and the second type COM; only the NT one is
					// expected to count as supported.
					foreach (string lAnswer in new[] { "type=NT\nport=23\nunit=1,Gen 1", "type=COM\nport=2000" })
					{
						byte[] lData = Encoding.UTF8.GetBytes(lAnswer);
						lModules.Send(lData, lData.Length, lFrom);
					}
				});

				TDiscovery lDiscovery = new TDiscovery();
				lDiscovery.Discovery(500);
				await lResponder;

				Assert.Equal(2, lDiscovery.Count);
				TExploredDevice lNT = lDiscovery.Single(d => d.IsSupported);
				// The supported device is expected as the bare address even though it announced
				// port 23, while the other carries its port.
				Assert.Equal("127.0.0.1", lNT.GetConnectionAddr());
				Assert.Equal("127.0.0.1:2000", lDiscovery.Single(d => !d.IsSupported).GetConnectionAddr());

				// a search nobody answers leaves the list empty (Refresh)
				lDiscovery.Discovery(100);
				Assert.Empty(lDiscovery);
			}
		}
	}
}
