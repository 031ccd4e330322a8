/*
 * Loads achievement definitions from two CSV tables into static lookups: group rows first, then
 * item rows. Each item is attached to its loaded group and placed in that group's Items array by
 * its one-based order. The static constructor runs Init on first use, and the lookups read the two
 * dictionaries Init fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Solitaire
{
    public static class AchievementDB
    {
        static AchievementDB()
        {
            _items = new Dictionary<AchievementKey, AchievementItem>();
            Init();
        }

        static Dictionary<AchievementKey, AchievementItem> _items;
        static Dictionary<string, AchievementGroup> _groups;
        
        /// <summary>
        /// Empty; calling it only makes sure the static constructor, and so Init, has run.
        /// </summary>
        public static void Setup()
        {
            
        }
        
        public static void Init()
        {
            Debug.Log("❐ AchievementDB loaded");
            _groups = new Dictionary<string, AchievementGroup>();
            _items = new Dictionary<AchievementKey, AchievementItem>();

            CSVGrid grid;
            
            grid = R.DB.LoadAchievementGroup();
            foreach (var row in grid)
            {
                AchievementGroup group;
                // A row that throws while parsing is logged and skipped, as is one that parses to
                // null.
                try {
                    group = AchievementGroup.TryFromCsv(row);
                }
                catch(Exception e) {
                    Debug.LogException(e);
                    continue;
                }
                if (group == null) {
                    continue;
                }

                // Add throws on a repeated group key and sits outside the try, so a duplicate ends
                // Init.
                _groups.Add(group.Key, group);
            }

            grid = R.DB.LoadAchievementItem();
            Dictionary<string/*group*/, List<AchievementItem>> itemsByGroup = new Dictionary<string, List<AchievementItem>>();
            foreach (var row in grid) {
                AchievementItem item = null;
                try {
                    item = AchievementItem.FromCsv(row);
                }
                catch(Exception e) {
                    Debug.LogException(e);
                    continue;
                }
                // Items whose group did not load are dropped, so they reach neither _items nor any
                // Items array.
                AchievementGroup group = _groups.GetOrDefault(item.Key.Group);
                if (group == null) {
                    continue;
                }

                item.Group = group;
                
                _items.Add(item.Key, item);
                
                string itemKeyGroup = item.Key.Group;
                if (!itemsByGroup.ContainsKey(itemKeyGroup)) {
                    itemsByGroup[itemKeyGroup] = new List<AchievementItem>();
                }

                List<AchievementItem> list = itemsByGroup[itemKeyGroup];
                // Pads with nulls up to the item's slot so rows may come in any order. Order 3
                // gives Index 2, so an empty list gets three nulls and the third is then filled.
                // An order with no row stays a null slot.
                while (list.Count <= item.Index) {
                    list.Add(null);
                }

                list[item.Index] = item;
            }

            foreach (var kv in itemsByGroup) {
                AchievementGroup group = _groups[kv.Key];
                group.Items = kv.Value.ToArray();
            }

            foreach (var kv in _groups) {
                AchievementGroup group = kv.Value;
                // Groups with no items get an empty array, so Items.Length can be read without a
                // null check.
                if (group.Items == null) {
                    group.Items = new AchievementItem[0];
                    Debug.LogError("no items for group: " + kv.Key);
                }
            }
        }

        public static int ItemCount()
        {
            return _items.Count;
        }

        public static AchievementGroup FindGroup(string key)
        {
            _groups.TryGetValue(key, out var group);
            if (group == null) {
                Debug.LogError("group for key not found: " + key);
            }
            return group;
        }
        
        /// <summary>
        /// Goes through the group, not _items: an unknown group or an order past the array gives
        /// null.
        /// </summary>
        public static AchievementItem FindItem(AchievementKey key)
        {
            AchievementGroup group = FindGroup(key.Group);
            if (group == null) {
                Debug.LogError("group not found: " + key.Group);
                return null;
            }
            return group.Find(key.Idx);
        }
        
        public static IEnumerable<AchievementItem> EachItem()
        {
            return _items.Values;
        }

        public static IEnumerable<AchievementGroup> EachGroup()
        {
            return _groups.Values;
        }
    }
}
