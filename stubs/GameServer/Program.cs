// Stand-in for the game's server: the command line entry. `GameServer [port]` listens on
// 127.0.0.1:<port> (0 picks a free port, no argument means 8765, the default of the game's
// config), prints "listening ws://127.0.0.1:<port>/" and runs until standard input closes.
using System;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8765;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer [port]");
				return 2;
			}
			Server server = new Server();
			port = server.start(port);
			Console.WriteLine("listening ws://127.0.0.1:" + port + "/");
			Console.Out.Flush();
			while (Console.In.ReadLine() != null) { }
			server.stop();
			return 0;
		}
	}
}
