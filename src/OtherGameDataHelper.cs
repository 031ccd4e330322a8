/*
 * Looks up game data tied to the player's other linked account and offers to replace the current
 * save with it. CheckAndOpen runs its guards in order and sends a LinkedAccounts request, showing
 * a loading panel while it waits. On a response it either reports why nothing can be shown or
 * opens a conflict popup that compares the serialized local state with the other data.
 */
using static Solitaire.Net;
using Newtonsoft.Json.Linq;
using Solitaire.ServerApi;

namespace Solitaire
{
    public static class OtherGameDataHelper
    {
        /// <summary>
        /// Only the store-login failure is reported through displayReason. The later guards show
        /// the no-internet notice instead, and the reachability check handles its own failure.
        /// </summary>
        public static void CheckAndOpen(System.Action<string> displayReason)
        {
            if (!StoreId.IsLogined)
            {
                string message = GameText.Get("settings_other_data_need_login");
                TextFormatter.InplaceReplace(ref message);
                displayReason.CheckAndCall(message);
                return;
            }

            if (!SyncInfo.IsLogined)
            {
                Noti.NoInternet(); return;
            }
            
            if (!UserStateRemote.CanRequestAny)
            {
                Noti.NoInternet(); return;
            }

            if (!NetworkHelper.CheckReachableAndOpenNoInternet())
            {
                return;
            }

            RequestResult result = Member.LinkedAccounts(
                DeviceId.Id,
                StoreId.Id,
                (responseResult, data) =>
                {
                    // Closed first, so every response path, failures included, clears the panel
                    // opened below.
                    LoadingPanel.Close();

                    if (!responseResult.IsSuccess())
                    {
                        Noti.NoInternet();
                        return;
                    }

                    Member.LoginMember otherGameData = data.GetOtherData();
                    if (otherGameData == null)
                    {
                        displayReason.CheckAndCall(GameText.Get("settings_other_data_no_other"));
                        return;
                    }

                    JObject jCurrent = UserStateManager.Serialize();
                    ConflictPopup popup = ConflictPopup.Open();
                    popup.SetAllowClose();
                    popup.ShowOtherGameData(
                        jCurrent,
                        otherGameData,
                        (m) =>
                        {
                            // Choosing the other data overwrites local state and reloads the game
                            // from its initial scene.
                            UserStateRemote.ForceLoadAndOverwrite(m);
                            SceneLoader.LoadGameAsInitial();
                        });
                });
            
            // The panel opens, with a 10 s timeout, only when the request was accepted; otherwise
            // the no-internet notice shows at once.
            if (result.IsOk())
            {
                LoadingPanel.OpenWithTimeout(10);
            }
            else
            {
                Noti.NoInternet();
            }
        }
    }
}
