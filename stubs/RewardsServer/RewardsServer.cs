// Stand-in for the game-rewards web service (api.gamerewards.example) that dravaVex calls, not the
// service itself. It listens on 127.0.0.1 at the given port and answers each request with the JSON
// file of its data folder named after the request's path: the segments after /api/rest/ joined by
// '_', the longest leading run that has a file (player_login.json, vgood.json, ...); 404 where none
// has. It prints each request. Usage: RewardsServer PORT [DATA_FOLDER]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class RewardsServer
{
	public static void Main(string[] args)
	{
		string dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
		Start(int.Parse(args[0]), dataFolder);
		Console.WriteLine("RewardsServer: listening on http://127.0.0.1:" + args[0] + "/ with answers from " + dataFolder);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(int port, string dataFolder)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			while(listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch(HttpListenerException) { return; }
				catch(ObjectDisposedException) { return; }
				Answer(context, dataFolder);
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static void Answer(HttpListenerContext context, string dataFolder)
	{
		HttpListenerRequest request = context.Request;
		string line = "RewardsServer: " + request.HttpMethod + " " + request.Url.PathAndQuery;
		if(request.HasEntityBody)
			line += " body: " + new StreamReader(request.InputStream).ReadToEnd();
		Console.WriteLine(line);

		string[] segments = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).SkipWhile(s => s != "rest").Skip(1).ToArray();
		string file = Enumerable.Range(1, segments.Length).Reverse()
			.Select(n => Path.Combine(dataFolder, string.Join("_", segments.Take(n)) + ".json"))
			.FirstOrDefault(File.Exists);

		byte[] body = Encoding.UTF8.GetBytes(file == null ? "{\"kind\":\"error\",\"message\":\"not found\"}" : File.ReadAllText(file));
		context.Response.StatusCode = file == null ? 404 : 200;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}
}
