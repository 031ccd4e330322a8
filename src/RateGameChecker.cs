using UnityEngine;

namespace Solitaire
{
    public static class FullScreenHelper
    {
		/// <summary>
		/// Enabling hides the status bar; any exception is logged and not rethrown.
		/// </summary>
		public static void SetEnabled(bool enable)
		{
			try
			{
				if( enable )
				{
					ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
				}
				else
				{
					ApplicationChrome.statusBarState = ApplicationChrome.States.Visible;
				}
			}
			catch( System.Exception exception )
			{
				Debug.LogException( exception );
			}
		}
    }

    public static class RunningTimeMeasure
    {
        static readonly PrefCacheFloat      _prefElapse;
        static readonly PrefCacheLong       _prefLastElapseSaveTime;

        static RunningTimeMeasure() {
            _prefElapse = new PrefCacheFloat("RunningTimeMeasure_Elapse", 0f);
            _prefLastElapseSaveTime = new PrefCacheLong("RunningTimeMeasure_LastPause", 0L);

            // Elapse continues from the last saved value when the class first loads.
            Elapse = _prefElapse;
        }

        // 게임이 실행된 후 경과한 시간을 초 단위로 확인
        // 게임 밖으로 나갈 경우 `Pause`가 호출돼서 저장되고
        // 다시 들어오면 `Resume`이 호출돼서 인터벌 초과는 초기화되며
        // 그러지 않으면 복구 된다 - 10초 등으로 재실행되면 초기화되지 않았겠지만 30분 이상 띄우고 있으면 다시 초기화됨

        public static float Elapse { get; private set; }

        public static void Clear() {
            Elapse = 0f;
            _prefElapse.Delete();
            _prefLastElapseSaveTime.Delete();
        }

        public static void Update() {
            var dt = Time.unscaledDeltaTime;
            // A frame longer than one second is dropped entirely rather than counted.
            if (dt > 1f) {
                // 프레임이 지나치게 느림
                // 이 경우 시간 약속의 기준이 틀어져서 많이 흘러 가게 될 수 있으니 고려하지 않는다
                return;
            }

            var old = Elapse;
            Elapse += Time.unscaledDeltaTime;

            var oldSecond = (int)System.Math.Floor(old);
            var nowSecond = (int)System.Math.Floor(Elapse);

            // The interval checks run only when the whole-second value changes.
            if (oldSecond == nowSecond) {
                // 아직 초는 안 바뀜
                return;
            }

            if (CheckIntervalPassed(oldSecond, nowSecond, TimeConst.Min5InSec)) {
                UpdateEvery5Min();
            }

            if (CheckIntervalPassed(oldSecond, nowSecond, TimeConst.Min30InSec)) {
                UpdateEvery30Min();
            }
        }

        /// <summary>
        /// True when old and now lie in different interval buckets: with interval 300, 299 and 300
        /// give 0 and 1.
        /// </summary>
        static bool CheckIntervalPassed(int old, int now, int interval) {
            var oldQ = old / interval;
            var nowQ = now / interval;
            return oldQ != nowQ;
        }

        public static void UpdateEvery5Min() {
            // 게임이 강제종료되면 update-pause-resume callback을 받지 못할 수 있다
            // 이에 따라 Elapse 시간 저장을 못했을 수 있기 때문에 주기적으로 저장해둔다

            _prefElapse.Set(Elapse);
            // This timestamp is what Resume compares against.
            _prefLastElapseSaveTime.Set( TimeHelper.Epoch() );

            AchievementProcessor.AfterUpdate5Min();
        }

        public static void UpdateEvery30Min() {
            AchievementProcessor.AfterUpdate30Min();
        }

        public static void Pause() {
            _prefElapse.Set(Elapse);
            _prefLastElapseSaveTime.Set( TimeHelper.Epoch() );
        }

