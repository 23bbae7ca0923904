// Starts the stand-in server: dotnet run --project stubs/Server -- [--port 8089] [--data server-data]
using System;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8089;
			string data = "server-data";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--data")
					data = args[i + 1];
			}
			using (StandInServer server = new StandInServer(port, data))
			{
				Console.WriteLine("listening on 127.0.0.1:" + server.Port + ", records in " + data);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
