// Stand-in for the game's servers, which can't be had: its web server (server date, co-op server list,
// RockPay payment grants, ad activation report) and Unity's master server (the online co-op host list),
// both on one port of 127.0.0.1. A connection whose first line is an HTTP GET is a web request; any other
// speaks the master server's lines of tab-separated fields: "register" (type, name, comment, ip, port,
// player limit, players) keeps that host listed till its connection ends (a later one on it lists it anew),
// "list" (type) answers the hosts of that type, one a line, and closes. `dotnet run --project stubs/Server [-- PORT]`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class GameServers
{
	public const int DefaultPort = 23466;		// Global's default server port
	readonly TcpListener listener;
	readonly Dictionary<TcpClient, string[]> hosts = new Dictionary<TcpClient, string[]>();

	public static void Main(string[] args)
	{
		GameServers servers = new GameServers(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
		Console.WriteLine("[server] web server and master server on " + servers.listener.LocalEndpoint);
		Thread.Sleep(Timeout.Infinite);
	}

	public GameServers(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(() =>
		{
			for (;;)		// till Stop makes AcceptTcpClient throw
			{
				TcpClient client = listener.AcceptTcpClient();
				Task.Run(() => Serve(client));
			}
		});
	}

	public void Stop()
	{
		listener.Stop();
		lock (hosts)
			foreach (TcpClient host in hosts.Keys)
				host.Close();
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			try		// till the other side is gone
			{
				StreamReader reader = new StreamReader(client.GetStream());
				StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
				for (string line; (line = reader.ReadLine()) != null; )
				{
					if (line.StartsWith("GET "))
					{
						while (reader.ReadLine() is string header && header.Length > 0) { }
						Web(writer, line.Split(' ')[1].Split('?')[0]);
						break;
					}
					string[] fields = line.Split('\t');
					if (fields[0] == "register")
					{
						lock (hosts)
							hosts[client] = fields.Skip(1).ToArray();
						writer.WriteLine("registered");
					}
					else if (fields[0] == "list")
					{
						foreach (string host in List(fields[1]))
							writer.WriteLine(host);
						break;
					}
				}
			}
			finally
			{
				lock (hosts)
					hosts.Remove(client);
			}
		}
	}

	// The hosts registered with exactly that game type.
	string[] List(string type)
	{
		lock (hosts)
			return hosts.Values.Where(h => h[0] == type).Select(h => string.Join("\t", h)).ToArray();
	}

	// The web server's answers, in the forms their callers parse.
	void Web(StreamWriter writer, string path)
	{
		IPEndPoint me = (IPEndPoint)listener.LocalEndpoint;
		string body;
		switch (path)
		{
			case "/date": body = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(); break;		// this machine's clock
			case "/serverinfo": body = "Local|0|" + me.Address + "|" + me.Port + "|" + me.Address + "|" + me.Port; break;	// name|signal|master server|facilitator (none needed here: the same)
			case "/rockpay/get": case "/rockpay/del": body = "0"; break;		// billing: nothing was paid
			case "/active": body = "{\"c\":0}<br/>"; break;		// the activation report is taken
			default: writer.Write("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"); return;
		}
		writer.Write("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
	}
}
