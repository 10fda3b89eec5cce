// Stand-in for Unity's MasterServer and HostData: the master server's host list, kept in memory for
// this machine, the only host it can hold; registering and requesting answer through
// OnMasterServerEvent on the next frame.
namespace UnityEngine
{
	public sealed partial class MasterServer
	{
		static HostData registered;
		static HostData[] received = new HostData[0];

		public static string ipAddress { get; set; }
		public static int port { get; set; }
		public static int updateRate { get; set; }

		public static void RegisterHost(string gameTypeName, string gameName) { RegisterHost(gameTypeName, gameName, ""); }
		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			NetworkPlayer me = Network.player;
			registered = new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, ip = new[] { me.ipAddress },
				port = me.port, guid = me.ipAddress + ":" + me.port, connectedPlayers = 1, playerLimit = Network.maxConnections + 1 };
			Network.Post("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
		}

		public static void UnregisterHost() { registered = null; }

		public static void RequestHostList(string gameTypeName)
		{
			received = registered != null && registered.gameType == gameTypeName ? new[] { registered } : new HostData[0];
			Network.Post("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList() { return received; }
		public static void ClearHostList() { received = new HostData[0]; }
	}

	public sealed partial class HostData
	{
		internal string gameType;
		public string gameName { get; set; }
		public string comment { get; set; }
		public string guid { get; set; }
		public string[] ip { get; set; }
		public int port { get; set; }
		public int connectedPlayers { get; set; }
		public int playerLimit { get; set; }
	}

	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }
}
