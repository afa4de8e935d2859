// Stand-in for the game server: answers a POST to /PATH with the file DATA_DIR/PATH.json, and
// 404 where there is none; prints each request's path and form.
// Usage: GameServer DATA_DIR [PREFIX], PREFIX by default http://localhost:8080/
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class GameServer
{
	public static void Main(string[] args)
	{
		string prefix = args.Length > 1 ? args[1] : "http://localhost:8080/";
		Start(args[0], prefix, Console.Out);
		Console.WriteLine("listening on " + prefix);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(string dataDir, string prefix, TextWriter log)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Task.Run(() => Serve(listener, dataDir, TextWriter.Synchronized(log)));
		return listener;
	}

	private static async Task Serve(HttpListener listener, string dataDir, TextWriter log)
	{
		while (listener.IsListening)
		{
			HttpListenerContext context = await listener.GetContextAsync();
			string path = context.Request.Url.AbsolutePath.Trim('/');
			string form = new StreamReader(context.Request.InputStream).ReadToEnd();
			log.WriteLine(path + " " + form);
			string file = Path.Combine(dataDir, path + ".json");
			HttpListenerResponse response = context.Response;
			if (context.Request.HttpMethod == "POST" && File.Exists(file))
			{
				byte[] body = Encoding.UTF8.GetBytes(File.ReadAllText(file));
				response.ContentType = "application/json";
				response.OutputStream.Write(body, 0, body.Length);
			}
			else
			{
				response.StatusCode = 404;
			}
			response.Close();
		}
	}
}
