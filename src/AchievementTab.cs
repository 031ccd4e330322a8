/*
 * Builds the achievement list and drives a recycled scrolling table. Awake loads the equipped
 * theme, then builds one model per listed item from the achievement DB. Each group lists items up
 * to its in-progress one. The models are sorted, and at most six row objects are created for
 * UIWrapContent to reuse. OnInitializeItem maps a row's negative realIndex to two models. A claim
 * goes from a cell to ConfirmAcceptReward, which grants the reward, marks the model rewarded,
 * animates the coin counter and coin effect, and returns the key to the cell after 0.24 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class AchievementTab : ScreenAspectHandler
    {
        /// <summary>
        /// Rows beyond this count are not created; UIWrapContent rebinds the existing ones while
        /// scrolling.
        /// </summary>
        const int _rowPoolSize = 6;

        public UI2DSprite CoinIcon;
        public UILabel CoinValue;
        public UILabel CompleteCount;

        public UIScrollView ScrollView;
        public UIWrapContent Table;
        public AchievementRow PrefabRow;

        public UIPanel FXCoinRoot;

        // runtime
        private DeckTheme _theme;

        /// <summary>
        /// Sorted models; models 2r and 2r+1 fill row r. It is null until SetModels runs.
        /// </summary>
        private List<AchievementCellModel> _models;

        private void Awake()
        {
            this._theme = DeckThemeDB.Get(UserEquip.Deck);

            this.Table.onInitializeItem = this.OnInitializeItem;

            this.SetModelsWithDB();

            this.RefreshTopBar();
            {
                var aspect = ScreenAspectHandler.Cur;
                this.ChangeScreenAspect(aspect);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        private void RefreshTopBar()
        {
            // Kills any running count-up tween so it cannot overwrite the fresh balance.
            this.CoinValue.DOKill();
            this.CoinValue.text = Wallet.Money.ToString();

            this.RefreshTopBarTrophy();
        }

        private void RefreshTopBarTrophy()
        {
            this.CompleteCount.text = AchievementUserState.RewardCount.ToString();
        }

        private void RefreshTopBarCoinWithAnim(Money beforeMoney, float delay)
        {
            // Counts from the old balance up to the current one over 0.2 s after the given delay.
            this.CoinValue.DOTextMoneyWithCoinSound(beforeMoney, Wallet.Money, 0.2f).SetDelay(delay);
        }

        private static int GetRowHeightForAspect(ScreenAspect aspect)
        {
            return AchievementRow.GetHeightForAspect(aspect);
        }

        private void ResetScroll(ScreenAspect aspect)
        {
            int rowHeight = AchievementTab.GetRowHeightForAspect(aspect);
            // Scrolls to the top, offset by half a row (for example -139 for a height of 278),
            // then re-lays the rows at the new spacing.
            this.ScrollView.SetScrollToTopAndStopDragMomentum(true, -rowHeight / 2f);

            this.Table.itemSize = rowHeight;
            this.Table.SortBasedOnScrollMovement();
            this.Table.WrapContent();
        }

        protected override void OnScreenAspectChange(ScreenAspect aspect)
        {
            this.ResetScroll(aspect);
        }

        private void ClearAndFillCells()
        {
            NGUITools.DestroyChildren(this.Table.transform);

            // Rounds up, so 7 models need 4 rows and the last row's second cell is hidden.
            int rowCount = (this._models.Count + 1)/2;
            // Creates the smaller of 6 and the row count; 3 models give 2 rows.
            for (int i = 0; i < _rowPoolSize && i < rowCount ; i++)
            {
                var row = this.PrefabRow.InstantiateToParent(this.Table.transform);
                
                row.First.PleaseConfirmReward = this.ConfirmAcceptReward;
                row.Second.PleaseConfirmReward = this.ConfirmAcceptReward;
            } 
        }

        public void SetModels(List<AchievementCellModel> models)
        {
            this._models = models;

            // The wrap indices run downward from 0. For 7 models, minIndex is -(8)/2+1 = -3, so
            // realIndex covers 0 to -3.
            this.Table.minIndex = -(this._models.Count + 1) / 2 + 1;
            this.Table.maxIndex = 0;

            this.ClearAndFillCells();
        }

        /// <summary>
        /// Higher display priority comes first (s2 - s1 is negative when a ranks higher), then
        /// lower group DisplayOrder, then lower item index.
        /// </summary>
        private static int CompareDisplayOrder(AchievementCellModel a, AchievementCellModel b)
        {
            if (a.State != b.State)
            {
                int s1 = AchievementHelper.GetDisplayPriority(a.State);
                int s2 = AchievementHelper.GetDisplayPriority(b.State);
                return s2 - s1;
            }

            if (a.Key.Group != b.Key.Group)
            {
                AchievementGroup ag = AchievementDB.FindGroup(a.Key.Group);
                AchievementGroup bg = AchievementDB.FindGroup(b.Key.Group);
                return ag.DisplayOrder - bg.DisplayOrder;
            }

            return (int)a.Key.Idx - (int)b.Key.Idx;
        }

        public void SetModelsWithDB()
        {
            bool forNovice = !MyDeckHelper.HasAtLeastOneCompletedDeck();

            List<AchievementCellModel> models = new List<AchievementCellModel>();
            foreach (var group in AchievementDB.EachGroup())
            {
                // 초급자에게는 기억의 체에 대한 업적을 숨긴다.
                if (group.Key == "MemoryPieces")
                {
                    if (forNovice)
                    {
                        continue;
                    }
                }

                AppendCellModels(group, models);

             }

            models.Sort(CompareDisplayOrder);

            this.SetModels(models);
        }

        /// <summary>
        /// Walks a group's items in order and adds a model for each, stopping right after the first
        /// OnProgress item. Later items of the group are never listed.
        /// </summary>
        public static void AppendCellModels(AchievementGroup group, List<AchievementCellModel> models)
        {
            AchievementItem on = AchievementUserState.FindOnProgressForGroup(group.Key);
            foreach (var item in group.Items)
            {
                AchievementState state = AchievementUserState.GetItemState(item, on);

                AchievementCellModel model = new AchievementCellModel
                {
                    Key = item.Key,
                    State = state,
                    Title = AchievementText.Title(item),
                    Goal = AchievementEval.ResolveGoalString(item, preferShort: false),
                };

                if (state != AchievementState.Rewarded)
                {
                    // A bar is shown only for groups that read a StatDB value with a ≥ or >
                    // comparison, and only for items with a numeric total.
                    model.HasProgress = (group.Source.Type == AchievementSourceType.StatDB) &&
                                        (group.RequirementCompare == AchievementCompare.GE || group.RequirementCompare == AchievementCompare.GT) &&
                                        (item.RequirementTotal.HasValue);

                    if (model.HasProgress)
                    {
                        model.RequirementTotal = item.RequirementTotal.Value;

                        int requirementCur = 0;
                        // When the current value cannot be read, the bar shows 0.
                        model.RequirementCur = AchievementEval.GetRequirementCur(group, out requirementCur) ? requirementCur : 0;
                    }

                    model.RewardAmount = item.Reward;
                }

                models.Add(model);

                if (state == AchievementState.OnProgress) break;
            }
        }

        public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            if (this._models == null)
            {
                Debug.LogError("models is null");
                return;
            }

            // realIndex is 0 or negative, so negating it gives the row; -2 gives row 2, which uses
            // models 4 and 5.
            int rowIndex = -realIndex;
            if (rowIndex < 0 || rowIndex >= (this._models.Count + 1)/2)
            {
                Debug.LogError("index out of range: " + rowIndex);
                return;
            }

            go.name = "Row" + rowIndex;
            var row = go.GetComponent<AchievementRow>();

            this.InitializeCell(row.First, rowIndex*2);
            this.InitializeCell(row.Second, rowIndex*2 + 1);
        }

        private void InitializeCell(AchievementCell cell, int index)
        {
            // An index past the end hides the cell, as happens in the last row of an odd-length
            // list.
            if (index < 0 || index >= this._models.Count)
            {
                cell.SetGOActive(false);
                return;
            }

            cell.SetGOActive(true);

            var model = this._models[index];
            // Rebinding the same item keeps the cell's current visuals and any running claim
            // animation.
            if (cell.LastShownItemKey == model.Key)
            {
                return;
            }

            cell.Show(model, this._theme);
        }

        private void ConfirmAcceptReward(AchievementCell cell, Action<AchievementKey> afterAccept)
        {
            AchievementKey key = cell.LastShownItemKey;
            // The balance is read before granting so the counter can animate up from it.
            Money beforeMoney = Wallet.Money;
            bool accepted = AchievementUserState.AcceptReward(key);
            if (!accepted)
            {
                return;
            }

            // Updating the shared model lets a recycled cell that later shows this item draw it as
            // rewarded.
            var model = this._models.Find(x => x.Key == key);
            model.State = AchievementState.Rewarded;

            this.RefreshTopBarCoinWithAnim(beforeMoney, 0.6f);
            this.RefreshTopBarTrophy();

            this.StartCoroutine(this.CoroutinePlayAcceptReward(cell, afterAccept));
        }

        private IEnumerator CoroutinePlayAcceptReward(AchievementCell cell, Action<AchievementKey> afterAccept)
        {
            // The key is read before the wait, so the callback carries the claimed item's key even
            // if the cell is rebound in the meantime.
            AchievementKey key = cell.LastShownItemKey;

            var root = this.FXCoinRoot.transform;
            var src = cell.RewardCoinIcon.transform;
            var dst = this.CoinIcon.transform;
            this.StartCoroutine(CommonFX.CoroutineReceiveCoin(root, src, dst, 5, 0.02f, 0.9f, 0.45f));

            // 0.24 s matches the cell's collapse (0.12 s delay plus 0.12 s), so the cell expands
            // right after it has fully shrunk.
            yield return new WaitForSeconds(0.24f);

            afterAccept.CheckAndCall(key);
        }
    }
}
