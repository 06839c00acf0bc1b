// Stands in for the game's server: runs GameServer on 127.0.0.1 until killed.
// Usage: GameServer [--port N]   (default 8080)
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = 8080;
		int i = Array.IndexOf(args, "--port");
		if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);
		GameServer server = GameServer.Start(port);
		Console.WriteLine("game server stand-in on http://127.0.0.1:" + server.Port + " (use it as HTTP_PROXY)");
		Thread.Sleep(Timeout.Infinite);
	}
}
