// Stand-in for Unity's WWW and WWWForm: real HTTP. The setting UNITY_HOSTS
// ("host=127.0.0.1:port;other=...") points a host name at a local address, served over plain HTTP.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) { fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value)); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}

	/// <summary>The request runs in the background; a coroutine that yields it resumes once it has answered.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<(byte[] body, string error)> request;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, Route(url));
			message.Content = new ByteArrayContent(postData);
			message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			foreach (KeyValuePair<string, string> header in headers)
				message.Headers.TryAddWithoutValidation(header.Key, header.Value);
			request = Send(message);
		}

		static string Route(string url)
		{
			Uri uri = new Uri(url);
			string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? string.Empty;
			foreach (string entry in hosts.Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] pair = entry.Split('=');
				if (pair.Length == 2 && pair[0].Trim() == uri.Host)
					return "http://" + pair[1].Trim() + uri.PathAndQuery;
			}
			return url;
		}

		static async Task<(byte[], string)> Send(HttpRequestMessage message)
		{
			try
			{
				HttpResponseMessage response = await client.SendAsync(message);
				byte[] body = await response.Content.ReadAsByteArrayAsync();
				return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (new byte[0], e.Message);
			}
		}

		/// <summary>Waits for the answer so that a frame sees the request done, as a headless run needs.</summary>
		public bool isDone { get { return request.Wait(TimeSpan.FromSeconds(15)); } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? request.Result.error : null; } }
		byte[] bytes { get { return isDone ? request.Result.body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>A PNG's size is read from its header; other data gives an empty texture.</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				Texture2D t = new Texture2D { name = "texture" };
				if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				{
					t.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
					t.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				}
				return t;
			}
		}

		/// <summary>Form encoding, spaces as "+".</summary>
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
