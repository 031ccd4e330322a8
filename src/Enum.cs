/*
 * Shared enumerations for purchase prechecks, card color, rank and suit, challenge tabs, UI color
 * slots, deck ids, deck item kinds, draw rules and statistic ids. Several enums pin explicit
 * numbers, so it is these numbers, not the declaration order, that values compare and convert by.
 */
namespace Solitaire
{
    /// <summary>
    /// Ok is 0 and so the default; every other member names a reason.
    /// </summary>
    public enum BeforePurchaseResult : int
    {
        Ok,
        NetworkNotReachable,
        NotYetInited,
        OtherPurchaseInProgress,
        NoEventHandler,
        ProductNotFound,
    }

    public enum CardColor : int { Black, Red }
    /// <summary>
    /// A starts at 1, so each rank's int value is its card number, with J at 11, Q at 12 and K at
    /// 13.
    /// </summary>
    public enum CardRank : int { A = 1, _2, _3, _4, _5, _6, _7, _8, _9, _10, J, Q, K }
    public enum CardSuit : int { C, D, S, H } // 클로버, 다이아, 스페이드, 하트

    public enum ChallengeTabType : int { Achievement, Statistics }

    /// <summary>
    /// Values are explicit and grouped in blocks: 0 to 44 general, 900 HUD, 1000 settings, 1500
    /// result, 2000 statistics, 2500 challenge, 3000 achievement. Gaps such as 22 to 24 and 30 to
    /// 41 are unused, so a new member needs a free number inside its own block rather than the next
    /// integer in line.
    /// </summary>
    public enum ColorTag : int
    {
        GameBG = 0,
        ButtonLabel = 1,
        MenuButton = 2,
        MenuButtonPressed = 3,
        MenuButtonHighlight = 4,
        MenuBarBG = 5,
        MenuBarShadow = 6,
        MenuTextLabel = 7,
        MenuTextValue = 8,
        MenuTextLabelHighlight = 9,
        MenuButtonInvert = 10,
        SlotSymbol = 11,
        SlotBG = 12,
        SlotShadow = 13,
        SlotSymbolShadow = 14,
        SlotHighlight = 15,
        ScoreboardBG = 16,
        ScoreboardShadow = 17,
        ScoreboardHighlight = 18,
        CardRed = 19,
        CardBlack = 20,
        BoardShadow = 21,
        TabActiveBG = 25,
        TabInactiveBG = 26,
        TabActiveButton = 27,
        TabInactiveButton = 28,
        TabBoarder = 29,
        ButtonBGPositive = 42,
        ButtonBGNegative = 43,
        PopupBG = 44,

        ////////////////////900
        HUDMenuButtonHighlight = 900,

        ////////////////////1000
        SettingsBG = 1000,
        SettingsToggleTitle = 1001,
        SettingsToggleSelectedBG = 1002,
        SettingsToggleSelectedContent = 1003,
        SettingsToggleSelectedIconX = 1004,
        SettingsToggleSelectedShadow = 1005,
        SettingsToggleDeselectedBG = 1006,
        SettingsToggleDeselectedContent = 1007,
        SettingsToggleDeselectedIconX = 1008,
        SettingsToggleDeselectedHighlight = 1009,
        SettingsTitle = 1010,
        SettingsCloseButton = 1011,

        ////////////////////1500
        ResultBG = 1500,
        ResultShadow = 1501,
        ResultTitle = 1502,
        ResultAchievement = 1503,
        ResultAchievementHighlight = 1504,
        ResultAchievementBubble = 1505,
        ResultRewardBG = 1506,
        ResultButton = 1507,
        ResultButtonShadow = 1508,
        ResultButtonHighlight = 1509,
        ResultButtonText = 1510,
        ResultShareBonusBG = 1511,
        ResultSignageCoinBG = 1512,

        ////////////////////2000
        StatsTableBG = 2000,
        StatsTableHeadText = 2001,
        StatsTableValueText = 2002,
        StatsResetText = 2003,
        StatsResetButton = 2004,
        StatsResetButtonHighlight = 2005,

