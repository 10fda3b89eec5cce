// Stands in for the Photon client library (ExitGames.Client.Photon), the old listener API that
// PhotonClient uses: results and events come as System.Collections.Hashtable. The game's server
// can't be had, so the peer opens no socket: Connect reaches the in-process LocalStriveServer
// (LocalStriveServer.cs), and what the server answers waits in a queue until Service() hands it to
// the listener, as the real peer dispatches incoming commands there. The address is kept as text.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public enum DebugLevel : byte { ERROR = 1 }

	public enum StatusCode
	{
		Connect = 1024,
		Disconnect,
		ExceptionOnConnect,
		SecurityExceptionOnConnect,
		InternalReceiveException,
		TimeoutDisconnect,
		TimeoutDisconnectByServer,
		DisconnectByServer,
		ServerReachedUserLimit,
	}

	public interface IPhotonPeerListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OperationResult(byte opCode, int returnCode, System.Collections.Hashtable returnValues, short invocID);
		void PeerStatusCallback(StatusCode statusCode);
		void EventAction(byte eventCode, System.Collections.Hashtable photonEvent);
	}

	public class PhotonPeer
	{
		IPhotonPeerListener listener;
		Queue<Action> incoming = new Queue<Action>();
		LocalStriveServer server;
		short invocations;

		public PhotonPeer(IPhotonPeerListener listener) { this.listener = listener; }

		public bool Connect(string serverAddress, string applicationName)
		{
			server = LocalStriveServer.Instance;
			incoming.Enqueue(() => listener.PeerStatusCallback(StatusCode.Connect));
			return true;
		}

		public void Disconnect()
		{
			if (server == null) return;
			server = null;
			incoming.Enqueue(() => listener.PeerStatusCallback(StatusCode.Disconnect));
		}

		/// <summary>Sends an operation; its result reaches OperationResult on a later Service(). -1 when not connected.</summary>
		public short OpCustom(byte customOpCode, System.Collections.Hashtable customOpParameters, bool sendReliable)
		{
			if (server == null)
			{
				listener.DebugReturn(DebugLevel.ERROR, "OpCustom " + customOpCode + ": not connected");
				return -1;
			}
			short invocID = ++invocations;
			var returnValues = new System.Collections.Hashtable();
			int returnCode = server.Handle(customOpCode, customOpParameters, returnValues);
			incoming.Enqueue(() => listener.OperationResult(customOpCode, returnCode, returnValues, invocID));
			return invocID;
		}

		/// <summary>Hands what has arrived so far to the listener, in order.</summary>
		public void Service()
		{
			for (int n = incoming.Count; n > 0; n--)
				incoming.Dequeue()();
		}
	}
}

// UIShop.PartPreview.cs keeps an unused alias to ExitGames.Client.Photon.Hashtable. This library version has
// no such type (its listener takes System.Collections.Hashtable, and a type of that name here would
// make PhotonClient's bare Hashtable ambiguous), so the name exists only as this empty namespace.
namespace ExitGames.Client.Photon.Hashtable { }
