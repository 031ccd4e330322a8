/*
 * Pairs a caption label with a value label for one statistic.
 */
using UnityEngine;

namespace Solitaire
{
    public class HUDStatContainer : MonoBehaviour
    {
        public UILabel Label;
        public UILabel Value;
    }
}
