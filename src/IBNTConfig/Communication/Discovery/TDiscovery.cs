using System.Collections.Generic;
using FenteVo.Communication.Core;

namespace FenteVo.IBNTConfig.Communication.Discovery
{
	/// <summary>
	/// The devices found by the last search.
	/// </summary>
	public class TDiscovery : List<TExploredDevice>
	{
		// Blocks up to ATimeout ms while the answers come in.
		public void Discovery(int ATimeout)
		{
			Clear();
			foreach (DiscoveryDevice lDevice in DiscoveryDevice.Search(ATimeout))
				Add(new TExploredDevice(lDevice));
		}
	}
}
