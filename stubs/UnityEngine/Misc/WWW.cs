// Stand-in for Unity's WWW and WWWForm (UnityEngine): a real HTTP GET/POST (System.Net.Http, body
// not decompressed) or a file:// read, started when the WWW is made. A coroutine that yields it
// resumes once the answer is in; on its wait the frame blocks (up to the request timeout) until
// then, so game time does not run ahead of a loopback server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IYieldWait
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler
		{
			AutomaticDecompression = System.Net.DecompressionMethods.None,
			UseCookies = false,
		}) { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task m_Task;
		byte[] m_Bytes = Array.Empty<byte>();
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				m_Task = Task.Run(() => ReadFile(url));
			else
				m_Task = Task.Run(() => Send(url, postData, headers));
		}

		public bool isDone => m_Task.IsCompleted;

		// null when the answer came (HTTP 2xx / file read), else what went wrong.
		public string error => isDone ? m_Error : null;

		public byte[] bytes => isDone ? m_Bytes : Array.Empty<byte>();

		public string text => isDone ? Encoding.UTF8.GetString(m_Bytes) : "";

		// Header names upper-cased, as Unity gives them; "STATUS" holds the status line.
		public Dictionary<string, string> responseHeaders => isDone ? m_Headers : new Dictionary<string, string>();

		bool IYieldWait.keepWaiting
		{
			get
			{
				if (!m_Task.IsCompleted) m_Task.Wait(s_Client.Timeout + TimeSpan.FromSeconds(1));
				return !m_Task.IsCompleted;
			}
		}

		void ReadFile(string fileUrl)
		{
			string path;
			try { path = new Uri(fileUrl).LocalPath; }
			catch (UriFormatException) { path = fileUrl.Substring("file://".Length); }
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				m_Error = "Couldn't open file " + path;
			}
		}

		async Task Send(string target, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false);
				Dictionary<string, string> hs = new Dictionary<string, string>();
				hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
				foreach (var h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				foreach (var h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				m_Headers = hs;
				if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
			{
				m_Error = e.Message;
			}
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

		// The fields url-encoded (UTF-8), as sent with Content-Type application/x-www-form-urlencoded.
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
