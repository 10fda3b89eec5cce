// Stand-in for Unity's Ping, with no ICMP: it is done on the next frame; an address on this machine
// (loopback) answers in 0 ms, and any other is unreachable (time -1), as no traffic leaves the machine.
using System.Net;

namespace UnityEngine
{
	public sealed partial class Ping
	{
		readonly int frame = Host.Frame;
		readonly bool reachable;

		public Ping(string address)
		{
			IPAddress ip;
			reachable = IPAddress.TryParse(address, out ip) && IPAddress.IsLoopback(ip);
		}

		public bool isDone { get { return Host.Frame > frame; } }
		public int time { get { return isDone && reachable ? 0 : -1; } }
		public void DestroyPing() { }
	}
}
