using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public static class AchievementProcessor
    {
        #region custom checkers
        

        public static void BindCustomChecker(AchievementItem item)
        {
            switch (item.Key.Group)
            {
                case "TimeAttack":
                    item.CustomChecker = CustomCheckerForTimeAttack(item);
                    break;
                
                case "TimeAttack2":
                    item.CustomChecker = CustomCheckerForTimeAttackLess(item);
                    break;
                
                case "4AceStart":
                    item.CustomChecker = CustomCheckerFor4AceStart(item);
                    break;
            }
        }

        private static GameCore GetGameCore()
        {
            return GetGameManager().Core;
        }

        
        private static GameManager GetGameManager()
        {
            return GameManager.Cur;
        }

        private static Func<bool> CustomCheckerForTimeAttack(AchievementItem item)
        {
            return () =>
            {
                GameResult result = AchievementProcessContext.LastGameResult;
                if (item.RequirementTotal != null && result.Score.PlayTime <= item.RequirementTotal) {
                    return true;
                }
                return false;
            };
        }
        
        private static Func<bool> CustomCheckerForTimeAttackLess(AchievementItem item)
        {
            return () => {
                GameResult result = AchievementProcessContext.LastGameResult;
                if (item.RequirementTotal != null && result.Score.PlayTime >= item.RequirementTotal) {
                    return true;
                }
                return false;
            };
        }
        private static Func<bool> CustomCheckerFor4AceStart(AchievementItem item)
        {
            return () =>
            {
                int aceCount = 0;
                foreach (Card card in GetGameCore().Tableau.EachTopCards()) {
                    bool isA = CardHelper.IsA(card.Rank);
                    if (isA) {
                        aceCount++;
                    }
                }
                return aceCount == 4;
            };
        }

        #endregion
        
        private static List<AchievementItem> CheckComplete(AchievementCheckWhen checkWhen)
        {
            List<AchievementItem> itemsOnProgress = AchievementUserState.FindItemsOnProgress(checkWhen);
        
            if (itemsOnProgress == null) {
                return null;
            }
        
            List<AchievementItem> completedItems = null;
        
            foreach (var item in itemsOnProgress) {
                AchievementGroup group = item.Group;

                if (item.CustomChecker != null) {
                    if (item.CustomChecker()) {
                        completedItems ??= new List<AchievementItem>();
                        completedItems.Add(item);
                    }
                }
                else if (group.Source.Type == AchievementSourceType.StatDB) {
                    if (CheckStatDB(item)) {
                        completedItems ??= new List<AchievementItem>();
                        completedItems.Add(item);
                    }
                }
                else {
                    Debug.LogError("unknown source type: " + group.Source.Type);
                    continue;
                }
            }

            return completedItems;
        }

        public static bool CheckStatDB(AchievementItem item)
        {
            if (!AchievementEval.GetRequirementCur(item.Group, out int requirementCur)) {
                return false;
            }

            if (item.RequirementTotal == null) {
                Debug.LogError("item has no total requirement: " + item.Key);
                return false;
            }

            return Compare(requirementCur, item.RequirementTotal.Value, item.Group.RequirementCompare);
        }

        public static bool Compare(int a, int b, AchievementCompare compare)
        {
            switch (compare) {
                case AchievementCompare.GE: return a >= b;
                case AchievementCompare.EQ: return a == b;
                case AchievementCompare.LE: return a <= b;
                case AchievementCompare.GT: return a > b;
                case AchievementCompare.LT: return a < b;
            }
        
            Debug.LogError("unhandled compare: " + compare);
            return false;
        }

        #region Event Handlers
        
        private static void ProcessComplete(AchievementCheckWhen checkWhen, Action setContext = null, Action unsetContext = null)
        {
            setContext.CheckAndCall();
            List<AchievementItem> completedItems = CheckComplete(checkWhen);
            if (completedItems != null) {
                foreach (AchievementItem item in completedItems) {
                    AchievementUserState.TryProgressToNext(item);
                }
            }
            unsetContext.CheckAndCall();
        }

        public static void AfterSceneStart(SceneKey sceneKey)
        {
            ProcessComplete(AchievementCheckWhen.SceneStart);
        }

        public static void AfterUpdate5Min()
        {
            ProcessComplete(AchievementCheckWhen.Update5Minute);
        }
        
        public static void AfterUpdate30Min()
        {
            ProcessComplete(AchievementCheckWhen.Update30Minute);
        }

        public static void AfterStatDBChange(StatDBType dbType, StatId statId)
        {
            List<AchievementItem> itemsOnProgressForCheckWhenStatDBChange = AchievementUserState.FindItemsOnProgress(AchievementCheckWhen.StatDBChange);
            if (itemsOnProgressForCheckWhenStatDBChange == null) {
                return;
            }
            List<AchievementItem> completedItems = null;
            foreach (var item in itemsOnProgressForCheckWhenStatDBChange) {
                AchievementGroup group = item.Group;
                if (!(group.Source is AchievementSourceStatDB sourceStatDB)) {
                    Debug.LogError("source must be StatDB");
                    continue;
                }

                if (sourceStatDB.StatId != statId) {
                    continue;
                }

                if (sourceStatDB.DBType != dbType) {
                    continue;
                }

                if (CheckStatDB(item)) {
                    completedItems ??= new List<AchievementItem>();
                    completedItems.Add(item);
                }
            }

            if (completedItems != null) {
                foreach (AchievementItem item in completedItems) {
                    AchievementUserState.TryProgressToNext(item);
                }
            }
        }

        public static void AfterInGameStart()
        {
            ProcessComplete(AchievementCheckWhen.InGameStart);
        }

        public static void AfterInGameProcessResult(CommandResult processedResult)
        {
            ProcessComplete(
                AchievementCheckWhen.InGameProcessResult,
                setContext: () => AchievementProcessContext.LastProcessedResult = processedResult,
                unsetContext: () => AchievementProcessContext.LastProcessedResult = null);
        }

        public static void AfterInGameWin(GameResult result)
        {
            ProcessComplete(
                AchievementCheckWhen.InGameWin,
                setContext: () =>
                {
                    AchievementProcessContext.LastGameResult = result;
                },
                unsetContext: () => AchievementProcessContext.LastGameResult = null);
        }

        public static void AfterUserOwnDeckChange()
        {
            ProcessComplete(AchievementCheckWhen.UserOwnDeckChange);
        }

        public static void AfterUserMoneyChange()
        {
            ProcessComplete(AchievementCheckWhen.UserMoneyChange);
        }

        public static void AfterStoreBuyGasha()
        {
            ProcessComplete(AchievementCheckWhen.StoreBuyGasha);
        }

        public static void AfterStoreBuyAnyWithCash()
        {
            ProcessComplete(AchievementCheckWhen.StoreBuyWithCash);
        }

        public static void AfterShare()
        {
            ProcessComplete(AchievementCheckWhen.Share);
        }

        public static void AfterSendMyCode()
        {
            ProcessComplete(AchievementCheckWhen.SendMyCode);
        }

        public static void AfterGalleryBuyPuzzle()
        {
            ProcessComplete(AchievementCheckWhen.GalleryBuyPuzzle);
        }

        #endregion
    }
}
