/*
 * Maps each UI color tag to an index into the theme colors, so screens choose a color by role
 * rather than by value. Many tags share an index, so editing one theme slot recolors every role
 * mapped to it. The cases return indices from 1 to 14 and never 0; -1 means the tag has no entry.
 */
using UnityEngine;


namespace Solitaire
{
	public static class ColorTagToThemeIdx
	{
		/// <summary>
		/// Looks the tag up in a fixed switch; a ColorTag member with no case falls through to the
		/// error below.
		/// </summary>
		public static int Map( ColorTag tag )
		{
			switch( tag ) {
			// Index 1 is the most shared slot, used for backgrounds, buttons and symbols across
			// screens, for example GameBG and MenuButton.
			case ColorTag.GameBG:						return 1;
			case ColorTag.MenuButton:					return 1;
			case ColorTag.MenuButtonPressed:			return 7;
			case ColorTag.MenuButtonHighlight:			return 9;
			case ColorTag.MenuBarBG:					return 2;
			case ColorTag.MenuBarShadow:				return 5;
			case ColorTag.MenuTextLabel:				return 9;
			case ColorTag.MenuTextValue:				return 4;
			case ColorTag.MenuTextLabelHighlight:		return 4;
			case ColorTag.MenuButtonInvert:				return 4;
			case ColorTag.SlotSymbol:					return 1;
			case ColorTag.SlotBG:						return 7;
			case ColorTag.SlotShadow:					return 8;
			case ColorTag.SlotSymbolShadow:				return 8;
			case ColorTag.SlotHighlight:				return 9;
			case ColorTag.ScoreboardBG:					return 7;
			case ColorTag.ScoreboardShadow:				return 8;
			case ColorTag.ScoreboardHighlight:			return 9;
			// Indices 11 and 12 are used only by the red and black card colors.
			case ColorTag.CardRed:						return 11;
			case ColorTag.CardBlack:					return 12;
			case ColorTag.BoardShadow:					return 5;
			// Active and inactive tabs swap slots 1 and 7 between background and button, so the
			// two states mirror each other.
			case ColorTag.TabActiveBG:					return 1;
			case ColorTag.TabInactiveBG:				return 7;
			case ColorTag.TabActiveButton:				return 7;
			case ColorTag.TabInactiveButton:			return 1;
			case ColorTag.TabBoarder:					return 8;
			case ColorTag.ButtonLabel:					return 4;
			case ColorTag.ButtonBGPositive:				return 1;
			case ColorTag.ButtonBGNegative:				return 10;
			// Slot 13 is used only by the popup background.
			case ColorTag.PopupBG:						return 13;
			case ColorTag.AchievementActiveBG:			return 4;
			case ColorTag.AchievementActiveTitle:		return 8;
			case ColorTag.AchievementActiveGoal:		return 3;
			case ColorTag.AchievementCompleteBG:		return 8;
			case ColorTag.AchievementCompleteTitle:		return 1;
			case ColorTag.AchievementCompleteGoal:		return 4;
			case ColorTag.AchievementProgressBar:		return 1;
			case ColorTag.AchievementProgressBG:		return 2;
			case ColorTag.AchievementProgressText:		return 4;
			case ColorTag.AchievementRewardBG:			return 3;
			case ColorTag.AchievementRewardText:		return 1;
			case ColorTag.AchievementRewardClaimBG:		return 1;
			case ColorTag.AchievementRewardClaimText:	return 4;
			case ColorTag.AchievementCheckBubble:		return 1;
			case ColorTag.AchievementCheckIcon:			return 4;

			// The result screen reuses the menu's slot pattern: background 2, shadow 5, text 4,
			// highlight 9.
			case ColorTag.ResultBG:				return 2;
			case ColorTag.ResultShadow:			return 5;
			case ColorTag.ResultTitle:			return 4;
			case ColorTag.ResultAchievement:	return 1;
			case ColorTag.ResultAchievementHighlight:	return 9;
			case ColorTag.ResultAchievementBubble:	return 10;
			case ColorTag.ResultRewardBG:		return 3;
			case ColorTag.ResultButton:			return 1;
			case ColorTag.ResultButtonShadow:	return 5;
			case ColorTag.ResultButtonHighlight:	return 9;
			case ColorTag.ResultButtonText:		return 4;
			case ColorTag.ResultShareBonusBG:	return 3;
			case ColorTag.ResultSignageCoinBG:	return 8;

			case ColorTag.ChallengeBG:			return 1;
			case ColorTag.ChallengeDarkBG:		return 8;
			case ColorTag.ChallengeTitle:		return 4;
			case ColorTag.ChallengeClose:		return 2;
			case ColorTag.ChallengeTabSelected:	return 4;
			case ColorTag.ChallengeTabSelectedBG:		return 1;
			case ColorTag.ChallengeTabDeselected:		return 7;
			case ColorTag.ChallengeTabDeselectedBG:		return 3;
			case ColorTag.ChallengeWideTabBG:			return 2;
			case ColorTag.ChallengeWideTabDeselected:	return 8;
			// Slot 14 appears only here.
			case ColorTag.ChallengeWideTabDeselectedBG:	return 14;
			case ColorTag.ChallengeTallTabBGSelected:	return 1;
			case ColorTag.ChallengeTallTabBGUnselected:	return 3;
			case ColorTag.ChallengeTallTabFGSelected:	return 4;
			case ColorTag.ChallengeTallTabFGUnselected:	return 7;
			case ColorTag.ChallengeTopTabPanel:			return 1;
			case ColorTag.ChallengeTopTabBG:			return 2;

			case ColorTag.SettingsBG:				return 1;
			case ColorTag.SettingsTitle:			return 4;
			case ColorTag.SettingsCloseButton:		return 2;
			case ColorTag.SettingsToggleTitle:		return 3;
			// Selected and deselected toggles use slots 3/4/1 and 2/1/3 for background, content
			// and X icon.
			case ColorTag.SettingsToggleSelectedBG:	return 3;
			case ColorTag.SettingsToggleSelectedContent:	return 4;
			case ColorTag.SettingsToggleSelectedIconX:	return 1;
			// Slot 6 is used only by this shadow.
			case ColorTag.SettingsToggleSelectedShadow:		return 6;
			case ColorTag.SettingsToggleDeselectedBG:		return 2;
			case ColorTag.SettingsToggleDeselectedContent:	return 1;
			case ColorTag.SettingsToggleDeselectedIconX:	return 3;
			case ColorTag.SettingsToggleDeselectedHighlight:	return 7;

			case ColorTag.HUDMenuButtonHighlight:		return 9;

			case ColorTag.StatsTableBG:				return 4;
			case ColorTag.StatsTableHeadText:		return 3;
			case ColorTag.StatsTableValueText:		return 1;
			case ColorTag.StatsResetText:			return 4;
			case ColorTag.StatsResetButton:			return 8;
			case ColorTag.StatsResetButtonHighlight:	return 7;
			}

			// Logs the missing tag and returns -1, which lies outside the 1 to 14 range the cases
			// use.
			Debug.LogError("color for tag not found: " + tag);
			return -1;
		}
	}
}
