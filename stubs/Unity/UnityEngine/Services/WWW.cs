// Stand-in for Unity's legacy UnityEngine.WWW (HTTP via HttpClient in the background, polled with isDone; file:// read at once).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient();

		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _isDone;
		byte[] _bytes = new byte[0];
		string _error;
		Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Texture2D _texture;

		public string url { get; }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile();
				return;
			}
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
				{
					if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
						request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			Task.Run(() => Send(request));
		}

		void ReadFile()
		{
			try
			{
				_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
			}
			catch (Exception e)
			{
				_error = "Couldn't open file " + url + ": " + e.Message;
			}
			_isDone = true;
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (var response = await _client.SendAsync(request, _cancel.Token))
				{
					var body = await response.Content.ReadAsByteArrayAsync();
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in response.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					var code = (int)response.StatusCode;
					headers["STATUS"] = $"HTTP/{response.Version.Major}.{response.Version.Minor} {code} {response.ReasonPhrase}";
					_responseHeaders = headers;
					_bytes = body;
					if (code >= 400)
						_error = code + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is TaskCanceledException ? "Request aborted" : e.InnerException?.Message ?? e.Message;
			}
			finally
			{
				request.Dispose();
				_isDone = true;
			}
		}

		public bool isDone => _isDone;
		/// <summary>
		/// Jumps from 0 to 1 with no values between, unlike Unity, which reports download progress.
		/// </summary>
		public float progress => _isDone ? 1f : 0f;
		public string error => _isDone ? _error : null;
		public byte[] bytes => _isDone ? _bytes : new byte[0];
		public Dictionary<string, string> responseHeaders => _isDone ? _responseHeaders : new Dictionary<string, string>();

		public string text => TextAsset.Decode(bytes);

		/// <summary>
		/// Gives null for data that is not PNG, unlike Unity, which returns a small question-mark
		/// image for invalid data.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (_texture == null && _isDone && _error == null)
				{
					var t = new Texture2D(2, 2, TextureFormat.RGBA32, false);
					if (t.LoadImage(_bytes))
						_texture = t;
				}
				return _texture;
			}
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		public void Dispose()
		{
			if (!_isDone)
				_cancel.Cancel();
		}
	}
}