        ////////////////////2500
        ChallengeBG = 2500,
        ChallengeDarkBG = 2501,
        ChallengeTitle = 2502,
        ChallengeClose = 2503,
        ChallengeTabSelected = 2504,
        ChallengeTabSelectedBG = 2505,
        ChallengeTabDeselected = 2506,
        ChallengeTabDeselectedBG = 2507,
        ChallengeWideTabBG = 2508,
        ChallengeWideTabDeselected = 2509,
        ChallengeWideTabDeselectedBG = 2510,
        ChallengeTallTabBGSelected = 2511,
        ChallengeTallTabBGUnselected = 2512,
        ChallengeTallTabFGSelected = 2513,
        ChallengeTallTabFGUnselected = 2514,
        ChallengeTopTabBG = 2515,
        ChallengeTopTabPanel = 2516,

        ////////////////////3000
        AchievementActiveTitle = 3000,
        AchievementActiveGoal = 3001,
        AchievementProgressBar = 3002,
        AchievementProgressBG = 3003,
        AchievementProgressText = 3004,
        AchievementRewardBG = 3005,
        AchievementRewardText = 3006,
        AchievementActiveBG = 3007,
        AchievementCompleteBG = 3008,
        AchievementCompleteTitle = 3009,
        AchievementCompleteGoal = 3010,
        AchievementCheckBubble = 3011,
        AchievementCheckIcon = 3012,
        AchievementRewardClaimBG = 3013,
        AchievementRewardClaimText = 3014,
    }

    /// <summary>
    /// Values are fixed ids, not a sequence. Casting an int that is not listed still gives a
    /// DeckId, but it matches no member.
    /// </summary>
    public enum DeckId : int
    {
        // 데이터는 deck_id
        Invalid = -1,

        /// <summary>
        /// Shares -1 with Invalid, so the two compare equal and cannot be told apart at runtime,
        /// ToString included.
        /// </summary>
        ComingSoon = Invalid,
        /// <summary>
        /// Zero, so default(DeckId) is None and never Invalid.
        /// </summary>
        None = 0,

        Default = 1765653610,
        
        Penguin = 093102939,
        Ocean = 231511051,
        Flower = 856251636,
        HotDog = 856251637,
        Night = 856251638,
        Forest = 856251639,
        Space = 236717617,
        Library = 1512366362,
        
        SnowTown = 873948020,
    }

    public enum DeckItemType : int
    {
        Effect,
        CardCeremony,
        ObjectCeremony,
        AniCeremony,
        Story
    }

    /// <summary>
    /// Each value equals the count its name gives, so a cast to int yields that count directly.
    /// </summary>
    public enum DrawRule : int { One = 1, Three = 3 }

    /// <summary>
    /// Ids are grouped by hundreds: 1 for app time, 100s for game results, 200s for in-game
    /// actions, 300s for money and collections, 400s for store, attendance, sharing and friend
    /// codes. The numbers skip values, for example 107, so adding one needs an explicit number.
    /// </summary>
    public enum StatId : int
    {
        RunningTime = 1,

        InGamePlay = 101,
        InGameWin = 102,
        InGameWinStreaks = 103,
        InGameBestWinStreaks = 104,
        InGameLeastMoves = 105,
        InGameBestScore = 106,
        InGamePlayTimeWin = 108,
        InGameBestTime = 109,
        InGameAverageTime = 110,

        InGameMoveCard = 201,
        InGameRecycle = 202,
        InGameUseUndo = 203,
        InGameUseHint = 204,
        InGameNoAvailableHint = 205,

        // 가지고 있는 돈 양 Key
        Money = 301,
        /// <summary>
        /// Wallet adds to this on every earning, alongside the balance itself.
        /// </summary>
        MoneyEarnTotal = 303,

        // 가지고 있는 덱 수량
        OwningDecks = 302,

        // 가지고 있는 갤러리 조각 수량
        OwningPuzzles = 304,

        StoreBuyAnyWithCash = 401,
        ConsecutiveAttendance = 402,
        ConsecutiveRetry = 403,
        Gasha = 404,
        GashaAlreadyOwned = 405,

        VisitCollection = 420,
        SocialShareCeremony = 421,

        FriendsCodeSendMyCode = 430,
        FriendsCodeRequestOthersCode = 431,
    }
}
