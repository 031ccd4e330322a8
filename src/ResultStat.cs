/*
 * Fills one result row. The value appears as plain digits, or through StringHelper.DisplayTime
 * when timeFormat is set.
 */
using UnityEngine;

namespace Solitaire {
    public class ResultStat : MonoBehaviour {
        public UILabel Title;
        public UILabel Stat;
        public UI2DSprite Badge;
        public GameObject Highlight;

        public void Show(int value, bool timeFormat, bool isBest) {
            ShowStat (value, timeFormat);
            ShowBadge (isBest);
        }

        public void ShowStat(int value, bool timeFormat) {
            if (!timeFormat) {
                Stat.text = value.ToString ();
            } else {
                Stat.text = StringHelper.DisplayTime (value);
            }
        }

        public void ShowBadge(bool isBest) {
            // The badge and the highlight always share one active state, shown only for a best
            // record.
            Badge.gameObject.SetActive (isBest);
            Highlight.gameObject.SetActive (isBest);
        }
    }
}
