// Stand-in for the Unity engine (UnityEngine), not Unity itself: WWW and WWWForm over HttpClient.
// The request is made in the constructor, so a yielded WWW is already done. The environment
// setting WWW_REWRITE="FROM=TO" sends a URL that starts with FROM to TO instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient s_Client = new HttpClient();

		public string url { get; }
		public string text { get; } = string.Empty;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string[] rewrite = (Environment.GetEnvironmentVariable("WWW_REWRITE") ?? string.Empty).Split('=', 2);
			if(rewrite.Length == 2 && url.StartsWith(rewrite[0]))
				url = rewrite[1] + url.Substring(rewrite[0].Length);
			this.url = url;

			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if(postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				foreach(KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
					if(!request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value))
						request.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			// A failed request leaves text empty and writes one console line; Unity's WWW reports
			// the failure in an error property that this stub lacks.
			try
			{
				using HttpResponseMessage response = s_Client.Send(request);
				text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
			}
			catch(HttpRequestException e)
			{
				Console.WriteLine("WWW: " + url + ": " + e.Message);
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
