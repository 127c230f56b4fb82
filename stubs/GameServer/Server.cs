// Stand-in for the game's server: the WebSocket side. A TcpListener on 127.0.0.1 answers the HTTP
// upgrade by hand and wraps each connection in a server WebSocket. Every text message is one request
// {"cmd", "data"}; the answer is {"cmd", "data"} or {"cmd", "error", "data": {}}. All connections share
// one game state (one account), loaded from gamestate.json (see GameState.cs); the handlers are in
// Handlers.cs and the played match in MatchPlayer.cs. A plain HTTP request (no upgrade) gets 404: the
// settings point asset_url here, so the game's asset downloads fail cleanly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Milliseconds between two pushed event groups of a played match.</summary>
		public int eventIntervalMs = 1000;

		private readonly object _lock = new object();
		private readonly List<JsonObject> _received = new List<JsonObject>();
		private readonly List<Connection> _connections = new List<Connection>();
		private TcpListener _listener;
		private CancellationTokenSource _cts;
		private int _port;

		private class Connection
		{
			public WebSocket socket;
			public SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
		}

		public Server(string dataFile = null)
		{
			if (dataFile == null)
				dataFile = Path.Combine(AppContext.BaseDirectory, "gamestate.json");
			load(File.ReadAllText(dataFile));
			initHandlers();
		}

		/// <summary>Starts listening on 127.0.0.1:port (0 = a free port) and returns the port.</summary>
		public int start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			_port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			_cts = new CancellationTokenSource();
			lock (_lock)
			{
				JsonObject settings = (JsonObject)_state["settings"];
				settings["asset_url"] = "http://127.0.0.1:" + _port + "/";
				settings["host_url"] = "http://127.0.0.1:" + _port + "/";
				settings["socket_url"] = "ws://127.0.0.1:" + _port + "/";
			}
			Task.Run(acceptLoop);
			return _port;
		}

		public void stop()
		{
			if (_cts == null) return;
			_cts.Cancel();
			_listener.Stop();
			lock (_lock)
			{
				stopMatch();
				foreach (Connection c in _connections)
					c.socket.Abort();
				_connections.Clear();
			}
		}

		/// <summary>Every request received so far ({"cmd", "data"}), or only those of one cmd.</summary>
		public List<JsonObject> received(string cmd = null)
		{
			lock (_received)
			{
				List<JsonObject> list = new List<JsonObject>();
				foreach (JsonObject r in _received)
					if (cmd == null || (string)r["cmd"] == cmd)
						list.Add((JsonObject)r.DeepClone());
				return list;
			}
		}

		//CONNECTIONS

		private async Task acceptLoop()
		{
			while (!_cts.IsCancellationRequested)
			{
				TcpClient client;
				try { client = await _listener.AcceptTcpClientAsync(_cts.Token); }
				catch (Exception) { return; }
				_ = Task.Run(() => serve(client));
			}
		}

		private async Task serve(TcpClient client)
		{
			Connection conn = null;
			try
			{
				NetworkStream stream = client.GetStream();
				Dictionary<string, string> headers = await readRequestHeaders(stream);
				string key;
				if (headers == null || !headers.TryGetValue("sec-websocket-key", out key))
				{
					byte[] notFound = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					await stream.WriteAsync(notFound, 0, notFound.Length);
					client.Close();
					return;
				}
				string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key.Trim() + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
				byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
				await stream.WriteAsync(answer, 0, answer.Length);

				conn = new Connection();
				conn.socket = WebSocket.CreateFromStream(stream, new WebSocketCreationOptions { IsServer = true, KeepAliveInterval = TimeSpan.Zero });
				lock (_lock) _connections.Add(conn);

				byte[] buffer = new byte[16384];
				MemoryStream message = new MemoryStream();
				while (conn.socket.State == WebSocketState.Open)
				{
					WebSocketReceiveResult r = await conn.socket.ReceiveAsync(new ArraySegment<byte>(buffer), _cts.Token);
					if (r.MessageType == WebSocketMessageType.Close)
					{
						await conn.socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
						break;
					}
					message.Write(buffer, 0, r.Count);
					if (!r.EndOfMessage) continue;
					string text = Encoding.UTF8.GetString(message.ToArray());
					message.SetLength(0);
					if (r.MessageType != WebSocketMessageType.Text) continue;
					JsonObject reply = handleMessage(text);
					await send(conn, reply);
				}
			}
			catch (Exception) { }
			finally
			{
				if (conn != null)
					lock (_lock) _connections.Remove(conn);
				client.Close();
			}
		}

		/// <summary>Reads the HTTP request head byte by byte (the client sends nothing more before the 101).</summary>
		private static async Task<Dictionary<string, string>> readRequestHeaders(NetworkStream stream)
		{
			List<byte> head = new List<byte>();
			byte[] one = new byte[1];
			while (head.Count < 65536)
			{
				int n = await stream.ReadAsync(one, 0, 1);
				if (n == 0) return null;
				head.Add(one[0]);
				int c = head.Count;
				if (c >= 4 && head[c - 4] == '\r' && head[c - 3] == '\n' && head[c - 2] == '\r' && head[c - 1] == '\n')
					break;
			}
			Dictionary<string, string> headers = new Dictionary<string, string>();
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon > 0)
					headers[lines[i].Substring(0, colon).Trim().ToLowerInvariant()] = lines[i].Substring(colon + 1).Trim();
			}
			return headers;
		}

		private static async Task send(Connection conn, JsonObject message)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(message.ToJsonString());
			await conn.sendLock.WaitAsync();
			try
			{
				if (conn.socket.State == WebSocketState.Open)
					await conn.socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
			}
			catch (Exception) { }
			finally { conn.sendLock.Release(); }
		}

		/// <summary>Sends a server-initiated message to every open connection.</summary>
		private void push(string cmd, JsonObject data)
		{
			JsonObject message = new JsonObject { ["cmd"] = cmd, ["data"] = data };
			List<Connection> targets;
			lock (_lock) targets = new List<Connection>(_connections);
			foreach (Connection c in targets)
				send(c, (JsonObject)message.DeepClone()).Wait();
		}

		//DISPATCH

		private JsonObject handleMessage(string text)
		{
			string cmd = "";
			JsonObject data;
			try
			{
				JsonObject request = JsonNode.Parse(text) as JsonObject;
				if (request == null) return errorReply(cmd, "request is not a JSON object");
				cmd = S(request, "cmd");
				data = request["data"] as JsonObject ?? new JsonObject();
				lock (_received)
					_received.Add(new JsonObject { ["cmd"] = cmd, ["data"] = data.DeepClone() });
			}
			catch (JsonException e)
			{
				return errorReply(cmd, "bad JSON: " + e.Message);
			}

			Func<JsonObject, JsonObject> handler;
			if (!_handlers.TryGetValue(cmd, out handler))
				return errorReply(cmd, "unknown cmd");
			try
			{
				JsonObject reply;
				lock (_lock) reply = handler(data);
				if (reply["success"] == null) reply["success"] = true;
				return new JsonObject { ["cmd"] = cmd, ["data"] = reply };
			}
			catch (RequestFailed e)
			{
				return errorReply(cmd, e.Message);
			}
			catch (Exception e)
			{
				return errorReply(cmd, "bad data: " + e.Message);
			}
		}

		private static JsonObject errorReply(string cmd, string reason)
		{
			return new JsonObject { ["cmd"] = cmd, ["error"] = reason, ["data"] = new JsonObject() };
		}

		/// <summary>Thrown by a handler to answer its request with an error.</summary>
		private class RequestFailed : Exception
		{
			public RequestFailed(string reason) : base(reason) { }
		}
	}
}
