// Stand-in for the game's server, which is not here: a plain HTTP server on 127.0.0.1 that
// answers every message the game's Service sends (POST {base}api.php?message=X) from the player's
// state kept in memory, and serves the static XML files that DataManager fetches (GET {base}assets/...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class GameServer
{
	public static int Main(string[] args)
	{
		int port = 8080;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
		}

		Start(port);
		Console.WriteLine("game server stand-in listening on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	/// <summary>
	/// Loads the data folder and answers requests on 127.0.0.1:port on a background thread.
	/// </summary>
	public static HttpListener Start(int port)
	{
		string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
		GameData.Load(dataDir);
		Api api = new Api();

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Thread thread = new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					lock (api) Serve(ctx, api, dataDir);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e);
					Send(ctx.Response, 500, "text/plain", e.Message);
				}
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	static void Serve(HttpListenerContext ctx, Api api, string dataDir)
	{
		HttpListenerRequest req = ctx.Request;
		string path = req.Url.AbsolutePath;
		if (path.EndsWith("api.php"))
		{
			Dictionary<string, string> form = ReadForm(req);
			foreach (string k in req.QueryString.AllKeys)
			{
				if (k != null && !form.ContainsKey(k)) form[k] = req.QueryString[k];
			}
			string message = form.ContainsKey("message") ? form["message"] : string.Empty;
			string reply = api.Handle(message, form);
			Console.WriteLine(req.HttpMethod + " " + message + " -> " + (reply.Length > 160 ? reply.Substring(0, 160) + "..." : reply));
			Send(ctx.Response, 200, "application/json", reply);
			return;
		}

		string root = Path.GetFullPath(dataDir) + Path.DirectorySeparatorChar;
		string file = Path.GetFullPath(Path.Combine(dataDir, Uri.UnescapeDataString(path).TrimStart('/')));
		bool found = req.HttpMethod == "GET" && file.StartsWith(root) && File.Exists(file);
		Console.WriteLine(req.HttpMethod + " " + path + (found ? "" : " (not found)"));
		if (found)
		{
			Send(ctx.Response, 200, file.EndsWith(".xml") ? "text/xml" : "application/octet-stream", File.ReadAllText(file));
		}
		else
		{
			Send(ctx.Response, 404, "text/plain", "not found");
		}
	}

	// Reads a url-encoded form body (what WWWForm sends) into name/value pairs.
	static Dictionary<string, string> ReadForm(HttpListenerRequest req)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		if (!req.HasEntityBody) return form;
		string body;
		using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[k] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	static void Send(HttpListenerResponse res, int status, string type, string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		res.StatusCode = status;
		res.ContentType = type + "; charset=utf-8";
		res.ContentLength64 = bytes.Length;
		res.OutputStream.Write(bytes, 0, bytes.Length);
		res.OutputStream.Close();
	}
}