        public static void Resume() {
            // 30 * 60 = 1800 seconds.
            const long AcceptableResumeTime = 30 * 60;

            // If nothing was ever saved the stored time is 0, so the gap is the full epoch value
            // and Elapse resets.
            var deltaTime = TimeHelper.Epoch() - _prefLastElapseSaveTime;
            if (deltaTime > AcceptableResumeTime) {
                Elapse = 0f;
                _prefElapse.Set(0f);
            }
        }
    }


    public static class RandomBonus
    {
        static RandomBonus() {
            Reset();
        }

        public static float CoolTimeLeft { get; private set; }

        public static void Reset() {
            CoolTimeLeft = Economy.RandomBonusTimeDist.Next();
        }

        public static void Reset(float coolTimeLeft) {
            CoolTimeLeft = coolTimeLeft;
        }

        public static void Update() {
            // Clamp01 caps a single frame at one second of cooldown.
            var deltaTime = Mathf.Clamp01(Time.unscaledDeltaTime);

            // The cooldown may end slightly below zero; TryRequest treats anything at or below
            // zero as ready.
            if (CoolTimeLeft > 0f) {
                CoolTimeLeft -= deltaTime;
                return;
            }
        }

        // 보상 처리 - 쿨이 지났을 경우만 처리
        // 처리 했으면 true, 아니면 false 반환

        public static bool TryRequest(out Money diff) {
            if (CoolTimeLeft > 0f) {
                diff = (Money)0;
                return false;
            }
            // The drawn amount is truncated to int, and Reset then draws a new cooldown.
            diff = (Money)(int)Economy.RandomBonusAmountDist.Next();
            Wallet.GiveForRandomBonus(diff);
            Reset();

            return true;
        }
    }

    public static class RateGameChecker {
        const int _maxShowCount = 2;//this API에 의해서 허용되는 최대 팝업 갯수
        const int _initialGameLeftToShowPopup = 10;//첫번째 팝업 - 10게임 진행 뒤 팝업 표시 시도됨
        const int _secondGameLeftToShowPopup = 20;//두번째 팝업 표시까지 필요한 game count

        static PrefCacheBool    _didRate = new PrefCacheBool("RateGameChecker_DidRate", false);
        static PrefCacheInt     _showCount = new PrefCacheInt("RateGameChecker_ShowCount", 0);// 최대 표시 횟수는 2 -> 10,20 게임 후 생성 시도됨
        static PrefCacheInt     _gameLeftToShowPopup = new PrefCacheInt("RateGameChecker_GameLeftToShowPopup", _initialGameLeftToShowPopup);//_maxShowCount 번만 팝업이 표시됨, 첫번째 표시 때는 10 게임 후에 표시됨


		// 추가 API: 큰 성과가 있을 때 평가를 요청하기 
		public static void ForceDidRate() {
			// Setting this stops both TryOpen and the game countdown for good.
			_didRate.Set(true);
		}

        public static RatingPopup TryOpen() {
            // No popup after rating, after two showings, or before the game countdown reaches
            // zero.
            if (_didRate) return null;
            if (_showCount >= _maxShowCount) return null;
            if (_gameLeftToShowPopup > 0) return null;

            // 팝업을 한 번 띄움

            _showCount.Inc();

            // 첫번째 팝업 생성 후 - 다음 게임까지 진행될 시간에 대한 계산

            if (_showCount < _maxShowCount) {
                // Only after the first showing is the countdown reset to 20; after the second, the
                // show-count guard stops everything.
                _gameLeftToShowPopup.Set(_secondGameLeftToShowPopup);
            }

            return Open();
        }

        static RatingPopup Open() {
            var popup = R.UI.InstantiateRatingPopup();
            popup.transform.SetParent(UIRoot.cur.transform, false);

            popup.OnRate = () => {
                // The rated flag is set only when the popup reports a rating.
                _didRate.Set(true);
            };

            return popup;
        }

        public static void OnGameStart() {
            if (_didRate) return;
            if (_showCount >= _maxShowCount) return;
            // The countdown stops at zero and waits there for TryOpen.
            if (_gameLeftToShowPopup > 0) {
                _gameLeftToShowPopup.Dec();
            }
        }
    }
}
