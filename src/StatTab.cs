/*
 * Builds the statistics table once in Awake by instantiating the header, the rows, a shadow and
 * padding under the scroll view, stacking them by a running row count. OnEnable refreshes every
 * row's one-card and three-card values from StatDB, along with the win rates. _rows maps each
 * StatId to its row view and to whether its value is shown as a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	// UI/Panel
	public class StatTab : ScreenAspectHandler
	{
		private const int _rowHeight = 114;

		public GameObject PrefabHeader;
		public GameObject PrefabBottomShadow;
		public StatUIRow PrefabRow;
		public StatUIRow PrefabRowTotalWins;
		public UIWidget ShareButton;
		public UIScrollView ScrollView;

		private int _rowCnt = 0;
		private DeckTheme _theme;

		private StatUIRow _rowTotalWin;

		private void Awake()
		{
			NGUIHelper.SetOnClick(ShareButton, OnClickShare);
			_theme = DeckThemeDB.Equipped;

			AddHeader();
			// Added right after the header, so it takes row index 1.
			_rowTotalWin = AddRowTotalWin();
			AddRow(StatId.InGamePlay, GameText.Get("stats_total_games"));
			AddRow(StatId.InGameWinStreaks, GameText.Get("stats_winning_streaks"));
			AddRow(StatId.InGameBestWinStreaks, GameText.Get("stats_longest_winning_streaks"));
			AddRow(StatId.InGameLeastMoves, GameText.Get("stats_least_moves"));
			AddRow(StatId.InGameBestScore, GameText.Get("stats_best_score"));
            AddRow(StatId.InGameBestTime, GameText.Get("stats_best_time"), true);
            AddRow(StatId.InGameAverageTime, GameText.Get("stats_average_time"), true);
			AddBottomShadow();
			AddBottomPadding();
		}

		protected override void Start()
		{
			base.Start();

			ChangeScreenAspect(ScreenAspectHandler.Cur);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			Refresh();
		}

		private void Refresh()
		{
			// Stats missing from StatDB are shown as 0.
			foreach (var tuple in _rows)
			{
				var id = tuple.Key;
				var rowData = tuple.Value;
				StatUIRow rowView = rowData.Row;
				bool useTimeFormat = tuple.Value.TimeFormat;
				int valueOneCard = StatDB.OneCard.GetOrDefault(id, 0);
				int valueThreeCard = StatDB.ThreeCard.GetOrDefault(id, 0);

				rowView.OneCard.text = DisplayString(valueOneCard, useTimeFormat);
				rowView.ThreeCard.text = DisplayString(valueThreeCard, useTimeFormat);
			}

			// The total-wins prefab must contain "1_Card/$WinRate" and "3_Card/$WinRate" children
			// that hold a label.
			var winRateRootOneCard = _rowTotalWin.transform.FindChild("1_Card/$WinRate").FindLabel();
			var winRateRootThreeCard = _rowTotalWin.transform.FindChild("3_Card/$WinRate").FindLabel();
			winRateRootOneCard.text = GetDisplayWinRate(DrawRule.One);
			winRateRootThreeCard.text = GetDisplayWinRate(DrawRule.Three);
		}

		/// <summary>
		/// Centres the row in its slot: y = -(_rowCnt + 0.5) * 114 + offsetY. The header at count 0
		/// lands at -57. After the header and eight stat rows the count is 9, so the shadow lands
		/// at -1083 + 51 = -1032 and the padding at -1123.
		/// </summary>
		private void SetRowHeight(Transform t, int offsetY = 0)
		{
			t.SetLocalPosY(-(_rowCnt + 0.5f) * _rowHeight + offsetY);
		}

		/// <summary>
		/// Stretches the row horizontally to the scroll view; the anchors are resolved only on
		/// start.
		/// </summary>
		private void SetRowAnchor(UIRect rect)
		{
			rect.updateAnchors = UIRect.AnchorUpdate.OnStart;
			rect.leftAnchor.target = ScrollView.transform;
			rect.rightAnchor.target = ScrollView.transform;
		}

		private GameObject InstantiateRow(GameObject prefab)
		{
			var go = prefab.InstantiateToParent(ScrollView.transform);
			SetRowHeight(go.transform, 0);
			SetRowAnchor(go.FindRect());
			return go;
		}

		private void AddHeader()
		{
			InstantiateRow(PrefabHeader);
			_rowCnt++;
		}

		private void AddBottomShadow()
		{
			var go = PrefabBottomShadow.InstantiateToParent(ScrollView.transform);
			SetRowHeight(go.transform, 51);
			SetRowAnchor(go.FindRect());
		}

		private StatUIRow AddRow(StatId statId, StatUIRow prefab, string title, bool timeFormat)
		{
			var go = InstantiateRow(prefab.gameObject);
			var row = go.GetComponent<StatUIRow>();
			row.Title.text = title;
			// The post-increment shades rows with an odd index dark. Total wins at index 1 is
			// dark, and the next row at index 2 is light.
			row.RefreshDark(_rowCnt++ % 2 != 0, _theme);

			// The indexer overwrites an existing entry, so a repeated StatId keeps only its last
			// row in the refresh.
			_rows[statId] = new RowData
			{
				Row = row,
				TimeFormat = timeFormat
			};

			return row;
		}

        private StatUIRow AddRow(StatId statId, string title, bool timeFormat = false)
		{
            return AddRow(statId, PrefabRow, title, timeFormat);
		}

		private StatUIRow AddRowTotalWin()
		{
            return AddRow(StatId.InGameWin, PrefabRowTotalWins, GameText.Get("stats_total_wins"), false);
		}

		private void AddBottomPadding()
		{
			var go = NGUIHelper.New("BottomPadding", ScrollView.transform);
			go.height = 200;
			SetRowHeight(go.transform, -40);
			// No Anchor
		}

		void OnClickShare()
		{
			ScreenShotUtil.StartRoutine (() =>
			{
				var promote = GameText.Get("result_btn_share");
				NativeShare.ShareScreenShotWithText(null, string.Empty, "stat.png", promote);
			});
		}

		protected override void OnScreenAspectChange(ScreenAspect aspect)
		{
			ScrollView.SetScrollToTopAndStopDragMomentum(true);
		}

		string GetDisplayWinRate(DrawRule rule)
		{
			var db = StatDB.Rule(rule);
			var playCount = db.GetOrDefault (StatId.InGamePlay, 0);
			// With zero plays this returns early instead of dividing by zero.
			if (playCount == 0)
			{
				return "0.0%";
			}

			var winCount = db.GetOrDefault (StatId.InGameWin, 0);
			// For example, 7 wins out of 20 plays gives 35.0%.
			float winRate = ((float)winCount / playCount) * 100;
			return winRate.ToString("F1") + "%";
		}

        static string DisplayString(int value, bool timeFormat)
        {
            if (timeFormat)
            {
                return StringHelper.DisplayTime(value);
            }

            return value.ToString();
        }

		private readonly Dictionary<StatId, RowData> _rows = new Dictionary<StatId, RowData>(16);
		struct RowData
		{
			public StatUIRow Row;
			public bool TimeFormat;
		}
	}
}
