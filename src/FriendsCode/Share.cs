/*
 * Opens the native share sheet to send the player's own code or to ask others for theirs, using
 * GameText bodies with their placeholders filled in. One second after each share, a statistics
 * counter is increased. For sending one's own code, that count can also unlock one Space deck item
 * and load its reward scene. Asking for a code first copies a bundled image into persistent
 * storage, so the share can attach it by file path.
 */
using static Solitaire.DeckGasha;
using System.IO;
using UnityEngine;

namespace Solitaire.FriendsCode
{
    public static class Share
    {
        public static void SendMyCodeAndRewardIfCan()
        {
            if (!NetworkHelper.CheckReachableAndOpenNoInternet())
            {
                return;
            }

            var title = GameText.Get("friends_code_send_dialog_title");
            var body  = PrepareBody(GameText.Get("friends_code_send_body"));

            const string fileName = null;
            NativeShare.ShareScreenShotWithText(fileName, body, "mycode.png", title);

            // The counter and achievement update run one second after the share sheet is opened,
            // not when sharing finishes.
            Runner.Inst.Delay(1f, () =>
            {
                var sendCnt  = StatDB.Total.Inc(StatId.FriendsCodeSendMyCode);
                    RewardSendMyCodeIfCan(sendCnt);

                AchievementProcessor.AfterSendMyCode();
            });
        }

        private static void RewardSendMyCodeIfCan(int sendCnt)
        {
            // The reward needs ten sends: a count of 9 returns here, while 10 or more goes on.
            const int COUNT_TO_GET = 10;

            if (sendCnt < COUNT_TO_GET)
            {
                return;
            }

            const DeckId DECK_ID = DeckId.Space;

            // The item belongs to the Space deck, so it is only given once that deck is owned.
            if (!MyDeck.HasDeck(DECK_ID))
            {
                return;
            }

            var itemKey = new DeckItemKey(DECK_ID, "space_anim_ufocrash");
            var itemData = DeckDB.Find(itemKey);
            if (itemData == null)
            {
                return;
            }

            // If the item is already owned the method stops here, so sends past ten grant nothing
            // more.
            if (MyDeck.HasItem(itemData))
            {
                return;
            }

            MyDeckHelper.ObtainItem(itemData);
            var reward = new Result(DECK_ID, itemData, true);

            // The open-chest scene is prepared before loading, in the same order
            // RequestAcceptWithUI uses.
            OpenChestMain.PrepareSceneLoad();
            Helper.LoadRewardScene(reward);
        }

        private static void TryCopyRequestImage(string toPath)
        {
            // An existing copy is reused, so the asset is written only while no file is at toPath.
            if (File.Exists(toPath))
            {
                return;
            }

            var asset = Resources.Load<TextAsset>("FriendsCode/friend_request_img");
            // Writing under a temporary name and then moving the file means an interrupted write
            // never leaves a partial file at toPath, which the existence check would then accept.
            var tmpPath = toPath + ".tmp";
            File.WriteAllBytes(tmpPath, asset.bytes);
            File.Move(tmpPath, toPath);
        }

        public static void RequestOthersCode()
        {
            if (!NetworkHelper.CheckReachableAndOpenNoInternet())
            {
                return;
            }

            var iconPath = Application.persistentDataPath + "/friend_request_img.png";
            TryCopyRequestImage(iconPath);

            var title = GameText.Get("friends_code_request_dialog_title");
            var body  = PrepareBody(GameText.Get("friends_code_request_body"));

            NativeShare.ShareImage(null, body, iconPath, title);

            Runner.Inst.Delay(1f, () =>
            {
                StatDB.Total.Inc(StatId.FriendsCodeRequestOthersCode);
            });
        }

        /// <summary>
        /// {{MyCode}} becomes the six-character code, or ?????? when no code is live, and
        /// {{DownloadLink}} becomes a fixed download address.
        /// </summary>
        private static string PrepareBody(string body)
        {
            return body
                .Replace("{{MyCode}}"      , Manager.GetCodeForDisplay())
                .Replace("{{DownloadLink}}", "http://cardgame.example/app.html");
        }
    }
}
