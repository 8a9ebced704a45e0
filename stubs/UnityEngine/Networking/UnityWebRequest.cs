// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through one shared HttpClient to the URL it is given.
// SendWebRequest runs the call as a background task; coroutines see it end through isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		public string url;
		public string method;
		public UploadHandler uploadHandler;
		public DownloadHandler downloadHandler;

		readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		UnityWebRequestAsyncOperation operation;
		volatile bool done;

		public long responseCode { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isDone { get { return done; } }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
		}

		public void SetRequestHeader(string name, string value) { headers[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			operation = new UnityWebRequestAsyncOperation();
			Task.Run(Send);
			return operation;
		}

		async Task Send()
		{
			try
			{
				using var request = new HttpRequestMessage(new HttpMethod(method), url);
				if (uploadHandler != null && uploadHandler.data != null)
				{
					request.Content = new ByteArrayContent(uploadHandler.data);
					string type = headers.TryGetValue("Content-Type", out string t) ? t : "application/octet-stream";
					request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
				}
				foreach (var h in headers)
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
						request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using HttpResponseMessage response = await client.SendAsync(request);
				byte[] data = await response.Content.ReadAsByteArrayAsync();
				responseCode = (long)response.StatusCode;
				downloadHandler?.Receive(data);
			}
			catch (Exception)
			{
				isNetworkError = true;
			}
			finally
			{
				done = true;
				Volatile.Write(ref operation.finished, true);
			}
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public abstract class UploadHandler
	{
		public byte[] data { get; protected set; }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}

	public abstract class DownloadHandler
	{
		volatile byte[] received;
		public string text { get { return received == null ? "" : Encoding.UTF8.GetString(received); } }
		internal void Receive(byte[] bytes) { received = bytes; }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
