// Stand-in for the Unity engine: UnityWebRequest (GET over http/https with HttpClient, or a file:// read) and DownloadHandler.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_Data;

		public byte[] data => m_Data;

		/// <summary>The body read as UTF-8 (a byte order mark is dropped).</summary>
		public string text
		{
			get
			{
				if (m_Data == null)
					return null;
				using (StreamReader reader = new StreamReader(new MemoryStream(m_Data), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}
	}

	/// <summary>What Send() returns; a coroutine that yields it waits until the request has finished.</summary>
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
		public override bool isDone => webRequest.isDone;
	}

	/// <summary>
	/// Send() runs the request on a background task. An answer with status 400 or more is an HTTP error (its body
	/// is still read); no answer at all (or a file that cannot be read) is a network error.
	/// </summary>
	public class UnityWebRequest : IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private volatile bool m_Done;

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public bool isDone => m_Done;

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() };
		}

		public UnityWebRequestAsyncOperation Send()
		{
			Task.Run(Run);
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		private async Task Run()
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					downloadHandler.m_Data = File.ReadAllBytes(uri.LocalPath);
					responseCode = 200;
				}
				else
				{
					using (HttpResponseMessage response = await s_Client.GetAsync(uri))
					{
						responseCode = (long)response.StatusCode;
						downloadHandler.m_Data = await response.Content.ReadAsByteArrayAsync();
						if (responseCode >= 400)
						{
							isHttpError = true;
							error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.Message;
			}
			m_Done = true;
		}

		public void Dispose()
		{
		}
	}
}
