// Stand-in for the game's server: members and their saves, the latest client version, friends codes and the gallery patch, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		public const string DefaultLatestVersion = "1.0.0";
		private const string _noData = "{}";
		private const int _maxFriends = 5;
		private static readonly TimeSpan _codeLifetime = TimeSpan.FromDays(1);
		private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { PropertyNamingPolicy = null };

		private class Member
		{
			public string AccessKey;
			public string SyncKey;
			public string Data = _noData;
			public int Code = -1;
			public DateTime CodeValidUntil;
			public readonly HashSet<Member> Friends = new HashSet<Member>();
		}

		private readonly object _lock = new object();
		private readonly Dictionary<string, Member> _members = new Dictionary<string, Member>();
		private readonly Dictionary<string, Member> _byDevice = new Dictionary<string, Member>();
		private readonly Dictionary<string, Member> _byStore = new Dictionary<string, Member>();
		private readonly Dictionary<int, Member> _byCode = new Dictionary<int, Member>();
		private readonly string _patchDir = Path.Combine(AppContext.BaseDirectory, "patch", "gallery");
		private readonly WebApplication _app;

		public string LatestVersion { get; set; } = DefaultLatestVersion;
		public string Url { get { return _app.Urls.First().TrimEnd('/') + "/"; } }

		public static void Main(string[] args)
		{
			var url = "http://127.0.0.1:5000";
			var version = DefaultLatestVersion;
			for (var i = 0; i < args.Length; ++i)
			{
				int port;
				if (args[i] == "--client-version" && i + 1 < args.Length) version = args[++i];
				else if (int.TryParse(args[i], out port)) url = "http://127.0.0.1:" + port;
			}

			using (var server = Start(url))
			{
				server.LatestVersion = version;
				Console.WriteLine("game server stand-in on " + server.Url + " (SOLITAIRE_SERVER=" + server.Url
					+ ", SOLITAIRE_PATCH_URL=" + server.Url + "patch/gallery.zip)");
				server._app.WaitForShutdown();
			}
		}

		// url may use port 0 for a free port; Url then gives the bound address.
		public static Server Start(string url)
		{
			var server = new Server(url);
			server._app.StartAsync().GetAwaiter().GetResult();
			return server;
		}

		private Server(string url)
		{
			var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.WebHost.UseUrls(url);
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			_app = builder.Build();

			_app.MapPost("/api/v1/member/login", async (HttpRequest req) => Locked(Login, await ReadBody(req)));
			_app.MapPost("/api/v1/member/update", async (HttpRequest req) => Locked(Update, await ReadBody(req)));
			_app.MapGet("/api/v1/member/sync", (HttpRequest req) => Locked(Sync, req.Query));
			_app.MapGet("/api/v1/member/linked_accounts", (HttpRequest req) => Locked(LinkedAccounts, req.Query));
			_app.MapGet("/api/v1/client_version", () => Results.Text(LatestVersion));
			_app.MapGet("/api/v1/invite/generate", (HttpRequest req) => Locked(Generate, req.Query));
			_app.MapPost("/api/v1/invite/accept", async (HttpRequest req) => Locked(Accept, await ReadBody(req)));
			_app.MapGet("/api/v1/invite/info", (HttpRequest req) => Locked(Info, req.Query));
			_app.MapGet("/patch/gallery.zip", () => Results.Bytes(ZipPatch(), "application/zip"));
		}

		public void Dispose()
		{
			_app.StopAsync().GetAwaiter().GetResult();
			_app.DisposeAsync().AsTask().GetAwaiter().GetResult();
		}

		private static async Task<JsonObject> ReadBody(HttpRequest req)
		{
			return await JsonNode.ParseAsync(req.Body) as JsonObject ?? new JsonObject();
		}

		private IResult Locked<T>(Func<T, IResult> handle, T input)
		{
			lock (_lock)
			{
				return handle(input);
			}
		}

		private static IResult Json(object value, int status = 200)
		{
			return Results.Json(value, _json, statusCode: status);
		}

		private static object Show(Member m)
		{
			return m == null ? null : new { access_key = m.AccessKey, sync_key = m.SyncKey, data = m.Data };
		}

		private static string NewKey()
		{
			return Guid.NewGuid().ToString("N");
		}

		private Member Find(string accessKey)
		{
			Member m;
			return accessKey != null && _members.TryGetValue(accessKey, out m) ? m : null;
		}

		private static Member Find(Dictionary<string, Member> dict, string key)
		{
			Member m;
			return !string.IsNullOrEmpty(key) && dict.TryGetValue(key, out m) ? m : null;
		}

		private IResult Login(JsonObject body)
		{
			var deviceId = (string)body["device_id"];
			var storeId = (string)body["store_id"];
			if (string.IsNullOrEmpty(deviceId))
			{
				return Results.BadRequest();
			}

			var device = Find(_byDevice, deviceId);
			var store = Find(_byStore, storeId);
			if (device != null && store != null && device != store)
			{
				return Json(new { status = "device_store_conflict", member_list = new { device = Show(device), store = new[] { Show(store) } } });
			}

			var status = "logined";
			var member = device ?? store;
			if (member == null)
			{
				member = new Member { AccessKey = NewKey(), SyncKey = NewKey() };
				_members[member.AccessKey] = member;
				status = "new";
			}

			_byDevice[deviceId] = member;
			if (!string.IsNullOrEmpty(storeId))
			{
				_byStore[storeId] = member;
			}

			if (status == "logined" && (int?)body["dirty_flag"] == 1 && member.Data != _noData)
			{
				status = "device_data_conflict";
			}

			return Json(new { status, member = Show(member) });
		}

		private IResult Update(JsonObject body)
		{
			var member = Find((string)body["access_key"]);
			if (member == null)
			{
				return Results.NotFound();
			}

			if ((string)body["sync_key"] != member.SyncKey)
			{
				return Json(new { member = new { sync_key = member.SyncKey, data = member.Data } }, 409);
			}

			member.Data = (string)body["data"] ?? _noData;
			member.SyncKey = NewKey();
			return Json(new { member = new { sync_key = member.SyncKey } });
		}

		private IResult Sync(IQueryCollection query)
		{
			var member = Find(query["access_key"]);
			if (member == null)
			{
				return Results.NotFound();
			}

			if (query["sync_key"] == member.SyncKey)
			{
				return Results.StatusCode(304);
			}

			return Json(new { sync_key = member.SyncKey, data = member.Data });
		}

		private IResult LinkedAccounts(IQueryCollection query)
		{
			var store = Find(_byStore, query["store_id"]);
			return Json(new { device = Show(Find(_byDevice, query["device_id"])), store = store == null ? new object[0] : new[] { Show(store) } });
		}

		private IResult Generate(IQueryCollection query)
		{
			var member = Find(query["access_key"]);
			if (member == null)
			{
				return Results.NotFound();
			}

			var status = "valid";
			if (member.Code < 0 || member.CodeValidUntil <= DateTime.UtcNow)
			{
				_byCode.Remove(member.Code);
				do
				{
					member.Code = Random.Shared.Next(1000000);
				} while (_byCode.ContainsKey(member.Code));

				_byCode[member.Code] = member;
				member.CodeValidUntil = DateTime.UtcNow + _codeLifetime;
				status = "new";
			}

			var validUntil = member.CodeValidUntil.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
			return Json(new { status, code = member.Code, valid_until = validUntil });
		}

		private IResult Accept(JsonObject body)
		{
			var member = Find((string)body["access_key"]);
			if (member == null)
			{
				return Results.NotFound();
			}

			Member owner;
			var code = (int?)body["code"];
			var status = "accepted";
			if (code == null || !_byCode.TryGetValue(code.Value, out owner) || owner == member || owner.CodeValidUntil <= DateTime.UtcNow)
			{
				status = "invalid_code";
			}
			else if (member.Friends.Contains(owner))
			{
				status = "duplicate";
			}
			else if (member.Friends.Count >= _maxFriends)
			{
				status = "count_max";
			}
			else
			{
				member.Friends.Add(owner);
				owner.Friends.Add(member);
			}

			return Json(new { status, count = Math.Min(member.Friends.Count, _maxFriends) });
		}

		private IResult Info(IQueryCollection query)
		{
			var member = Find(query["access_key"]);
			if (member == null)
			{
				return Results.NotFound();
			}

			return Json(new { count = Math.Min(member.Friends.Count, _maxFriends) });
		}

		private byte[] ZipPatch()
		{
			using (var stream = new MemoryStream())
			{
				ZipFile.CreateFromDirectory(_patchDir, stream);
				return stream.ToArray();
			}
		}
	}
}
