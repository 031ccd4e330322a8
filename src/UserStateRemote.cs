/*
 * Keeps the player's saved state in step with the game server through three requests: login,
 * update to upload, and sync to check for a newer remote save. Static flags track which request is
 * in flight and whether a conflict choice is open, and CanRequestAny blocks login and update while
 * any of these is active. SyncInfo holds the access key, the sync key and the need-update marks,
 * and a matching sync key means both sides hold the same save. Each response either overwrites
 * local state via LoadAndOverwrite, adopts the remote keys and uploads local data, or hands both
 * sides to a PleaseResolve delegate, whose continuation applies the choice.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LoginResponse = Solitaire.ServerApi.Member.LoginResponse;
using LoginMember = Solitaire.ServerApi.Member.LoginMember;
using SaveData = Solitaire.ServerApi.Member.SaveData;
using MemberData = Solitaire.ServerApi.Member.MemberData;
using UpdateResponse = Solitaire.ServerApi.Member.UpdateResponse;

namespace Solitaire
{
    public static class UserStateRemote
    {
        /// <summary>
        /// Set when SetNeedUpdate runs while a login is in flight; OnResponseLogin then drops the
        /// login result if local data exists, and a failed login just clears it.
        /// </summary>
        static bool _setNeedUpdateWhileLogining = false;
        /// <summary>
        /// Set when SetNeedUpdate runs during an upload, so ResolveNeedUpdate keeps the mark for
        /// changes that upload did not carry.
        /// </summary>
        static bool _setNeedUpdateWhileUpdating = false;

        /// <summary>
        /// A null data argument keeps local state and uploads it under the given keys; non-null
        /// data replaces local state.
        /// </summary>
        public delegate void ContinueLoginConflictWithChoice(string accessKey, string syncKey, JObject data);
        public delegate void ResolveLoginConflict(
            string status, JObject local, LoginResponse.AllMember remotes, ContinueLoginConflictWithChoice continueWithChoice);
        /// <summary>
        /// Must be assigned before a login conflict arises, because OnConflictLogin invokes it
        /// directly and then waits for the continuation.
        /// </summary>
        public static ResolveLoginConflict PleaseResolveLoginConflict;

        /// <summary>
        /// useLocal true keeps local state and marks it for re-upload; false loads the remote save.
        /// </summary>
        public delegate void ContinueUpdateConflictWithChoice(bool useLocal);
        public delegate void ResolveUpdateConflict(JObject local, SaveData remote, ContinueUpdateConflictWithChoice continueWithChoice);
        public static ResolveUpdateConflict PleaseResolveUpdateConflict;

        /// <summary>
        /// True from showing a conflict choice until the answer comes back; it blocks login, update
        /// and a second conflict choice.
        /// </summary>
        static bool _isConflictResolving = false;

        static string _deviceId { get { return DeviceId.Id; } }
        static string _storeId { get { return StoreId.Id; } }

        /// <summary>
        /// Sync requests are not part of this check; they have their own flag.
        /// </summary>
        public static bool CanRequestAny
        {
            get { return !_isLoginRequesting && !_isUpdateRequesting && !_isConflictResolving; }
        }

        public static void Setup()
        {
            // 이 뒤에는 정해진 시간마다 _loginTimer가 울려 로그인 처리
        }

        /// <summary>
        /// Does nothing while a request or conflict is pending. Passing true re-marks local data
        /// for upload if it was ever marked, so the next login pushes it, as RequestUpdate does on
        /// a not-found reply.
        /// </summary>
        public static void TryLogout(bool setNeedUpdateIfNecessary)
        {
            if (!CanRequestAny)
            {
                Debug.LogError("☻ it seems some request is going on, skip logout.");
                return;
            }

            _loginTimer.ResetToBegin(); // 반드시. Update 로그인 수행 방지를 위해 (이게 시간 꼬이는 문제 해결)
            SyncInfo.Logout();
            if (SyncInfo.NeedUpdateAtLeastOnce)
            {
                if (setNeedUpdateIfNecessary)
                    SetNeedUpdate();
            }
        }

        /// <summary>
        /// Tries a login only when nothing is pending, the user is logged out and the login timer
        /// reports its period is up.
        /// </summary>
        public static void Update()
        {
            if (CanRequestAny && !SyncInfo.IsLogined && _loginTimer.Update())
                RequestLogin();
        }

        /// <summary>
        /// Returns at once when the key already matches, since that is the same save. State is
        /// loaded and unsynced local data cleared before the key is stored; the need-update mark is
        /// then cleared so the download is not sent back, while the at-least-once mark makes
        /// TryCreateSaveData treat it as real local data.
        /// </summary>
        static void LoadAndOverwrite(string syncKey, JObject data)
        {
            if (SyncInfo.IsSameSyncKey(syncKey))
                return;
            if (data == null || data.Count == 0)
            {
                Debug.LogError("☻ why data is null?"); // 있을 수가 없지.
                SyncInfo.SetSyncKey(syncKey);
                return;
            }

            UserStateManager.Load(data);

            App.ClearLocalDataNotIncludedInSync();

            SyncInfo.SetSyncKey(syncKey);
            ResolveNeedUpdate(); // 로드되 로컬 저장 및 이후 서버 초기화 하지 않도록
            SyncInfo.InternalSetNeedUpdateAtLeastOnce();
            // 로드한 데이터 로컬에만 저장
            UserStateLocal.SaveOnlyJson(data);
        }

        /// <summary>
        /// Stores the member's access key first, then loads its save under its sync key.
        /// </summary>
        static void LoadAndOverwrite(LoginMember member)
        {
            SyncInfo.SetAccessKey(member.AccessKey);
            LoadAndOverwrite(member.SyncKey, member.Save.Data);
        }

        public static void ForceLoadAndOverwrite(LoginMember member)
        {
            ForceLoadAndOverwrite(member.AccessKey, member.SyncKey, member.Save.Data);
        }

        static void ForceLoadAndOverwrite(string accessKey, string syncKey, JObject data)
        {
            SyncInfo.SetAccessKey(accessKey);
            // Clearing the key here makes sure the chosen save loads even when its key equals the
            // current one.
            SyncInfo.DeleteSyncKey();
            LoadAndOverwrite(syncKey, data); // 내부적으로 같은 syncKey가 아니어야 로딩 함.
        }

        /// <summary>
        /// Path for keeping local data: the remote keys are adopted, local state is marked for
        /// upload, and RequestUpdateIfNeeded runs later through the runner's delayed call, sending
        /// nothing if the mark is resolved by then.
        /// </summary>
        static void SetKeyForOverwriteRemoteAndUpdateAfterDelay(string accessKey, string syncKey)
        {
            SyncInfo.SetAccessKey(accessKey);
            SyncInfo.SetSyncKey(syncKey);
            SetNeedUpdate();
            Runner.Inst.DelayedCall += () => { RequestUpdateIfNeeded(); };
        }

        /// <summary>
        /// Null means nothing was ever marked for upload; conflict checks then count local data as
        /// empty, and RequestUpdate sends nothing.
        /// </summary>
        static JObject TryCreateSaveData()
        {
            if (SyncInfo.NeedUpdateAtLeastOnce)
            {
                return UserStateManager.Serialize();
            }
            return null;
        }

        /// <summary>
        /// Guard order is busy, unreachable, then login state. If already logged in with the same
        /// store id, nothing is sent; if the store id has become empty, it is only a store logout
        /// and needs no login; any other change of store id sends a new login with the new id.
        /// </summary>
        public static Net.RequestResult RequestLogin()
        {
            if (!CanRequestAny)
            {
                Debug.LogError("☻ cannot request any");
                return Net.RequestResult.Unknown;
            }
            if (!NetworkHelper.CheckReachable())
                return Net.RequestResult.NoNetwork;
            if (SyncInfo.IsLogined)
            {
                if (SyncInfo.IsSameLastLoginStoreId(_storeId))
                {
                    // 로그인 했음.
                    // 이미 로그인 된 상태에서는 굳이 RequestLogin 할 필요가 없음, NeedSync에서 NeedUpdate를 체크 중인지만 잘 체크해도.
                    return Net.RequestResult.Unknown;
                }
                else
                {
                    // 로그인 풀렸단 뜻.
                    if (string.IsNullOrEmpty(_storeId))
                    {
                        Debug.LogWarning("☻ just logout, dont need login");
                        return Net.RequestResult.Unknown;
                    }
                }
            }

            var loginStoreId = _storeId; // it can become LastLoginStoreId after OnResponseLogin

            // Sends whether local data is pending. The callback clears the in-flight flag first,
            // so requests started while handling the response pass CanRequestAny.
            var result = Solitaire.ServerApi.Member.Login(_deviceId, loginStoreId, SyncInfo.NeedUpdate, (responseResult, www) => {
                _isLoginRequesting = false;

                if (!Net.IsSuccess(responseResult) || www.text == null)
                { // 네트워크상 에러

                    _setNeedUpdateWhileLogining = false;
                    return;
                }

                OnResponseLogin(loginStoreId, www);
            });

            // The in-flight flag is set both for an ok result and for one reporting a request
            // already running.
            if (Net.IsOkOrAlreadyRequesting(result))
                _isLoginRequesting = true;

            return result;
        }

        /// <summary>
        /// Chooses the next step from the status string; any status other than the four handled
        /// changes nothing.
        /// </summary>
        static void OnResponseLogin(string storeId, WWW www)
        {
            var response = JsonUtility.FromJson<LoginResponse>(www.text);
            var status = response.Status;
            Debug.Log("☻ login done: " + status);

            // The snapshot of pending local data decides whether each status is a real conflict.
            var myData = TryCreateSaveData();

            // A change made during the login means local data is newer than anything in this
            // response, so the response is dropped.
            if (_setNeedUpdateWhileLogining)
            {
                _setNeedUpdateWhileLogining = false;
                if (myData != null)
                    return; // will be uploaded after delayCall
            }

            switch(status)
            {
                case "new":
                case "logined":
                    OnSuccessLogin(storeId, response.Member);
                    break;

                // A conflict only when both pending local data and the device's remote save exist;
                // otherwise the remote member is taken, either loading its save or adopting its
                // keys.
                case "device_data_conflict":
                    if (myData != null && response.Member.HasSaveData())
                        OnConflictLogin(status, storeId, myData, new LoginResponse.AllMember() { Device = response.Member });
                    else
                        OnSuccessLogin(storeId, response.Member);
                    break;

                // The response holds two remote members, one for the device and one for the store
                // account.
                case "device_store_conflict":
                    {
                        var device = response.MemberList.Device;
                        var store = response.MemberList.Store;

                        // With no local data, a choice is offered only when both remotes have
                        // saves; otherwise the one with a save wins.
                        if(myData == null)
                        {
                            var deviceHasSaveData = device.HasSaveData();
                            var storeHasSaveData = store.HasSaveData();
                            if (deviceHasSaveData && storeHasSaveData)
                                OnConflictLogin(status, storeId, myData, response.MemberList);
                            else if (deviceHasSaveData)
                                OnSuccessLogin(storeId, device);
                            else if (storeHasSaveData)
                                OnSuccessLogin(storeId, store);
                            else
                                OnSuccessLogin(storeId, store); // 데이터 없음. sync key만 받고 추후 업로드한다.
                        }
                        else
                        {
                            ////////////////////////////////////////////////////////////////
                            // BELOW HERE: myData is not null, which mean current syncKey is remote's one.
                            if (SyncInfo.IsLogined)
                            {
                                // A remote whose keys match the current ones is the save already
                                // held here, so it is taken out of the choices.
                                if (SyncInfo.IsSameAccessAndSyncKey(device.AccessKey, device.SyncKey))
                                    response.MemberList.Device = null;
                                if (SyncInfo.IsSameAccessAndSyncKey(store.AccessKey, store.SyncKey))
                                    response.MemberList.Store = null;
                            }
                            OnConflictLogin(status, storeId, myData, response.MemberList);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A remote with a save overwrites local state, while an empty remote receives local state
        /// instead. Either way the store id is recorded for RequestLogin to compare later.
        /// </summary>
        static void OnSuccessLogin(string storeId, LoginMember remote)
        {
            if (remote.HasSaveData())
                LoadAndOverwrite(remote);
            else
                SetKeyForOverwriteRemoteAndUpdateAfterDelay(remote.AccessKey, remote.SyncKey);

            SyncInfo.SetLastLoginStoreId(storeId);
        }

        /// <summary>
        /// At most one conflict choice is shown; a conflict that arrives while one is open is
        /// dropped. The store id is recorded only once the choice has been applied.
        /// </summary>
        static void OnConflictLogin(string status, string storeId, JObject local, LoginResponse.AllMember remotes)
        {
            Debug.LogError("☻ conflict login");

            if (!BeforeConflictCommonProcedure())
                return;

            PleaseResolveLoginConflict(status, local, remotes,
                (accessKey, syncKey, data) => {

                    if (!JustAfterConflictChoiceCommonProcedure())
                        return;

                    if (data == null)
                        SetKeyForOverwriteRemoteAndUpdateAfterDelay(accessKey, syncKey);
                    else
                        ForceLoadAndOverwrite(accessKey, syncKey, data);

                    SyncInfo.SetLastLoginStoreId(storeId);
                });
        }

        /// <summary>
        /// Marks local state for upload and notes whether that happened during an in-flight login
        /// or upload, whose handling would otherwise lose the change.
        /// </summary>
        public static void SetNeedUpdate()
        {
            SyncInfo.InternalSetNeedUpdate();
            if (_isLoginRequesting)
                _setNeedUpdateWhileLogining = true;
            if (_isUpdateRequesting)
                _setNeedUpdateWhileUpdating = true;
        }

        /// <summary>
        /// Example: an upload goes out, the wallet changes mid-flight and calls SetNeedUpdate, and
        /// on success this keeps the mark so the newer money goes next time, then resets the flag.
        /// </summary>
        static void ResolveNeedUpdate()
        {
            if (!_setNeedUpdateWhileUpdating)
                SyncInfo.InternalResolveNeedUpdate();
            _setNeedUpdateWhileUpdating = false;
        }

        /// <summary>
        /// Returns Unknown without sending when nothing is pending.
        /// </summary>
        public static Net.RequestResult RequestUpdateIfNeeded()
        {
            if (!SyncInfo.NeedUpdate)
                return Net.RequestResult.Unknown;
            return RequestUpdate();
        }

        /// <summary>
        /// Each failed precondition maps to its own code: busy gives AlreadyRequesting, logged out
        /// NotReady, no network NoNetwork, empty sync key NoArgument, nothing pending Unknown.
        /// </summary>
        public static Net.RequestResult RequestUpdate()
        {
            if (!CanRequestAny)
            {
                Debug.LogError("☻ cannot request any");
                return Net.RequestResult.AlreadyRequesting;
            }
            if (!SyncInfo.IsLogined)
                return Net.RequestResult.NotReady;
            if (!NetworkHelper.CheckReachable())
                return Net.RequestResult.NoNetwork;
            if (string.IsNullOrEmpty(SyncInfo.SyncKey))
            {
                Debug.LogError("☻ sync key is empty");
                return Net.RequestResult.NoArgument;
            }

            var localSaveData = TryCreateSaveData();
            if (localSaveData == null)
            {
                Debug.LogError("☻ no saveData");
                return Net.RequestResult.Unknown;
            }

            // The payload pairs device metadata with the state snapshot, and the conflict handler
            // below compares against this same snapshot, not against later changes.
            var saveData = new SaveData(UserStateHelper.GenerateMeta(), localSaveData);

            var result = Solitaire.ServerApi.Member.Update(SyncInfo.AccessKey, SyncInfo.SyncKey, saveData, (responseResult, www) => {
                _isUpdateRequesting = false;

                // Success adopts the returned sync key; not found logs out and re-marks the data
                // for upload; conflict offers a choice only when the remote has a save. Other
                // failures leave the need-update mark as it is.
                var responseCode = NetworkHelper.ParseResponseCode(www);
                if (Net.IsSuccess(responseResult)) // 200 번대 반환
                {
                    var response = JsonUtility.FromJson<UpdateResponse>(www.text);
                    var remote = response.Member;

                    OnSuccessUpdate(remote.SyncKey);
                }
                else if (responseCode == Net.ResponseCode.NotFound)
                {
                    Debug.LogError("☻ user not found on server, logout.");
                    TryLogout(true); // 서버에서 유저 정보를 지웠기 때문.
                }
                else if (responseCode == Net.ResponseCode.Conflict)
                {
                    var response = JsonUtility.FromJson<UpdateResponse>(www.text);
                    var remote = response.Member;

                    if (remote.HasSaveData())
                    {
                        Debug.LogWarning(www.text);
                        OnConflictUpdate(localSaveData, remote);
                    }
                    else Debug.LogError("☻ conflicted but no remote data");
                }
            });

            if (Net.IsOkOrAlreadyRequesting(result))
                _isUpdateRequesting = true;

            return result;
        }

        /// <summary>
        /// The new key records that the server now holds this upload.
        /// </summary>
        static void OnSuccessUpdate(string syncKey)
        {
            Debug.Log("☻ update success: " + syncKey);
            SyncInfo.SetSyncKey(syncKey);
            ResolveNeedUpdate();
        }

        /// <summary>
        /// afterResolve runs only after the user's answer has been applied.
        /// </summary>
        static void OnConflictUpdate(JObject local, MemberData remote, System.Action afterResolve = null)
        {
            Debug.LogWarning("☻ conflict update");

            if (!BeforeConflictCommonProcedure())
                return;

            PleaseResolveUpdateConflict(local, remote.Save,
                useLocal => {

                    if (!JustAfterConflictChoiceCommonProcedure())
                        return;

                    // Keeping local adopts the remote key and re-marks for upload; the upload
                    // itself waits for the next RequestUpdate.
                    if (useLocal)
                    {
                        SyncInfo.SetSyncKey(remote.SyncKey); // 로컬이 Key를 가지고 있어야 함, 다음 Sync 할 때 conflict가 뜨도록.
                        SetNeedUpdate();
                    }
                    else
                    {
                        LoadAndOverwrite(remote.SyncKey, remote.Save.Data);
                    }
                    afterResolve.CheckAndCall();
                });
        }

        /// <summary>
        /// Asks whether the remote save changed. The callback drops the reply on failure, on
        /// not-modified, on empty text, or when the access key changed while it was in flight, so a
        /// reply for an earlier account is never applied.
        /// </summary>
        public static Net.RequestResult RequestTrySync()
        {
            if (_isSyncRequesting)
                return Net.RequestResult.AlreadyRequesting;
            if (!SyncInfo.IsLogined)
                return Net.RequestResult.NotReady;
            if (!NetworkHelper.CheckReachable())
                return Net.RequestResult.NoNetwork;

            var requestedAccessKey = SyncInfo.AccessKey;

            var result = Solitaire.ServerApi.Member.Sync(requestedAccessKey, SyncInfo.SyncKey, (responseResult, www) => {
                _isSyncRequesting = false;

                if (!Net.IsSuccess(responseResult))
                    return;

                if (NetworkHelper.ParseResponseCode(www) == Net.ResponseCode.NotModified)
                    return;

                if (www.text == null)
                    return;
                if (!SyncInfo.IsSameAccessKey(requestedAccessKey))
                    return;

                OnResponseSync(JsonUtility.FromJson<MemberData>(www.text));
            });

            // Unlike login and update, only a plain ok result sets this flag.
            if (Net.IsOk(result))
                _isSyncRequesting = true;

            return result;
        }

        /// <summary>
        /// Skipped while another request or conflict is active, or when the key already matches. A
        /// remote without a save only supplies its key, pending local changes make it an update
        /// conflict, and otherwise the remote overwrites local state.
        /// </summary>
        static void OnResponseSync(MemberData data)
        {
            if (!CanRequestAny)
                return;
            if (SyncInfo.IsSameSyncKey(data.SyncKey))
                return;

            if (!data.HasSaveData())
            {
                SyncInfo.SetSyncKey(data.SyncKey);
                return;
            }

            if (SyncInfo.NeedUpdate)
            {
                var myData = TryCreateSaveData();
                if (myData == null)
                {
                    Debug.LogError("☻ conflicted but no local data, something went wrong");
                    return;
                }
                OnConflictUpdate(myData, data);
            }
            else
            {
                LoadAndOverwrite(data.SyncKey, data.Save.Data);
            }
        }

        /// <summary>
        /// Paired with JustAfterConflictChoiceCommonProcedure: this one sets the flag and that one
        /// clears it, so a continuation called twice, or with no conflict open, does nothing.
        /// </summary>
        static bool BeforeConflictCommonProcedure()
        {
            if (_isConflictResolving)
            {
                Debug.LogError("☻ already resolving conflict");
                return false;
            }
            _isConflictResolving = true;
            return true;
        }

        static bool JustAfterConflictChoiceCommonProcedure()
        {
            if (!_isConflictResolving)
            {
                Debug.LogError("☻ not even conflicted");
                return false;
            }
            _isConflictResolving = false;
            return true;
        }

        static bool _isLoginRequesting = false;
        /// <summary>
        /// Spaces out the login attempts made by Update; TryLogout restarts it.
        /// </summary>
        static RealPeriodTimer _loginTimer = new RealPeriodTimer(3);

        static bool _isUpdateRequesting = false;

        /// <summary>
        /// Guards only RequestTrySync.
        /// </summary>
        static bool _isSyncRequesting = false;
    }
}
