/*
 * Tests the game's networking code end to end against a local HTTP game server that each test
 * starts on a free loopback port. The constructor points the client at that server through
 * environment variables and a fresh temporary data folder, then clears login and friends-code
 * state held in statics. It also attaches a component whose per-frame Update pumps the network
 * layer, and tests advance frames with Engine.RunUntil until a condition holds. Helpers call the
 * server directly over HttpClient to act as a second device, and Dispose waits for open
 * connections to finish before removing the pump and the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Solitaire;
using Solitaire.FriendsCode;
using Solitaire.ServerApi;
using UnityEngine;
using Xunit;
using AcceptResponseCode = Solitaire.ServerApi.FriendsCode.AcceptResponseCode;

// Cloud save, version check, gallery patch and friends codes against the stand-in server on a loopback port.
public class ServerTests : IDisposable
{
    // Does the network part of App.Update each frame: Net.Update, then UserStateRemote.Update (the login timer).
    class NetPump : MonoBehaviour
    {
        void Update()
        {
            Net.Update();
            UserStateRemote.Update();
        }
    }

    /// <summary>
    /// One static client serves every test; its calls block on .Result and do not go through the
    /// game's Net queue, so they finish without any frame being pumped.
    /// </summary>
    static readonly HttpClient _http = new HttpClient();
    GameServer.Server _server;
    readonly GameObject _pump;

    public ServerTests()
    {
        // A unique folder per test instance keeps saves from one test out of the next; it is set
        // before anything below loads the local save.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "solitaire-server-tests", Guid.NewGuid().ToString("N")));
        StartServer();
        UserStateLocal.Load();
        // Login state and the conflict callbacks live in statics, so they are reset here to keep
        // leftovers from an earlier test out of this one.
        UserStateRemote.TryLogout(false);
        Solitaire.FriendsCode.Manager.Clear();
        UserStateRemote.PleaseResolveLoginConflict = null;
        UserStateRemote.PleaseResolveUpdateConflict = null;
        _pump = new GameObject("NetPump");
        _pump.AddComponent<NetPump>();
        // Gives the reachability check up to five seconds of engine time to report online; the
        // result is not asserted.
        Run(() => NetworkHelper.CheckReachable(), 5);
    }

    public void Dispose()
    {
        // Waits up to ten seconds for in-flight requests to finish, so no request is still pending
        // when the server is disposed.
        Run(() => !Net.EachConn().Any(), 10);
        UnityEngine.Object.Destroy(_pump);
        // Destroy is deferred to the end of a frame, so one step is run to actually remove the
        // pump.
        Engine.Step();
        _server.Dispose();
    }

    void StartServer()
    {
        // Tests also call this mid-run to replace the server; port 0 lets the OS pick a free port,
        // so the new server has a different URL and none of the old server's accounts.
        _server?.Dispose();
        _server = GameServer.Server.Start("http://127.0.0.1:0");
        // The game code finds the server through these variables, so resetting them on a restart
        // sends later requests to the new server.
        Environment.SetEnvironmentVariable("SOLITAIRE_SERVER", _server.Url);
        Environment.SetEnvironmentVariable("SOLITAIRE_PATCH_URL", _server.Url + "patch/gallery.zip");
    }

    static bool Run(Func<bool> condition, float seconds = 120)
    {
        // Returns whether the condition became true before the time limit, 120 seconds by default;
        // callers assert on it.
        return Engine.RunUntil(condition, seconds);
    }

    static void RunUntilIdle()
    {
        // No open connection in Net means every request the game had queued has completed.
        Assert.True(Run(() => !Net.EachConn().Any()));
    }

    // Another device or player talking to the same server.
    JObject Send(string api, JObject body = null)
    {
        var url = _server.Url + "api/v1/" + api;
        // Sends a GET when there is no body and a JSON POST otherwise; an empty reply body yields
        // null instead of a parse error.
        var response = body == null
            ? _http.GetAsync(url).Result
            : _http.PostAsync(url, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
        var text = response.Content.ReadAsStringAsync().Result;
        return text.Length == 0 ? null : JObject.Parse(text);
    }

    JObject OtherLogin(string deviceId, string storeId = null)
    {
        // A store id, when given, ties this login to a store account, which the linked-accounts
        // test later looks up.
        var body = new JObject { ["device_id"] = deviceId, ["dirty_flag"] = 0 };
        if (storeId != null) body["store_id"] = storeId;
        return (JObject)Send("member/login", body)["member"];
    }

    string OtherUpload(string accessKey, string syncKey, int money)
    {
        // Starts from this client's own serialized state so the save has every section, then
        // changes only Money, e.g. 777, giving tests a value they can tell apart from the local
        // 150 or 300.
        var data = UserStateManager.Serialize();
        data["Wallet"]["Money"] = money;
        var save = new Member.SaveData(new Member.MetaInfo { ClientVersion = "1.0.0", DeviceName = "other", LastSyncTime = DateTime.UtcNow.ToString() }, data);
        // Uses the caller's sync key and returns the new key the server issued, which tests
        // compare against SyncInfo.SyncKey.
        var response = Send("member/update", new JObject { ["access_key"] = accessKey, ["sync_key"] = syncKey, ["data"] = save.Serialize() });
        return (string)response["member"]["sync_key"];
    }

    JObject RemoteData(string accessKey)
    {
        // With an empty sync key the reply carries the stored save in its data field as a JSON
        // string, hence the second parse.
        var response = Send("member/sync?access_key=" + accessKey + "&sync_key=");
        return JObject.Parse((string)response["data"]);
    }

    static void LocalChange(int money)
    {
        // Marking the state dirty is enough: the pump's login timer then logs in and uploads with
        // no explicit request.
        Wallet.ForceSet((Money)money);
        UserStateRemote.SetNeedUpdate();
    }

    static void LoginAndUpload()
    {
        LocalChange(150);
        // Login and upload happen through the pump; IsLogined with NeedUpdate cleared means the
        // 150 coins reached the server, and the wait for idle lets any trailing request finish.
        Assert.True(Run(() => SyncInfo.IsLogined && !SyncInfo.NeedUpdate));
        RunUntilIdle();
    }

    [Fact]
    public void FirstLoginAsNewDevice_UploadsLocalSave()
    {
        LoginAndUpload();

        var remote = RemoteData(SyncInfo.AccessKey);
        Assert.Equal(150, (int)remote["Data"]["Wallet"]["Money"]);
        Assert.Equal(Solitaire.Version.Client, (string)remote["Meta"]["ClientVersion"]);
    }

    [Fact]
    public void Sync_NothingNew_ThenAnotherDevicesNewerSaveIsLoaded()
    {
        LoginAndUpload();
        var syncKey = SyncInfo.SyncKey;

        Assert.Equal(Net.RequestResult.Ok, UserStateRemote.RequestTrySync());
        RunUntilIdle();
        // An unchanged key and balance show the first sync found nothing newer and kept the local
        // state.
        Assert.Equal(syncKey, SyncInfo.SyncKey);
        Assert.Equal(150, (int)Wallet.Money);

        // Another device uploads 777 with the current key; the next sync must take the new key and
        // the new balance.
        var newKey = OtherUpload(SyncInfo.AccessKey, syncKey, 777);
        Assert.Equal(Net.RequestResult.Ok, UserStateRemote.RequestTrySync());
        RunUntilIdle();

        Assert.Equal(newKey, SyncInfo.SyncKey);
        Assert.Equal(777, (int)Wallet.Money);
        Assert.False(SyncInfo.NeedUpdate);
        // The loaded save is also written to the local save file, not only held in memory.
        Assert.Contains("777", File.ReadAllText(PerPath.GetUserSavePath()));
    }

    [Fact]
    public void UploadWithOldSyncKey_ReachesUpdateConflict_KeepingLocalUploadsIt()
    {
        LoginAndUpload();
        // Moves the server's sync key ahead, so the client's next upload carries a stale key and
        // reaches the update conflict callback.
        var serverKey = OtherUpload(SyncInfo.AccessKey, SyncInfo.SyncKey, 777);
        Member.SaveData remote = null;
        UserStateRemote.PleaseResolveUpdateConflict = (local, save, continueWithChoice) =>
        {
            Assert.Equal(300, (int)local["Wallet"]["Money"]);
            remote = save;
            // true chooses to keep the local data; the server's save is kept so the test can check
            // it held 777.
            continueWithChoice(true);
        };

        LocalChange(300);
        Assert.Equal(Net.RequestResult.Ok, UserStateRemote.RequestUpdate());
        RunUntilIdle();

        Assert.Equal(777, (int)remote.Data["Wallet"]["Money"]);
        // After keeping local data the client takes the server's newer key but stays dirty, so one
        // more upload with that key succeeds and the server ends up holding 300.
        Assert.Equal(serverKey, SyncInfo.SyncKey);
        Assert.True(SyncInfo.NeedUpdate);
        Assert.Equal(Net.RequestResult.Ok, UserStateRemote.RequestUpdateIfNeeded());
        RunUntilIdle();
        Assert.False(SyncInfo.NeedUpdate);
        Assert.Equal(300, (int)RemoteData(SyncInfo.AccessKey)["Data"]["Wallet"]["Money"]);
    }

    [Fact]
    public void LoginWithLocalChanges_WhenServerHasThisDevicesSave_ReachesLoginConflict()
    {
        // Registers this client's own device id first and uploads 777, so the server already has a
        // save for this device when the client logs in with 150 locally.
        var member = OtherLogin(DeviceId.Id);
        OtherUpload((string)member["access_key"], (string)member["sync_key"], 777);
        string conflictStatus = null;
        UserStateRemote.PleaseResolveLoginConflict = (status, local, remotes, continueWithChoice) =>
        {
            conflictStatus = status;
            Assert.Equal(150, (int)local["Wallet"]["Money"]);
            var device = remotes.Device;
            // Choosing the device's remote save makes the client adopt its keys and data, so the
            // balance becomes 777 and nothing is left to upload.
            continueWithChoice(device.AccessKey, device.SyncKey, device.Save.Data);
        };

        LocalChange(150);
        // No login is requested here; the login timer starts it after LocalChange.
        Assert.True(Run(() => conflictStatus != null && SyncInfo.IsLogined));

        Assert.Equal("device_data_conflict", conflictStatus);
        Assert.Equal((string)member["access_key"], SyncInfo.AccessKey);
        Assert.Equal(777, (int)Wallet.Money);
        Assert.False(SyncInfo.NeedUpdate);
    }

    [Fact]
    public void LinkedAccounts_FindsTheStoreAccountsSave()
    {
        LoginAndUpload();
        var other = OtherLogin("other-device", "store-1");
        OtherUpload((string)other["access_key"], (string)other["sync_key"], 777);

        Member.LinkedAccountsResponse? found = null;
        Member.LinkedAccounts(DeviceId.Id, "store-1", (result, response) => found = response);
        RunUntilIdle();

        // The test expects GetOtherData to return the account tied to store-1, owned by
        // other-device, not this device's own account.
        var data = found.Value.GetOtherData();
        Assert.NotNull(data);
        Assert.Equal((string)other["access_key"], data.AccessKey);
        Assert.Equal(777, (int)data.Save.Data["Wallet"]["Money"]);
    }

    [Fact]
    public void VersionCheck_SeesNewerVersion()
    {
        // A server version above the client's makes HasUpdate true.
        _server.LatestVersion = "9.9.9";

        Check.FetchLatestVersionIfNeeded();
        RunUntilIdle();

        Assert.Equal("9.9.9", Check.CheckedLatestVersion);
        Assert.True(Check.HasUpdate);
    }

    [Fact]
    public void GalleryPatch_DownloadedAndUnzipped()
    {
        // Removes any earlier download so the checks below only see files this run fetched and
        // unzipped.
        GalleryPatch.Delete();

        GalleryPatch.Start();
        Assert.True(Run(() => GalleryPatch.IsDone, 30));

        Assert.True(File.Exists(GalleryPatch.UnzipDir + "/imgs/img_penguin_1.png"));
        Assert.Contains("Penguin0Title,Penguin 1", File.ReadAllText(GalleryPatch.UnzipDir + "/text/en.csv"));
    }

    [Fact]
    public void FriendsCode_GeneratedAcceptedByFriendRewarded_InvalidAndDuplicateRefused()
    {
        LoginAndUpload();
        bool? generated = null;
        // The return value says whether the request was sent; the callback says whether the server
        // issued a code.
        Assert.True(Solitaire.FriendsCode.Manager.RequestGenerate((success, _) => generated = success));
        RunUntilIdle();
        Assert.True(generated);
        Code code;
        Assert.True(Solitaire.FriendsCode.Manager.GetCode(out code));

        var friend = OtherLogin("friend-device");
        // The friend accepts over plain HTTP with the code sent as an int, as a second player
        // would.
        var accepted = Send("invite/accept", new JObject { ["access_key"] = friend["access_key"], ["code"] = (int)code });
        Assert.Equal("accepted", (string)accepted["status"]);

        AcceptCount? count = null;
        Assert.True(Solitaire.FriendsCode.Manager.RequestInfo(c => count = c));
        RunUntilIdle();
        // One acceptance counts as Level1 and unlocks the Space deck, which the test checks as the
        // reward.
        Assert.Equal(AcceptCount.Level1, count);
        Assert.True(MyDeck.HasDeck(DeckId.Space));

        var friendsCode = (int)Send("invite/generate?access_key=" + friend["access_key"])["code"];
        AcceptResponseCode? duplicate = null, invalid = null;
        Solitaire.FriendsCode.Manager.RequestAccept((Code)friendsCode, (response, _) => duplicate = response);
        // Adding one and wrapping into six digits gives a neighbouring code, e.g. 999999 becomes
        // 0; the test expects the server to refuse it as invalid.
        Solitaire.FriendsCode.Manager.RequestAccept((Code)((friendsCode + 1) % 1000000), (response, _) => invalid = response);
        RunUntilIdle();
        Assert.Equal(AcceptResponseCode.AlreadyAccepted, duplicate);
        Assert.Equal(AcceptResponseCode.InvalidCode, invalid);
    }

    [Fact]
    public void NoNetwork_NothingIsSent_ServerDown_LoginRetriedLater()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            // CheckReachable can take several frames to notice the change, hence the wait of up to
            // 60 seconds before asserting that nothing is sent.
            Assert.True(Run(() => !NetworkHelper.CheckReachable(), 60));
            Assert.Equal(Net.RequestResult.NoNetwork, UserStateRemote.RequestLogin());
            Assert.False(Solitaire.FriendsCode.Manager.RequestGenerate(null));
        }
        finally
        {
            // Restores reachability even if an assert fails, so later steps and tests are not left
            // offline.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        Assert.True(Run(() => NetworkHelper.CheckReachable(), 60));

        // With the network marked reachable but the server gone, the login is accepted and sent
        // yet fails, leaving the client logged out but still able to make requests.
        _server.Dispose();
        LocalChange(150);
        Assert.Equal(Net.RequestResult.Ok, UserStateRemote.RequestLogin());
        RunUntilIdle();
        Assert.False(SyncInfo.IsLogined);
        Assert.True(UserStateRemote.CanRequestAny);

        StartServer();
        // The login timer retries without any request from the test, reaching the new server and
        // uploading the pending change.
        Assert.True(Run(() => SyncInfo.IsLogined && !SyncInfo.NeedUpdate));
    }

    [Fact]
    public void UploadAnsweredNotFound_LogsOutThenLogsInAgainAndUploads()
    {
        LoginAndUpload();
        var oldKey = SyncInfo.AccessKey;
        // The new server has no record of the old access key, so the next upload is answered not
        // found.
        StartServer();

        LocalChange(300);
        Assert.Equal(Net.RequestResult.Ok, UserStateRemote.RequestUpdate());
        RunUntilIdle();
        Assert.False(SyncInfo.IsLogined);
        // The failed upload logs the client out but keeps the change pending, so the timer later
        // logs in as a new account and uploads 300.
        Assert.True(SyncInfo.NeedUpdate);

        Assert.True(Run(() => SyncInfo.IsLogined && !SyncInfo.NeedUpdate));
        Assert.NotEqual(oldKey, SyncInfo.AccessKey);
        Assert.Equal(300, (int)RemoteData(SyncInfo.AccessKey)["Data"]["Wallet"]["Money"]);
    }
}
