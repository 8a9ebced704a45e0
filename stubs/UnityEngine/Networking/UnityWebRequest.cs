// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through one shared HttpClient to the URL it is given.
// SendWebRequest runs the call as a background task; coroutines see it end through isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		public string url;
		public string method = "GET";
		// Seconds; 0 means no limit.
		public int timeout;
		public UploadHandler uploadHandler;
		public DownloadHandler downloadHandler;

		readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		UnityWebRequestAsyncOperation operation;
		volatile bool done;

		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return responseCode >= 400; } }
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

		// As Unity: the string is URL-escaped and sent as a form body.
		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] body = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData));
			var upload = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
			return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), upload);
		}

		public void SetRequestHeader(string name, string value) { headers[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
			operation = new UnityWebRequestAsyncOperation(this);
			Task.Run(Send);
			return operation;
		}

		async Task Send()
		{
			var token = cancel.Token;
			CancellationTokenSource limit = null;
			try
			{
				if (timeout > 0)
				{
					limit = CancellationTokenSource.CreateLinkedTokenSource(token);
					limit.CancelAfter(TimeSpan.FromSeconds(timeout));
					token = limit.Token;
				}
				using var request = new HttpRequestMessage(new HttpMethod(method), url);
				if (uploadHandler != null && uploadHandler.data != null)
				{
					request.Content = new ByteArrayContent(uploadHandler.data);
					string type = headers.TryGetValue("Content-Type", out string t) ? t : uploadHandler.contentType;
					request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
				}
				foreach (var h in headers)
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
						request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using HttpResponseMessage response = await client.SendAsync(request, token);
				byte[] data = await response.Content.ReadAsByteArrayAsync(token);
				responseCode = (long)response.StatusCode;
				downloadHandler?.Receive(data);
				if (responseCode >= 400)
					error = "HTTP/" + response.Version + " " + responseCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				isNetworkError = true;
				responseCode = 0;
				if (cancel.IsCancellationRequested) error = "Request aborted";
				else if (e is OperationCanceledException) error = "Request timeout";
				else if (e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound) error = "Cannot resolve destination host";
				else if (e is HttpRequestException) error = "Cannot connect to destination host";
				else error = e.Message;
			}
			finally
			{
				limit?.Dispose();
				done = true;
				Volatile.Write(ref operation.finished, true);
			}
		}

		public void Dispose()
		{
			if (!done) cancel.Cancel();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; }
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
	}

	public abstract class UploadHandler
	{
		public byte[] data { get; protected set; }
		public string contentType = "application/octet-stream";
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}

	public abstract class DownloadHandler
	{
		volatile byte[] received;
		public byte[] data { get { return received; } }
		public string text { get { return received == null ? "" : Encoding.UTF8.GetString(received); } }
		internal void Receive(byte[] bytes) { received = bytes; }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
