// Stands in for the game's server (api.game-server.example, dl.game-server.example).
// A small HTTP/1.1 server on 127.0.0.1 that the engine stand-in's WWW reaches through HTTP_PROXY,
// so requests come in proxy form ("POST http://api.game-server.example/api/version HTTP/1.1").
// It answers each path ServerControl posts to, in the shape its handler reads (strings only),
// and serves the download host's event bundles (/event_data/...); everything else answers 404.
// State is in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public class GameServer
{
	TcpListener listener;
	string dataDir = Path.Combine(AppContext.BaseDirectory, "server_data");
	Dictionary<string, string> myCodes = new Dictionary<string, string>();   // uuid -> its invite code
	Dictionary<string, string> entered = new Dictionary<string, string>();   // uuid -> invite code it entered
	HashSet<string> usedSerials = new HashSet<string>();                     // uuid + "/" + serial code
	HashSet<string> clearedEvents = new HashSet<string>();                   // uuid + "/" + event id
	int purchases = 0;
	// The versions it answers (major.minor.build): the least the game may run as, and the latest.
	public string least = "2.1.0", latest = "2.1.0";
	// Every path asked for, in order (what the game called).
	public List<string> requests = new List<string>();

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public static GameServer Start(int port)
	{
		GameServer s = new GameServer();
		s.listener = new TcpListener(IPAddress.Loopback, port);
		s.listener.Start();
		Task.Run(s.AcceptLoop);
		return s;
	}

	async Task AcceptLoop()
	{
		try
		{
			while (true)
			{
				TcpClient c = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
				_ = Task.Run(() => Serve(c));
			}
		}
		catch (ObjectDisposedException) { }
		catch (SocketException) { }
	}

	void Serve(TcpClient c)
	{
		using (c)
		{
			NetworkStream ns = c.GetStream();
			// Headers: read byte by byte up to the blank line, then Content-Length bytes of body.
			List<byte> head = new List<byte>();
			while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
			{
				int b = ns.ReadByte();
				if (b < 0) return;
				head.Add((byte)b);
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
			string[] req = lines[0].Split(' ');
			int len = 0;
			foreach (string l in lines)
				if (l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) len = int.Parse(l.Substring(15).Trim());
			byte[] body = new byte[len];
			for (int n = 0; n < len; ) { int r = ns.Read(body, n, len - n); if (r <= 0) return; n += r; }

			// Absolute form (proxy) or origin form: keep the path only.
			string path = req[1].StartsWith("/") ? req[1] : new Uri(req[1]).AbsolutePath;
			string reply = null;
			byte[] bundle = null;
			lock (requests) requests.Add(path);
			if (path.StartsWith("/api/"))
			{
				lock (this) reply = Answer(path.Substring(5), Encoding.UTF8.GetString(body));
			}
			else if (path.StartsWith("/event_data/")) bundle = Bundle(Path.GetFileNameWithoutExtension(path));
			byte[] data = bundle ?? Encoding.UTF8.GetBytes(reply ?? "not found");
			string status = reply != null || bundle != null ? "200 OK" : "404 Not Found";
			string type = bundle != null ? "application/octet-stream" : reply != null ? "application/json" : "text/plain";
			byte[] rh = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
			ns.Write(rh, 0, rh.Length);
			ns.Write(data, 0, data.Length);
		}
	}

	// The download host's event_data/<platform>/<name>.unity3d: the engine stand-in's plain bundle
	// (a zip of named entries) of the files in server_data/event_data/<name>, made now; data_none is
	// the empty bundle; null (404) for any other name.
	byte[] Bundle(string name)
	{
		string dir = Path.Combine(dataDir, "event_data", name);
		if (!Directory.Exists(dir) && name != "data_none") return null;
		MemoryStream ms = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
				{
					ZipArchiveEntry e = zip.CreateEntry(Path.GetFileName(f));
					e.LastWriteTime = new DateTimeOffset(2013, 1, 1, 0, 0, 0, TimeSpan.Zero);
					using (Stream s = e.Open()) s.Write(File.ReadAllBytes(f));
				}
		return ms.ToArray();
	}

	// The bodies are JSON built by string concatenation; read the quoted field asked for.
	static string Field(string body, string name)
	{
		Match m = Regex.Match(body, "\"" + name + "\"\\s*:\\s*\"([^\"]*)\"");
		return m.Success ? m.Groups[1].Value : string.Empty;
	}

	// "OK" for a code another uuid holds (one given out here or a listed player's in players.txt)
	// that this uuid may still enter, "NG" for its own code or a second entry, null for a code
	// nobody holds. An OK is recorded.
	string EnterInvite(string uuid, string code)
	{
		string owner = null;
		foreach (KeyValuePair<string, string> kv in myCodes)
			if (kv.Value == code) owner = kv.Key;
		foreach (string line in File.ReadAllLines(Path.Combine(dataDir, "players.txt")))
			if (!line.StartsWith("#") && line.Split(',')[1] == code) owner = line.Split(',')[0];
		if (owner == null) return null;
		if (owner == uuid || entered.ContainsKey(uuid)) return "NG";
		entered[uuid] = code;
		return "OK";
	}

	string Answer(string api, string body)
	{
		string uuid = Field(body, "uuid");
		switch (api)
		{
		case "version":
		{
			string[] m = least.Split('.'), l = latest.Split('.');
			return "{\"m_major\":\"" + m[0] + "\",\"m_minor\":\"" + m[1] + "\",\"m_build\":\"" + m[2] + "\",\"l_major\":\"" + l[0] + "\",\"l_minor\":\"" + l[1] + "\",\"l_build\":\"" + l[2] + "\",\"reward_flag\":\"1\",\"invite_flag\":\"1\"}";
		}
		case "log/access":
		case "log/event":
		case "push":
			return "{\"result\":\"OK\"}";
		case "log/credit":
			// Only a paid purchase (status "1") is recorded as one on the device.
			purchases++;
			return "{\"result\":\"OK\",\"code\":\"" + (100000 + purchases) + "\",\"code_status\":\"" + (Field(body, "status") == "1" ? "1" : "0") + "\"}";
		case "invite/init":
			if (!myCodes.ContainsKey(uuid)) myCodes[uuid] = "F" + (100001 + myCodes.Count);
			return "{\"invite_code\":\"" + myCodes[uuid] + "\"}";
		case "invite/number":
			int count = 0;
			foreach (string code in entered.Values)
				if (code == Field(body, "invite_code")) count++;
			return "{\"invite_count\":\"" + count + "\"}";
		case "invite/code":
			string res = EnterInvite(uuid, Field(body, "invite_code"));
			return res != null ? "{\"res_code\":\"" + res + "\"}" : "{\"error_message\":\"no such code\"}";
		case "people/entry":
			string invite = Field(body, "invite_code");
			return "{\"result\":\"1\",\"res_code\":\"" + (invite.Length > 0 && EnterInvite(uuid, invite) == "OK" ? "ok" : "ng") + "\"}";
		case "item/code":
			string serial = Field(body, "code");
			foreach (string line in File.ReadAllLines(Path.Combine(dataDir, "codes.txt")))
			{
				string[] f = line.Split(',');
				if (line.StartsWith("#") || f[0] != serial) continue;
				bool fresh = usedSerials.Add(uuid + "/" + serial);
				return "{\"item_id\":\"" + f[1] + "\",\"item_count\":\"" + f[2] + "\",\"status\":\"" + (fresh ? "1" : "2") + "\"}";
			}
			return "{\"status\":\"0\"}";
		case "event":
			// Each difficulty's file_size is that of the bundle its file_url names (the game checks
			// its cached copy against it).
			return Regex.Replace(File.ReadAllText(Path.Combine(dataDir, "events.json")), "\"(\\w+_)file_url\":\"[^\"]*/([^/\"]+)\\.unity3d\"",
				m => m.Value + ",\"" + m.Groups[1].Value + "file_size\":\"" + (Bundle(m.Groups[2].Value) ?? new byte[0]).Length + "\"");
		case "event/remains":
			return "{\"event_id\":\"" + Field(body, "event_id") + "\",\"remains\":\"0\"}";
		case "event/clear":
			// "1": the reward is given the first time this uuid clears the event, then "0".
			bool first = clearedEvents.Add(uuid + "/" + Field(body, "event_id"));
			return "{\"event_id\":\"" + Field(body, "event_id") + "\",\"first_reward\":\"" + (first ? "1" : "0") + "\"}";
		case "info":
			return File.ReadAllText(Path.Combine(dataDir, "info.json"));
		}
		return null;
	}
}
