using UnityEngine;


namespace Solitaire
{
	// NOTE: 順番・値は A2 に合わせる
	public enum ColorTag
	{
		GameBG,
		MenuButton,
		MenuButtonPressed,
		MenuButtonHighlight,
		MenuBarBG,
		MenuBarShadow,
		MenuTextLabel,
		MenuTextValue,
		MenuTextLabelHighlight,
		MenuButtonInvert,
		SlotSymbol,
		SlotBG,
		SlotShadow,
		SlotSymbolShadow,
		SlotHighlight,
		ScoreboardBG,
		ScoreboardShadow,
		ScoreboardHighlight,
		TabActiveBG,
		TabInactiveBG,
		TabActiveButton,
		TabInactiveButton,
		TabBoarder,
		ButtonLabel,
		ButtonBGPositive,
		ButtonBGNegative,
		PopupBG,
		AchievementActiveBG,
		AchievementActiveTitle,
		AchievementActiveGoal,
		AchievementCompleteBG,
		AchievementCompleteTitle,
		AchievementCompleteGoal,
		AchievementProgressBar,
		AchievementProgressBG,
		AchievementProgressText,
		AchievementRewardBG,
		AchievementRewardText,
		AchievementRewardClaimBG,
		AchievementRewardClaimText,
		AchievementCheckBubble,
		AchievementCheckIcon,
		ChallengeBG,
		ChallengeDarkBG,
		ChallengeTitle,
		ChallengeClose,
		ChallengeTabSelected,
		ChallengeTabSelectedBG,
		ChallengeTabDeselected,
		ChallengeTabDeselectedBG,
		ChallengeWideTabBG,
		ChallengeWideTabDeselected,
		ChallengeWideTabDeselectedBG,
		SettingsBG,
		SettingsTitle,
		SettingsCloseButton,
		SettingsToggleTitle,
		SettingsToggleSelectedBG,
		SettingsToggleSelectedContent,
		SettingsToggleSelectedIconX,
		SettingsToggleSelectedShadow,
		SettingsToggleDeselectedBG,
		SettingsToggleDeselectedContent,
		SettingsToggleDeselectedIconX,
		SettingsToggleDeselectedHighlight,
		HUDMenuButtonHighlight,
		StatsTableBG,
		StatsTableHeadText,
		StatsTableValueText,
		StatsResetText,
		StatsResetButton,
		StatsResetButtonHighlight,
		ResultBG,
		ResultShadow,
		ResultTitle,
		ResultAchievement,
		ResultAchievementHighlight,
		ResultAchievementBubble,
		ResultRewardBG,
		ResultButton,
		ResultButtonShadow,
		ResultButtonHighlight,
		ResultButtonText,
		ResultShareBonusBG,
		ResultSignageCoinBG,
	}

	public static class ColorTagToThemeIdx
	{
		public static int Map( ColorTag tag )
		{
			switch( tag ) {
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
			case ColorTag.TabActiveBG:					return 1;
			case ColorTag.TabInactiveBG:				return 7;
			case ColorTag.TabActiveButton:				return 7;
			case ColorTag.TabInactiveButton:			return 1;
			case ColorTag.TabBoarder:					return 8;
			case ColorTag.ButtonLabel:					return 4;
			case ColorTag.ButtonBGPositive:				return 1;
			case ColorTag.ButtonBGNegative:				return 10;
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
			case ColorTag.ChallengeWideTabDeselectedBG:	return 14;

			case ColorTag.SettingsBG:				return 1;
			case ColorTag.SettingsTitle:			return 4;
			case ColorTag.SettingsCloseButton:		return 2;
			case ColorTag.SettingsToggleTitle:		return 3;
			case ColorTag.SettingsToggleSelectedBG:	return 3;
			case ColorTag.SettingsToggleSelectedContent:	return 4;
			case ColorTag.SettingsToggleSelectedIconX:	return 1;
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

			Debug.LogError("color for tag not found: " + tag);
			return -1;
		}
	}
}
