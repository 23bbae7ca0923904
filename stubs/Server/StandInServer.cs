// Stand-in for the two outside services the game calls, on 127.0.0.1: the promotion service
// (answers the promo request with the list in promo.json and serves a blank image) and the data
// server (keeps each posted record in a file, one a table, and answers "OK").
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Server
{
	public sealed class StandInServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly string dataFolder;

		public int Port { get; }

		/// <summary>Port 0 takes a free one.</summary>
		public StandInServer(int port, string dataFolder)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			this.dataFolder = dataFolder;
			Directory.CreateDirectory(dataFolder);
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			byte[] body;
			if (path.EndsWith("/promo_.html"))
				body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "promo.json"));
			else if (path.EndsWith(".png"))
				body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
			else if (path.EndsWith("/store.php"))
				body = Encoding.UTF8.GetBytes(Store(context.Request));
			else
			{
				context.Response.StatusCode = 404;
				body = new byte[0];
			}
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		/// <summary>Appends the posted record to its table's file, one record a line.</summary>
		string Store(HttpListenerRequest request)
		{
			string form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			string table = null, data = null;
			foreach (string field in form.Split('&'))
			{
				string[] pair = field.Split('=', 2);
				string value = pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty;
				if (pair[0] == "table")
					table = value;
				else if (pair[0] == "data")
					data = value;
			}
			if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(data))
				return "ERROR";
			lock (listener)
				File.AppendAllText(Path.Combine(dataFolder, table + ".jsonl"), data.Replace("\n", " ") + "\n");
			return "OK";
		}

		public void Dispose()
		{
			listener.Stop();
			listener.Close();
		}
	}
}
