/*
 * Grants the friends-code rewards one level at a time, from the last level granted up to the new
 * accept count. Level 1 gives the Space deck, and the item levels each give one item of that deck.
 * The last granted level lives only in a static field that Clear resets, so a repeated count
 * grants nothing again.
 */
using static Solitaire.DeckGasha;
using UnityEngine.Assertions;

namespace Solitaire.FriendsCode
{
    public static class Reward
    {
        /// <summary>
        /// The highest level granted so far; 0 means none.
        /// </summary>
        private static int _tmpLastCount;

        public static void Clear()
        {
            _tmpLastCount = 0;
        }

        private static DeckItemKey MakeKey(string itemId)
        {
            return new DeckItemKey(DeckId.Space, itemId);
        }

        private static DeckItemKey GetKey(int count)
        {
            // A count outside the four item levels logs an error and gives a default key, and Give
            // skips any key that is not valid.
            switch ((AcceptCount) count)
            {
                case AcceptCount.Level2: return MakeKey("space_effect_communicator");
                case AcceptCount.Level3: return MakeKey("space_effect_robots");
                case AcceptCount.Level4: return MakeKey("space_effect_rocket");
                case AcceptCount.Level5: return MakeKey("space_anim_solarsystem");
                default:
                    UnityEngine.Debug.LogError("reward count exceed: " + count);
                    return default(DeckItemKey);
            }
        }

        /**
         *  this function must always return sequentially.
         *  if yield 0, then 1, then 3 it's a big mistake!
         *  it would overwrite!
         *      0
         *      1
         *      0
         *      1
         *      2
         *      3
         *   PREVENT THIS MESS!
         **/
        public static Result? Give(AcceptCount acceptCount)
        {
            var count = (int) acceptCount;

            if (count < 0)
            {
                UnityEngine.Debug.LogError("AcceptCount < 0");
                return default(Result?);
            }

            if (count == 0)
            {
                return default(Result?);
            }

            // A count at or below the last granted level returns null, so the same or a lower
            // count grants nothing.
            if (_tmpLastCount >= count)
            {
                return default(Result?);
            }

            // Grants each level between the last one and the new count, in order. For example, a
            // last level of 1 and a count of 3 grant levels 2 and 3.
            for (var i = _tmpLastCount + 1; i <= count; ++i)
            {
                try
                {
                    if (i == 1)
                    {
                        MyDeckHelper.ObtainDeckIfNotHas(DeckId.Space);
                        continue;
                    }

                    var key = GetKey(i);
                    if (!key.IsValid)
                    {
                        continue;
                    }

                    var itemData = DeckDB.Find(key);
                    if (itemData != null)
                    {
                        MyDeckHelper.ObtainItem(itemData);
                    }
                }
                catch (System.Exception e)
                {
                    // A failing level is logged and the loop moves on. _tmpLastCount still
                    // advances past that level, so a later call with the same count does not retry
                    // it.
                    UnityEngine.Debug.LogException(e);
                }
            }
            _tmpLastCount = count;

            // The result describes only the highest level reached: the deck for count 1, that
            // level's item for counts 2 to 5, and null above 5, even though the lower levels were
            // granted.
            if (count == 1)
            {
                return new Result(DeckId.Space);
            }
            if (count > 1 && count <= 5)
            {
                var key = GetKey(count);
                var itemData = DeckDB.Find(key);
                return new Result(key.DeckId, itemData, true);
            }

            return default(Result?);
        }
    }
}
