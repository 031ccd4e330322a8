/*
 * Stat items that compute their value on demand from other game state instead of storing it. Get
 * reports whether a value is available, and the base class makes Set log an error and Reset do
 * nothing unless a subclass overrides them.
 */
using UnityEngine;

namespace Solitaire {
    // 몇몇 Stat은 커스텀한 항목으로 처리함

    public class CustomStatItemAverageTime : CustomStatItem {
        StatDB _statDB;

        public CustomStatItemAverageTime(StatDB statDB) {
            _statDB = statDB;
        }

        public override bool Get(out int value) {
            value = 0;

            int sec;
            // Fails if either stored stat is missing, leaving value at 0.
            if (_statDB.Get(StatId.InGamePlayTimeWin, out sec) == false) return false;

            int winCount;
            if (_statDB.Get(StatId.InGameWin, out winCount) == false) return false;
            // Guards the division below, since no wins means no average.
            if (winCount == 0) return false;

            // Whole seconds per win, truncated: 601 seconds over 4 wins gives 150.25, stored as
            // 150.
            value = (int)((float)sec / winCount);
            return true;
        }
    }

    public class CustomStatItemRunningTime : CustomStatItem {
        public override bool Get(out int value) {
            // Fractional seconds are dropped by the cast.
            value = (int)RunningTimeMeasure.Elapse;
            return true;
        }
    }

    // 보유한 덱

    public class CustomStatItemOwningDeck : CustomStatItem {
        public override bool Get(out int value) {
            value = MyDeck.OwnCount;
            return true;
        }
    }

    public class CustomStatItemMoney : CustomStatItem {
        public override bool Get(out int value) {
            value = (int)Wallet.Money;
            return true;
        }
    }

    public class CustomStatItemOwningPuzzles : CustomStatItem {
        public override bool Get(out int value) {
            value = MyGallery.TotalPieces;
            return true;
        }
    }

    public abstract class CustomStatItem {
        public abstract bool Get(out int value);

        /// <summary>
        /// These items are read-only, so writing to one is reported as an error unless a subclass
        /// overrides Set.
        /// </summary>
        public virtual void Set(int value) {
            Debug.LogError("not implemented: " + this.GetType().Name);
        }

        public virtual void Reset() {
        }
    }
}
