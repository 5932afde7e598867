// Stand-in for the game's servers: the console entry that starts GameServer on 127.0.0.1 until it is stopped.
// dotnet run --project stubs/server -- <http port> <tcp port> [--min-version N] [--promotion] [--end-game-ad] [--notice "text"]
using System;
using System.Threading;

public static class ServerProgram {
	public static void Main(string[] args) {
		ServerOptions options = new ServerOptions();
		for (int i = 2; i < args.Length; i++) {
			if (args[i] == "--min-version") options.MinimumVersion = int.Parse(args[++i]);
			else if (args[i] == "--promotion") options.Promotion = true;
			else if (args[i] == "--end-game-ad") options.EndGameAd = true;
			else if (args[i] == "--notice") options.Notice = args[++i];
		}
		using (new GameServer(int.Parse(args[0]), int.Parse(args[1]), options)) {
			Console.WriteLine("Server stand-in: http://127.0.0.1:" + args[0] + "/, multiplayer 127.0.0.1:" + args[1]);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
