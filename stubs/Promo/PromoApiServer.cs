// Stand-in for the cross-promotion API server (the ad service behind MagmaIntroScreen.apiUrl and
// zalrivia.apiUrl): a small HTTP server on 127.0.0.1.
//   POST <base>prehome   (PromoApiServer.IntroPath)    -> promo/prehome.json, the intro screen's list
//   POST <base>zalrivia  (PromoApiServer.ZalriviaPath) -> promo/zalrivia.json, news, more games, promos, app of the day
//   a POST to either carrying the form field "a" is a click report: printed ("promo click: ..."),
//   kept in Clicks, answered {"OK":1}
//   GET  <base>icons/<anything>.png -> a blank 1x1 PNG
// The data files are read from promo/ beside the program at each request; "{base}" in them becomes
// the server's base URL. A request whose Accept-Encoding names gzip gets a gzip body with
// Content-Encoding: gzip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class PromoApiServer
{
	public const string IntroPath = "prehome";
	public const string ZalriviaPath = "zalrivia";

	static readonly object gate = new object();
	static HttpListener listener;
	static string baseUrl;
	static readonly List<string> clicks = new List<string>();

	static readonly byte[] blankPng = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

	/// <summary>Starts the server (once) and returns its base URL, "http://127.0.0.1:PORT/".</summary>
	public static string Start()
	{
		lock (gate)
		{
			if (listener != null)
				return baseUrl;
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			baseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			HttpListener l = listener;
			new Thread(() => Serve(l)) { IsBackground = true, Name = "PromoApiServer" }.Start();
			return baseUrl;
		}
	}

	public static void Stop()
	{
		lock (gate)
		{
			if (listener == null)
				return;
			listener.Close();
			listener = null;
			baseUrl = null;
		}
	}

	/// <summary>The click reports received so far, as printed.</summary>
	public static string[] Clicks
	{
		get { lock (clicks) return clicks.ToArray(); }
	}

	static void Serve(HttpListener l)
	{
		while (l.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); }
			catch (Exception) { return; }
			try { Answer(ctx); }
			catch (Exception e) { Console.Error.WriteLine("promo server: " + e.Message); }
			finally { ctx.Response.Close(); }
		}
	}

	static void Answer(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
		if (path.StartsWith("icons/") && path.EndsWith(".png"))
		{
			Send(ctx, blankPng, "image/png");
			return;
		}
		if (path != IntroPath && path != ZalriviaPath)
		{
			ctx.Response.StatusCode = 404;
			return;
		}

		Dictionary<string, string> form = ReadForm(ctx.Request);
		string json;
		if (form.ContainsKey("a"))
		{
			List<string> fields = new List<string>();
			foreach (KeyValuePair<string, string> kv in form)
				fields.Add(kv.Key + "=" + kv.Value);
			string report = path + " " + string.Join(" ", fields);
			lock (clicks) clicks.Add(report);
			Console.WriteLine("promo click: " + report);
			json = "{\"OK\":1}";
		}
		else
		{
			string file = Path.Combine(AppContext.BaseDirectory, "promo", path + ".json");
			json = File.ReadAllText(file).Replace("{base}", baseUrl);
		}

		byte[] body = Encoding.UTF8.GetBytes(json);
		string accept = ctx.Request.Headers["Accept-Encoding"];
		if (accept != null && accept.Contains("gzip"))
		{
			MemoryStream ms = new MemoryStream();
			using (GZipStream gz = new GZipStream(ms, CompressionLevel.Optimal, true))
				gz.Write(body, 0, body.Length);
			body = ms.ToArray();
			ctx.Response.AddHeader("Content-Encoding", "gzip");
		}
		Send(ctx, body, "application/json; charset=utf-8");
	}

	static void Send(HttpListenerContext ctx, byte[] body, string type)
	{
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
	}

	/// <summary>The url-encoded form of a POST (WWWForm's).</summary>
	static Dictionary<string, string> ReadForm(HttpListenerRequest req)
	{
		string text = string.Empty;
		if (req.HasEntityBody)
			using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8))
				text = r.ReadToEnd();
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
		}
		return form;
	}
}
