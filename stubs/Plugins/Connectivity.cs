// Stand-in for Xam.Plugin.Connectivity: connected while a network interface is up (loopback counts).
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		public static Connectivity Current { get; } = new Connectivity();
	}

	public class Connectivity
	{
		bool? forced;

		/// <summary>
		/// A test may set it to simulate going offline; null goes back to the interfaces' state.
		/// </summary>
		public bool IsConnected
		{
			get { return forced ?? NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback); }
			set { forced = value; }
		}
	}
}
