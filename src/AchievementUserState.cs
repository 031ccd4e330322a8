/*
 * Tracks the player's achievement progress in static state: which groups have been started, one
 * in-progress item per group, the same items indexed by the trigger that checks them, and the
 * rewarded item keys. Loading runs BeforeLoad, fills the sets, then AfterLoad, which starts the
 * first item of any group not yet started. TryProgressToNext moves a group from a completed item
 * to its next non-null item, and AcceptReward pays an item out once. Serialize writes the state
 * back, including saved in-progress keys that match no loaded item.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire
{
    public static class AchievementUserState
    {
        public struct SerDe
        {
            public string[] StartedGroups;
            public AchievementKey[] ItemsOnProgress;
            public AchievementKey[] ItemsRewarded;
        }

        /*
         * game state
         */ 
        private static HashSet<string> _startedGroups = new HashSet<string>();

        /**
         * not-rewarded
         */ 
        private static readonly Dictionary<string/*group*/, AchievementItem> _itemsOnProgress
            = new Dictionary<string, AchievementItem>();

        /// <summary>
        /// Every item in _itemsOnProgress is also in the list for its group's CheckWhen:
        /// SetOnProgress adds to both, and TryProgressToNext removes from both.
        /// </summary>
        private static readonly Dictionary<AchievementCheckWhen, List<AchievementItem>> _itemsOnProgressByCheckWhen
            = new Dictionary<AchievementCheckWhen, List<AchievementItem>>();

        private static HashSet<AchievementKey> _itemsRewarded = new HashSet<AchievementKey>();
        
        private static void BeforeLoad()
        {
            // Clears only the in-progress indices and skipped keys; Load replaces the started and
            // rewarded sets, and LoadDefault clears them.
            _itemsOnProgress.Clear();
            _itemsOnProgressByCheckWhen.Clear();
            _skippedOnProgressInSerDe.Clear();
        }
        
        private static void AfterLoad()
        {
            // Groups missing from the started set get their first item put in progress. A group
            // first seen on this load therefore starts from its first item, while a started group
            // with nothing in progress stays finished.
            foreach (var group in AchievementDB.EachGroup()) {
                if (_startedGroups.Contains(group.Key)) {
                    continue;
                }
                _startedGroups.Add(group.Key);
                // An empty group is still marked started, so it is not revisited on later loads.
                if (group.Items.Length == 0) {
                    continue;
                }

                var first = group.Items[0];
                SetOnProgress(first);
            }
        }

        /// <summary>
        /// Saved in-progress keys with no loaded item are kept so Serialize writes them back
        /// instead of losing them.
        /// </summary>
        private static readonly List<AchievementKey> _skippedOnProgressInSerDe = new List<AchievementKey>();

        public static SerDe Serialize()
        {
            var ser = new SerDe() {
                StartedGroups = _startedGroups.ToArray(),
                ItemsOnProgress = new AchievementKey[_itemsOnProgress.Count + _skippedOnProgressInSerDe.Count],
                ItemsRewarded = _itemsRewarded.ToArray(),
            };

            // Writes in-progress items first, then the skipped keys, filling the array sized for
            // both.
            int i = 0;
            foreach (var item in _itemsOnProgress.Values) {
                ser.ItemsOnProgress[i++] = item.Key;
            }
            foreach (var key in _skippedOnProgressInSerDe) {
                ser.ItemsOnProgress[i++] = key;
            }
            
            return ser;
        }

        public static void LoadDefault()
        {
            BeforeLoad();

            _startedGroups.Clear();
            _itemsRewarded.Clear();

            AfterLoad();
        }

        public static void Load(SerDe serDe)
        {
            BeforeLoad();
            
            _startedGroups = new HashSet<string>(serDe.StartedGroups);
            _itemsRewarded = new HashSet<AchievementKey>(serDe.ItemsRewarded);
            
            // Unknown keys are logged and set aside rather than dropped.
            foreach (AchievementKey key in serDe.ItemsOnProgress) {
                var item = AchievementDB.FindItem(key);
                if (item != null) {
                    SetOnProgress(item);
                }
                else {
                    Debug.LogError("onProgress not found: " + key);
                    _skippedOnProgressInSerDe.Add(key);
                }
            }
            
            AfterLoad();
        }

        public static void Clear()
        {
            LoadDefault();
            // Fires the reset event only after defaults are in place.
            AchievementEvents.OnReset.CheckAndCall();
        }

        public static AchievementItem FindOnProgressForGroup(string groupKey)
        {
            return _itemsOnProgress.GetOrDefault(groupKey);
        }
        
        public static bool IsOnProgress(AchievementKey key)
        {
            AchievementItem found = FindOnProgressForGroup(key.Group);
            return found != null && found.Key.Idx == key.Idx;
        }

        public static void SetOnProgress(AchievementItem item)
        {
            _itemsOnProgress[item.Key.Group] = item;
            _itemsOnProgressByCheckWhen.GetOrNew(item.Group.CheckWhen).Add(item);
        }

        /// <summary>
        /// Correct only for items at or before the group's in-progress one, since anything else not
        /// rewarded is reported Completed. When the group is finished, onProgressInGroup is null
        /// and only the reward check applies.
        /// </summary>
        public static AchievementState GetItemState(AchievementItem checkItem, AchievementItem onProgressInGroup)
        {
            if (ReferenceEquals(checkItem, onProgressInGroup)) {
                return AchievementState.OnProgress;
            }
            if (IsRewarded(checkItem)) {
                return AchievementState.Rewarded;
            }

            return AchievementState.Completed;
        }
        
        public static AchievementItem TryProgressToNext(string groupKey)
        {
            AchievementItem found = FindOnProgressForGroup(groupKey);
            if (found == null) {
                Debug.LogError("onProgress not found: " + groupKey);
                return null;
            }
            return TryProgressToNext(found);
        }

        public static AchievementItem TryProgressToNext(AchievementItem onProgress)
        {
            UserStateRemote.SetNeedUpdate();

            AchievementGroup group = onProgress.Group;
            
            // Removes the item from both indices before the next item is added to them.
            _itemsOnProgress.Remove(onProgress.Key.Group);
            _itemsOnProgressByCheckWhen[group.CheckWhen].Remove(onProgress);
            
            AchievementItem startedNext = StartNextItem(group, onProgress.Key.Idx);
            // The completion event fires after the next item is already in progress.
            AchievementEvents.OnCompleteItem.CheckAndCall(onProgress);
            
            return startedNext;
        }

        [CanBeNull]
        private static AchievementItem StartNextItem(AchievementGroup group, AchievementIdx onProgressIdx)
        {
            // The last item completes the group, and nothing new starts.
            if (group.CheckLast(onProgressIdx)) {
                return null;
            }
            
            int next = onProgressIdx.ToIndex();
            AchievementItem item = null;
            while (true) {
                // Skips null slots left by missing orders. From Idx 2 in [a, b, null, d], index 2
                // is null and logged, and d at index 3 starts; running off the end logs and
                // returns null.
                if (++next >= group.Items.Length) {
                    Debug.LogError("last item of group is null: " + group.Key);
                    return null;
                }
                item = group.Items[next];
                if (item != null) {
                    break;
                }
                Debug.LogError("next item is null: " + group.Key + " " + next);
            }
            
            if (item != null) {
                SetOnProgress(item);
            }
            return item;
        }

        public static bool IsRewarded(AchievementKey key)
        {
            return _itemsRewarded.Contains(key);
        }
        
        public static bool AcceptReward(AchievementKey key)
        {
            AchievementItem item = AchievementDB.FindItem(key);
            if (item == null) {
                return false;
            }

            // Each key pays out once; a repeated claim logs and returns false without paying.
            if (_itemsRewarded.Contains(key)) {
                Debug.LogError("reward again.");
                return false;
            }

            Wallet.GiveForAchievementReward(item.Reward);
            _itemsRewarded.Add(key);
            UserStateRemote.SetNeedUpdate();
            return true;
        }

        public static int RewardCount => _itemsRewarded.Count;

        /// <summary>
        /// Returns the stored list itself, not a copy, or null when the trigger has no list.
        /// </summary>
        public static List<AchievementItem> FindItemsOnProgress(AchievementCheckWhen checkWhen)
        {
            _itemsOnProgressByCheckWhen.TryGetValue(checkWhen, out var list);
            if (list == null) {
                return null;
            }
            return list;
        }

        public static IEnumerable<AchievementItem> EachOnProgress()
        {
            foreach (KeyValuePair<string, AchievementItem> kv in _itemsOnProgress) {
                yield return kv.Value;
            }
        }
    }
}
