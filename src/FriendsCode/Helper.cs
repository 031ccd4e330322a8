/*
 * Wraps the friends-code requests of Manager with network checks, the loading panel and player
 * notices, and turns a code number into the six characters shown to players. Both request methods
 * first check reachability and open the loading panel. They close the panel in the response
 * callback, or at once when the request is not accepted. Accepting a code also prepares the
 * open-chest scene before sending, and undoes that preparation on every path that does not end in
 * LoadRewardScene.
 */
using static Solitaire.DeckGasha;
using Solitaire.ServerApi;
using AcceptResponseCode = Solitaire.ServerApi.FriendsCode.AcceptResponseCode;
using System;
using UnityEngine;

namespace Solitaire.FriendsCode
{
    public static class Helper
    {
        /// <summary>
        /// Builds six characters from the code's lowest six decimal digits, most significant first.
        /// For example, 123450 gives the digits 1,2,3,4,5,0 and the text A2345K, and any higher
        /// digits are dropped.
        /// </summary>
        public static string ToDisplayString(this Code code)
        {
            var builder = SB.Inst;
            var n = (int) code;

            for (var i = 0; i != 6; ++i)
            {
                builder.Append(IntCodeToChar(n, i));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Maps one decimal digit to a card rank: 1 is A, 8 is J, 9 is Q and 0 is K, while 2 to 7
        /// stay as their own digit characters.
        /// </summary>
        private static char IntCodeToChar(int n)
        {
            switch (n)
            {
                case  1: return 'A';
                case  8: return 'J';
                case  9: return 'Q';
                case  0: return 'K';
                default: return (char)('0' + n);
            }
        }

        /// <summary>
        /// Position 0 is the hundred-thousands place and 5 is the ones place, because the loop
        /// multiplies by ten 5 - digit times. So digit 2 gives divisor 1000, and 123450 / 1000 % 10
        /// is 3.
        /// </summary>
        private static char IntCodeToChar(int n, int digit)
        {
            var divisor = 1;
            for (var i = digit; i != 5; ++i)
            {
                divisor *= 10;
            }

            var t = n / divisor % 10;

            return IntCodeToChar(t);
        }

        public static void RequestGenerateWithUI(Action onSuccess)
        {
            if (!NetworkHelper.CheckReachableAndOpenNoInternet())
            {
                return;
            }

            LoadingPanel.Open();

            var ok = Manager.RequestGenerate((success, _) =>
            {
                LoadingPanel.Close();

                if (success)
                {
                    CSharpExtensionMethods.CheckAndCall(onSuccess);
                }
                else
                {
                    Noti.NoInternet();
                }
            });

            // RequestGenerate returns false when the request is not accepted, and then removes
            // this callback again, so the panel is closed here instead of in the callback.
            if (!ok)
            {
                LoadingPanel.Close();
                return;
            }
        }

        public static void RequestAcceptWithUI(Code code)
        {
            if (!NetworkHelper.CheckReachableAndOpenNoInternet())
            {
                return;
            }

            LoadingPanel.Open();
            OpenChestMain.PrepareSceneLoad();

            var ok = Manager.RequestAccept(code, (response, reward) =>
            {
                LoadingPanel.Close();

                // A success that carries no reward is treated as Unknown, so the player sees the
                // no-internet notice instead of nothing.
                if (response == AcceptResponseCode.Success && reward == null)
                {
                    Debug.Log("reward is null");
                    response = AcceptResponseCode.Unknown;
                }

                var loadScene = false;

                switch (response)
                {
                    case AcceptResponseCode.Success:
                    case AcceptResponseCode.MaxReached:
                        // MaxReached or Success with no reward leaves loadScene false and reaches
                        // the clean-up below without any notice.
                        if (reward == null) break;
                        loadScene = true;
                        LoadRewardScene(reward.Value);
                        break;

                    case AcceptResponseCode.Unknown:
                        Noti.NoInternet();
                        break;

                    case AcceptResponseCode.InvalidCode:
                        var invalidCode = GameText.Get("friends_code_noti_invalid_code");
                        Noti.Warning(invalidCode);
                        break;

                    case AcceptResponseCode.AlreadyAccepted:
                        var alreadyAccepted = GameText.Get("friends_code_noti_already_accepted");
                        Noti.Warning(alreadyAccepted);
                        break;

                    default:
                        Debug.Log("unhandled case: " + response);
                        break;
                }

                // The scene preparation made before the request is undone whenever no reward scene
                // is loaded.
                if (!loadScene)
                {
                    OpenChestMain.CleanUpPreparationForSceneLoad();
                }
            });

            // When the request is not accepted, both the panel and the scene preparation from
            // before the call are undone here.
            if (!ok)
            {
                LoadingPanel.Close();
                OpenChestMain.CleanUpPreparationForSceneLoad();
                return;
            }
        }

        /// <summary>
        /// Loads the open-chest scene for the reward, starting in the UIAppear state; each caller
        /// in this code calls OpenChestMain.PrepareSceneLoad first.
        /// </summary>
        public static void LoadRewardScene(Result reward)
        {
            SceneLoader.LoadOpenChest
                (reward, OpenChestMain.PlayState.UIAppear, false);
        }
    }
}
