// Stand-in for Unity's MasterServer and HostData: registers, unregisters and lists hosts at the master
// server stand-in (stubs/Server) at ipAddress:port, one line of tab-separated fields each way; a host stays
// listed while its registration's connection is open. A call waits for the server a second at most to
// connect and a second to answer, so a frame doesn't hang when nothing listens: registering then fails
// through OnFailedToConnectToMasterServer, and the host list is empty. Answers come through
// OnMasterServerEvent on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine
{
	public sealed partial class MasterServer
	{
		const int Timeout = 1000;		// ms
		static TcpClient registration;
		static string[] registered;		// the registration's line, but its player count
		static HostData[] received = new HostData[0];

		public static string ipAddress { get; set; }
		public static int port { get; set; }
		public static int updateRate { get; set; }

		public static void RegisterHost(string gameTypeName, string gameName) { RegisterHost(gameTypeName, gameName, ""); }
		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			NetworkPlayer me = Network.player;
			UnregisterHost();
			registered = new[] { "register", gameTypeName, gameName, comment, me.ipAddress, me.port.ToString(), (Network.maxConnections + 1).ToString() };
			registration = Send(Registration());
			if (Answer(registration).Count == 1)
				Network.Post("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
			else
			{
				UnregisterHost();
				Network.Post("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed);
			}
		}

		// A player joined or left this host: its registration lists the host's players anew (while the server is there).
		internal static void PlayersChanged()
		{
			try { if (registration != null) Write(registration, Registration()); }
			catch (IOException) { }
		}

		// The registration's line: its fields and the host's players (this one and those joined).
		static string[] Registration() { return registered.Append((Network.connections.Length + 1).ToString()).ToArray(); }

		// The master server drops the host with its connection.
		public static void UnregisterHost()
		{
			if (registration != null)
				registration.Close();
			registration = null;
		}

		public static void RequestHostList(string gameTypeName)
		{
			List<HostData> hosts = new List<HostData>();
			using (TcpClient list = Send("list", gameTypeName))
				foreach (string line in Answer(list, true))
				{
					string[] f = line.Split('\t');		// type, name, comment, ip, port, player limit, players
					hosts.Add(new HostData { gameName = f[1], comment = f[2], ip = new[] { f[3] }, port = int.Parse(f[4]),
						guid = f[3] + ":" + f[4], connectedPlayers = int.Parse(f[6]), playerLimit = int.Parse(f[5]) });
				}
			received = hosts.ToArray();
			Network.Post("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList() { return received; }
		public static void ClearHostList() { received = new HostData[0]; }

		// A connection to the master server with the line sent; null when it can't be reached in time.
		static TcpClient Send(params string[] fields)
		{
			TcpClient client = new TcpClient { ReceiveTimeout = Timeout };
			try
			{
				if (!client.ConnectAsync(ipAddress, port).Wait(Timeout))
					throw new TimeoutException();
				Write(client, fields);
				return client;
			}
			catch (Exception)
			{
				client.Close();
				return null;
			}
		}

		static void Write(TcpClient client, string[] fields)
		{
			byte[] line = Encoding.UTF8.GetBytes(string.Join("\t", fields) + "\n");
			client.GetStream().Write(line, 0, line.Length);
		}

		// The server's answer: its first line, or every line till it closes; none when it can't be read in time.
		static List<string> Answer(TcpClient client, bool toTheEnd = false)
		{
			List<string> lines = new List<string>();
			if (client == null)
				return lines;
			try
			{
				StreamReader reader = new StreamReader(client.GetStream());
				for (string line; (lines.Count == 0 || toTheEnd) && (line = reader.ReadLine()) != null; )
					lines.Add(line);
			}
			catch (Exception) { }
			return lines;
		}
	}

	public sealed partial class HostData
	{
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
