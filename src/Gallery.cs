using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire {
    /// <summary>
    /// Frame purchases go through here so that the money, the piece state, the unlock marker and
    /// the achievements change together.
    /// </summary>
    public static class GalleryShop {
        // 살 수 있나? 돈이 충분해야 하고 갤러리 자체가 구입 가능 상태여야 한다

        public static bool CanBuyPuzzle(GalleryFrameKey key) {
            if (false == Wallet.CanBuyGalleryPuzzle()) {
                return false;
            }
            // A frame can be bought into only while it is OnProgress, meaning the previous frame
            // is completed and this one is not.
            return MyGallery.IsOnProgress(key);
        }

        // 퍼즐 구입
        // key에 대한 퍼즐 처리됨

        public static int? TryBuyPuzzle(GalleryFrameKey key) {
            if (CanBuyPuzzle(key) == false) {
                return null;
            }

            // The piece is added before money is spent, so a null result (frame already completed)
            // costs nothing.
            var pieceIdx = MyGallery.AddRandomPuzzle(key);
            if (pieceIdx == null) return null;

            Wallet.SpendForGalleryPuzzle();
            // Flagged after the state change so the remote update carries the new piece.
            UserStateRemote.SetNeedUpdate();

            // This is true only when this purchase added the last piece; frames that were already
            // complete fail CanBuyPuzzle earlier.
            if (MyGallery.IsCompleted(key)) {
                TryMarkNextUnlock(key);
            }
            AchievementProcessor.AfterGalleryBuyPuzzle();

            return pieceIdx;
        }

        // 완성 구입
        // 보유 퍼즐 갯수가 적으니 시간 과금이 필요함

        public static bool CanBuyCompleteFrame(GalleryFrameKey key) {
            return MyGallery.IsOnProgress(key);
        }

        // 완성하기 UI에 대해서 반환
        public static bool TryBuyCompleteFrameWithUI(GalleryFrameKey key, System.Action<int[]> onSuccess, System.Action<UnityEngine.Purchasing.PurchaseFailureReason> onFail) {
            // Checked before opening the loading panel, so a missing connection returns without
            // any UI left open.
            if (false == NetworkHelper.CheckReachableAndOpenNoInternet()) {
                return false;
            }

            if (CanBuyCompleteFrame(key) == false) {
                return false;
            }

            // Every path after this closes the panel: OnSuccess, OnFail, and the immediate failure
            // when the request is not accepted.
            LoadingPanel.Open();

            var iap = IAP.Inst;
            var id = "frame.complete";
            // The serialized key travels as the purchase token, tying the receipt to this frame.
            var token = key.Serialize();

            var success = iap.RequestPurchase(id, token, new IAPEventHandler() {
                OnSuccess = () => {
                    LoadingPanel.Close();
                    var pieces = IAPGive.GiveGalleryFrame(key);
                    onSuccess.CheckAndCall(pieces);
                },
                OnFail = (reason) => {
                    LoadingPanel.Close();
                    // A user cancel closes quietly; any other reason shows the no-internet notice.
                    if (false == reason.IsUserCancelled()) {
                        Noti.NoInternet();
                    }
                    onFail.CheckAndCall(reason);
                },
            }).IsOk();
            if (success == false) {
                LoadingPanel.Close();
                Noti.NoInternet();
            }

            return success;
        }

        // 달성한 프레임이 있을 때 다음 레벨이 unlock되면 이를 체크
        // 프레임 완성이 되면 호출해줌

        public static void TryMarkNextUnlock(GalleryFrameKey key) {
            // The last frame has no next frame to mark.
            if (key.IsLast()) return;

            // The next frame is in the same deck at Idx + 1.
            var nextKey = new GalleryFrameKey(key.DeckId, key.Idx + 1);
            MyNewMarkers.GalleryFrame.Mark(nextKey);
        }
    }


    public static class GalleryText {
        private static TextLoader _db;

        private static string Get(string key) {
            // Loading waits for the gallery patch; until it is done _db stays null, every call
            // retries, and the key itself is returned as the text.
            if (_db == null) {
                if (GalleryPatch.IsDone) {
                    var dbDirFullPath = GalleryPatch.UnzipDir + "/text";
                    _db = new TextLoader(dbDirFullPath, fromResources: false);
                }
                if (_db == null) {
                    Debug.LogError("db not loaded: " + key);
                    return key;
                }
            }

            return _db.Get(key);
        }

        public static string Title(GalleryFrameKey key) {
            // Text keys are ToTextKey() followed by "Title" or "Desc".
            return Get(key.ToTextKey() + "Title");
        }

        public static string Desc(GalleryFrameKey key) {
            return Get(key.ToTextKey() + "Desc");
        }
    }


    // 두 가지 방식으로 생성된다
    //
    // 1. 신규 시작
    //    모든 조각 미보유 상태로 생성돼서 진행된다
    //
    // 2. 사용자의 json데이터
    //    있는 것만 읽음, 없는 데이터는 완성된 상태로 처리해서 로딩함
    //
    // 결과적으로 게임 진행 과정에서 모든 조각을 획득해서 완성됐을 때 넘어 갈 수 있다

    // 보유한 갤러리 프레임 데이터
    // bool 배열로 보유를 점검한다

    public class MyGalleryFrameState {
        /// <summary>
        /// A null array means completed, with OwnPiece equal to _totalPiece; every path that owns
        /// the last piece drops the array to keep this true.
        /// </summary>
        bool[] _pieceState;
        readonly int _totalPiece;

        // 상시 따로 보관하자

        public int OwnPiece { get; private set; }

        // Completed 생성: 배열 없이 모든 piece 보유 상태로 둔다

        private MyGalleryFrameState(int totalPiece) {
            // Completed state is held without an array; Has answers true for every index.
            _pieceState = null;
            _totalPiece = totalPiece;
            OwnPiece = totalPiece;
        }
        private MyGalleryFrameState(bool[] pieceState) {
            _pieceState = pieceState;
            _totalPiece = _pieceState.Length;
            foreach (var p in _pieceState) {
                if (p) {
                    OwnPiece++;
                }
            }

            if (OwnPiece == _totalPiece) {
                // completed로 전환 - 더 이상 piece 관리할 필요도 없고 memory차지만 함
                _pieceState = null;
            }
        }
        /// <summary>
        /// An empty string is what Serialize writes for a completed frame, so it is read back as
        /// completed.
        /// </summary>
        private MyGalleryFrameState(int idx, string ser) {
            _totalPiece = GalleryHelper.TotalPieceForIdx(idx);

            // 완성됐으면 생략됐을 데이터이므로 모든 piece 보유 상태

            if (string.IsNullOrEmpty(ser)) {
                OwnPiece = _totalPiece;
                return;
            }

            _pieceState = new bool[_totalPiece];

            // Malformed Base64 throws FormatException instead of logging.
            var bytes = System.Convert.FromBase64String(ser);
            for (int k = 0; k != _totalPiece; k++) {
                // Piece k sits in byte k / 8, bit k % 8, lowest bit first; piece 10 is bit 2 of
                // byte 1.
                int i = k / 8;
                // Data shorter than the piece count leaves the remaining pieces unowned.
                if (i >= bytes.Length) {
                    Debug.LogError("index out of range: " + k);
                    break;
                }

                int j = k % 8;
                int n = (bytes[i] >> j) % 2;
                bool set = n == 1;

                _pieceState[k] = set;

                if (set) {
                    OwnPiece++;
                }
            }

            if (OwnPiece == _totalPiece) {
                // completed로 전환 - 더 이상 piece 관리할 필요도 없고 memory차지만 함
                _pieceState = null;
            }
        }

        // 모두 미보유 상태 생성
        public static MyGalleryFrameState MakeEmpty(int idx) {
            var totalPiece = GalleryHelper.TotalPieceForIdx(idx);
            // With a total of 0 the constructor sees OwnPiece == _totalPiece and the frame is
            // completed at once.
            return new MyGalleryFrameState(new bool[totalPiece]);
        }

        // 모두 보유 상태 생성
        public static MyGalleryFrameState MakeComplete(int totalPiece) {
            return new MyGalleryFrameState(totalPiece);
        }

        // Load시 사용
        public static MyGalleryFrameState Deserialize(int idx, string ser) {
            return new MyGalleryFrameState(idx, ser);
        }

        // === Properties
        public bool IsEmpty => OwnPiece == 0;
        public bool IsCompleted => _pieceState == null;
        public int NotOwnPiece => _totalPiece - OwnPiece;

        // === Public Methods

        public bool Has(int idx) {
            // A completed frame answers true for any index, even one out of range.
            if (IsCompleted) return true;

            // An out-of-range index reads as not owned, which lets InternalAdd reach its own range
            // check.
            if (idx >= _totalPiece) {
                Debug.LogError("idx is bigger than");
                return false;
            }

            return _pieceState[idx];
        }

        public void InternalAdd(int idx) {
            // Has returns true on a completed frame, so this also keeps the null array from being
            // written.
            if (Has(idx)) {
                Debug.LogError("trying to Add already own puzzle");
                return;
            }

            if (idx >= _totalPiece) {
                Debug.LogError("idx is bigger than");
                return;
            }

            _pieceState[idx] = true;
            OwnPiece++;

            if (OwnPiece == _totalPiece) {
                // completed로 전환 - 더 이상 piece 관리할 필요도 없고 memory차지만 함
                _pieceState = null;
            }
        }

        // 획득하지 않은 무작위 piece idx

        public int? InternalAddRandom() {
            if (IsCompleted) {
                Debug.LogError("add puzzle to completed frame");
                return null;
            }

            var pieceCount = _pieceState.Length;
            var notOwnCount = pieceCount - OwnPiece;
            // Not completed implies OwnPiece < total, so this array always has at least one entry
            // for Random.
            var notOwnIdx = new int[notOwnCount];

            {
                var j = 0;
                for (int i = 0; i != pieceCount; i++) {
                    var has = _pieceState[i];
                    if (false == has) {
                        notOwnIdx[j++] = i;
                    }
                }
            }

            var pieceIdx = notOwnIdx.Random();

            // InternalAdd counts the piece and may switch the frame to completed.
            InternalAdd(pieceIdx);
            return pieceIdx;
        }

        // 완성 처리, 미보유 piece에 대한 리스트 생성한다
        //
        // 완성 됐으면 null, 더 이상 완성할 수 있는 piece가 없는데 갤러리 완성이 안됐으면 에러임

        public int[] InternalComplete() {
            if (IsCompleted) {
                Debug.LogError("already completed");
                return null;
            }

            // Returns only the newly granted indices; the loop stops once all NotOwnPiece slots
            // are filled.
            var notOwnIndices = new int[NotOwnPiece];
            var k = 0;
            for (int i = 0; i != _pieceState.Length; i++) {
                var has = _pieceState[i];
                if (has) continue;

                notOwnIndices[k++] = i;
                if (k == notOwnIndices.Length) break;
            }

            // The indices are gathered before the array is dropped.
            _pieceState = null;//completed로 전환
            OwnPiece = _totalPiece;

            return notOwnIndices;
        }

        // 보유한 piece idx를 반환한다

        public IEnumerable<int> EachOwn() {
            if (IsCompleted) {
                for (int i = 0; i != _totalPiece; i++) {
                    yield return i;
                }
            }
            else {
                for (int i = 0; i != _pieceState.Length; i++) {
                    if (_pieceState[i])
                        yield return i;
                }
            }
        }

        // 결손된 piece idx를 반환한다

        public IEnumerator<int> EachNotOwn() {
            if (IsCompleted) yield break;

            for (int i = 0; i != _pieceState.Length; i++) {
                if (_pieceState[i] == false) {
                    yield return i;
                }
            }
        }

        public string Serialize() {
            // completed이면 frame key가 있으니 번호 처리해주면 되어 조각 데이터는 처리하지 않는 것이다

            if (IsCompleted) return string.Empty;

            // Byte count is ceil(length / 8): 10 pieces give 9 / 8 + 1 = 2 bytes. Length 0 never
            // reaches here because such a frame is completed.
            var bytes = new byte[(_pieceState.Length - 1) / 8 + 1];
            for (int k = 0; k != _pieceState.Length; k++) {
                if (false == _pieceState[k]) {
                    continue;
                }

                int i = k / 8;
                int j = k % 8;
                byte n = bytes[i];

                // For piece 10 this ORs 4 into byte 1.
                n |= (byte)(1 << j);//j-th bit가 1로 바뀜

                bytes[i] = n;
            }

            return System.Convert.ToBase64String(bytes);
        }
    }

    // 갤러리 사용자의 보유 처리를 한다

    public static class MyGallery {
        // === Cache
        static readonly Dictionary<GalleryFrameKey, MyGalleryFrameState> _frames = new Dictionary<GalleryFrameKey, MyGalleryFrameState>(16);

        /// <summary>
        /// Sum of OwnPiece over all frames, kept in step by Load, AddRandomPuzzle and
        /// SetCompleteFrame.
        /// </summary>
        public static int TotalPieces { get; private set; }

        // === Load / Save

        public static void Clear() {
            _frames.Clear();
            TotalPieces = 0;
        }

        public static void Load(JObject data) {
            // Cleared first so a reload does not add to the previous totals.
            Clear();

            foreach (var kvp0 in data) {
                var deckId = DeckIdHelper.Parse(kvp0.Key);

                // N-th Frame
                var frameData = (JObject)kvp0.Value;
                // Layout is { deck id: { frame index: piece string } }; a non-object value throws
                // on the cast and a non-numeric frame key throws in int.Parse.
                foreach (var kvp1 in frameData) {
                    var frameIdx = int.Parse(kvp1.Key);
                    var key = new GalleryFrameKey(deckId, frameIdx);

                    // Piece 데이터
                    var pieceSer = kvp1.Value.ToString();

                    var state = MyGalleryFrameState.Deserialize(frameIdx, pieceSer);
                    _frames[key] = state;
                    TotalPieces += state.OwnPiece;
                }
            }
        }

        public static JObject Save() {
            var root = new JObject();

            foreach (var kvp in _frames) {
                var key = kvp.Key;

                // DeckId
                var deckIdSer = DeckIdHelper.Serialize(key.DeckId);
                // The JObject indexer gives null for a missing deck, so the deck object is created
                // on first use.
                var frameData = (JObject)root[deckIdSer];
                if (frameData == null) {
                    root[deckIdSer] = frameData = new JObject();
                }

                // Frame Idx
                var frameIdx = key.Idx.ToString();

                // 조각 데이터
                frameData[frameIdx] = kvp.Value.Serialize();
            }

            return root;
        }

        // 사용자 보유 데이터 처리

        // FindOrNew인데 보유 데이터가 없으면 새로 만들지 않을 것이라 Find라 한다

        public static MyGalleryFrameState Find(GalleryFrameKey key) {
            // Null means the frame was never started; no entry is created.
            return _frames.GetOrDefault(key, null);
        }

        // Deckid에 대해서 진행 중단계가 아니면 갤러리 전체가 완성된 상태

        public static int FindOnProgress(DeckId deckId) {
            // Only frames 0 to 2 are checked; 2 is returned both while frame 2 is in progress and
            // once all three are completed.
            const int Completed = 2;

            for (int i = 0; i != 3; i++) {
                var key = new GalleryFrameKey(deckId, i);

                MyGalleryFrameState state;
                if (_frames.TryGetValue(key, out state) == false) {
                    return i;
                }

                if (state.IsCompleted == false) {
                    return i;
                }
            }

            return Completed;
        }

        // 미보유 조각 하나를 무작위로 획득한다

        public static int? AddRandomPuzzle(GalleryFrameKey key) {
            MyGalleryFrameState state;
            if (_frames.TryGetValue(key, out state) == false) {
                // The first purchase in a frame creates its state with no pieces owned.
                state = MyGalleryFrameState.MakeEmpty(key.Idx);
                _frames[key] = state;
            }

            var pieceIdx = state.InternalAddRandom();
            // The total grows only when a piece was really added.
            if (pieceIdx != null) {
                TotalPieces++;
            }

            return pieceIdx;
        }

        public static bool IsCompleted(GalleryFrameKey key) {
            var state = Find(key);
            // A frame with no entry counts as not completed.
            return false == (state == null || state.IsCompleted == false);
        }

        public static bool IsEmpty(GalleryFrameKey key) {
            var state = Find(key);
            // A frame with no entry counts as empty.
            return state == null || state.IsEmpty;
        }

        /// <summary>
        /// Returns the piece indices granted by this call, or null when the frame was already
        /// completed.
        /// </summary>
        public static int[] SetCompleteFrame(GalleryFrameKey key) {
            var state = Find(key);
            if (state != null && state.IsCompleted) {
                return null;
            }

            if (state != null) {
                var idxs = state.InternalComplete();
                if (idxs != null) {
                    TotalPieces += idxs.Length;
                }
                return idxs;
            }

            var totalPiece = GalleryHelper.TotalPieceForIdx(key.Idx);
            state = MyGalleryFrameState.MakeComplete(totalPiece);
            // Add throws on a duplicate key; this point is reached only when Find found no entry.
            _frames.Add(key, state);

            TotalPieces += state.OwnPiece;

            // With no prior state every piece is new, so the result is 0 to totalPiece - 1.
            var result = new int[totalPiece];
            for (int i = 0; i != totalPiece; i++) {
                result[i] = i;
            }
            return result;
        }

        static bool IsPrevCompleted(GalleryFrameKey key) {
            // Frame 0 has no predecessor and is never locked.
            if (key.Idx == 0) return true;

            var prevKey = new GalleryFrameKey(key.DeckId, key.Idx - 1);
            return IsCompleted(prevKey);
        }

        /// <summary>
        /// Completed is checked first, so a completed frame never reports Locked.
        /// </summary>
        public static GalleryFrameStatus GetStatus(GalleryFrameKey key) {
            if (IsCompleted(key)) return GalleryFrameStatus.Completed;
            if (IsPrevCompleted(key)) return GalleryFrameStatus.OnProgress;
            return GalleryFrameStatus.Locked;
        }

        public static bool IsOnProgress(GalleryFrameKey key) {
            return GetStatus(key) == GalleryFrameStatus.OnProgress;
        }

        public static bool IsLocked(GalleryFrameKey key) {
            return GetStatus(key) == GalleryFrameStatus.Locked;
        }
    }

    // 유저 정보

    public class GalleryUserState : IUserState {
        public string SerialKey {
            get { return "Gallery"; }
        }
        public JObject Serialize() {
            return MyGallery.Save();
        }

        public void Load(JObject data) {
            MyGallery.Load(data);
        }

        public void LoadDefault() {
            MyGallery.Clear();
        }
    }
}
