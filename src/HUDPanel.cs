/*
 * Lays out the in-game HUD for two screen shapes and two playing hands. On tall screens a top bar
 * and a bottom menu bar frame the board; otherwise a single side menu bar sits on the chosen
 * hand's side. Awake caches the bars as widgets, builds anchor switchers, and applies both the
 * hand and the current aspect. Later changes arrive through ChangePlayingHand,
 * BeforeScreenAspectChange and OnScreenAspectChange. A dirty toggle defers recomputing the coin
 * effect target to Update, and the Board* properties derive the free play area from the panel
 * corners minus the visible bars.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class HUDPanel : MonoBehaviour
    {
        private UIPanel _panel;

        public HUDTopBar TopBar;
        public GameMenuBar BottomMenuBar;
        public GameMenuBar SideMenuBar;

        private HandAnchorSwitcher _sideBarSwitcher;
        private HandAnchorSwitcher _scoreboardSwitcher;
        private HandAnchorSwitcher _scoreOnlyWideSwitcher;

        public HUDStatBoard Scoreboard;
        public HUDStatBoard ScoreboardScoreOnly;
        public UIWidget InGameArea;
        public HUDSlideCoin SlideCoin;

        /// <summary>
        /// Set on an aspect change, or on a hand change while wide; Update consumes it through Off
        /// to recompute the coin target.
        /// </summary>
        private Toggle _layoutDirty;

        void Awake()
        {
            _panel = GetComponent<UIPanel>();

            // The widget properties must be filled before the switchers and the anchor code below
            // read them.
            TopBarAsWidget = TopBar.FindWidget();
            BottomMenuBarAsWidget = BottomMenuBar.FindWidget();
            SideMenuBarAsWidget = SideMenuBar.FindWidget();

            _sideBarSwitcher = new HandAnchorSwitcher(SideMenuBarAsWidget);
            _scoreboardSwitcher = new HandAnchorSwitcher(Scoreboard.FindWidget());
            _scoreOnlyWideSwitcher = new HandAnchorSwitcher(ScoreboardScoreOnly.FindWidget());
            ChangePlayingHand(UserSettings.IsRightHand, false);

            // Applies the starting aspect in the same order as a runtime change: bar visibility
            // and play-area anchors first, then the stat boards.
            BeforeScreenAspectChange(ScreenAspectHandler.Cur);
            OnScreenAspectChange(ScreenAspectHandler.Cur);
        }

        void Update()
        {
            if (_layoutDirty.Off())
            {
                Transform mb = SlideCoin.transform.parent;
                // Points coin effects at a spot 34 units right of the slide coin's parent,
                // converted to world space.
                FXRandomCoin.TargetPosition = mb.TransformPoint(new Vector3(34, 0, 0));
            }
        }

        public void ChangePlayingHand(bool isRightHand, bool reAnchorInGameArea)
        {
            bool isWide = ScreenAspectHandler.IsWide();

            if (isWide)
            {
                _layoutDirty.On();
            }

            // The side bar is anchored to this panel only while its switcher repositions it;
            // afterwards the target its left anchor had is put back.
            var keepBefore = SideMenuBarAsWidget.leftAnchor.target;
            SideMenuBarAsWidget.SetAnchorTarget(transform);
            _sideBarSwitcher.SetAnchor(isRightHand, isWide);
            SideMenuBarAsWidget.SetAnchorTarget(keepBefore);

            _scoreboardSwitcher.SetAnchor(isRightHand, isWide);
            _scoreOnlyWideSwitcher.SetAnchor(isRightHand, isWide);

            // Awake passes false here because it re-anchors the play area itself through
            // BeforeScreenAspectChange.
            if (reAnchorInGameArea)
            {
                ReAnchorInGameArea(ScreenAspectHandler.Cur, true);
            }
        }
        public void BeforeScreenAspectChange(ScreenAspect aspect)
        {
            ReAnchorInGameArea(aspect, false);

            // Tall screens show the top and bottom bars and hide the side bar; other shapes show
            // only the side bar.
            if (aspect.IsTall())
            {
                TopBar.SetGOActive(true);
                BottomMenuBar.SetGOActive(true);
                SideMenuBar.SetGOActive(false);
            }
            else
            {
                TopBarAsWidget.SetGOActive(false);
                BottomMenuBar.SetGOActive(false);
                SideMenuBar.SetGOActive(true);
            }
        }

        public void OnScreenAspectChange(ScreenAspect aspect)
        {
            _layoutDirty.On();

            ShowTimeAndMove();
        }

        public HUDStatBoard ScoreboardToShow
        {
            get { return UserSettings.ShowTimeAndMove ? Scoreboard : ScoreboardScoreOnly; }
        }

        public UIWidget TopBarAsWidget { get; private set; }
        public UIWidget BottomMenuBarAsWidget { get; private set; }
        public UIWidget SideMenuBarAsWidget { get; private set; }

        public bool _isTall
        {
            get { return ScreenAspectHandler.IsTall(); }
        }

        public float BoardCenterX
        {
            get { return (BoardRightX + BoardLeftX) / 2f; }
        }

        public float BoardCenterY
        {
            get { return (BoardTopY + BoardBottomY) / 2f; }
        }

        public float BoardTopY
        {
            get
            {
                // localCorners[0] is the bottom-left corner and [2] the top-right corner, in the
                // panel's local space.
                float top = _panel.localCorners[2].y;
                return _isTall ? top - TopBarAsWidget.height : top;
            }
        }

        public float BoardBottomY
        {
            get
            {
                float bottom = _panel.localCorners[0].y;
                return _isTall ? bottom + BottomMenuBarAsWidget.height : bottom;
            }
        }

        public float BoardLeftX
        {
            get
            {
                float left = _panel.localCorners[0].x;
                if (_isTall)
                {
                    return left;
                }
                // Only the edge on the hand's side loses the side bar's width. For a panel
                // spanning x -400 to 400 with a 100-wide side bar, right-handed play gives a board
                // from -400 to 300 and a BoardCenterX of -50.
                return UserSettings.IsRightHand ? left : left + SideMenuBarAsWidget.width;
            }
        }

        public float BoardRightX
        {
            get
            {
                float right = _panel.localCorners[2].x;
                if (_isTall)
                {
                    return right;
                }
                return UserSettings.IsRightHand ? right - SideMenuBarAsWidget.width : right;
            }
        }

        private void ReAnchorInGameArea(ScreenAspect aspect, bool updateAnchor)
        {
            var left = InGameArea.leftAnchor;
            var right = InGameArea.rightAnchor;
            var bottom = InGameArea.bottomAnchor;
            var top = InGameArea.topAnchor;
            // When tall, the play area spans the panel's width between the bottom bar's top edge
            // and the top bar's bottom edge.
            if (ScreenAspectHandler.IsTall())
            {
                left.SetLeft(_panel);
                right.SetRight(_panel);
                bottom.SetTop(BottomMenuBarAsWidget);
                top.SetBottom(TopBarAsWidget);
            }
            else
            {
                bottom.SetBottom(_panel);
                top.SetTop(_panel);
                // When wide and left-handed, the side bar is on the left, so the area runs from
                // its right edge to the panel's right edge; right-handed play mirrors this.
                if (UserSettings.IsLeftHand)
                {
                    left.SetRight(SideMenuBarAsWidget);
                    right.SetRight(_panel);
                }
                else
                {
                    left.SetLeft(_panel);
                    right.SetLeft(SideMenuBarAsWidget);
                }
            }

            // Anchors are always reset, but they are recalculated at once only when updateAnchor
            // is set.
            InGameArea.ResetAnchors();
            if (updateAnchor)
            {
                InGameArea.UpdateAnchors();
            }
        }

        public void ShowTimeAndMove()
        {
            ShowTimeAndMove(UserSettings.ShowTimeAndMove);
        }

        public void ShowTimeAndMove(bool isShow)
        {
            // On tall screens the top bar's board carries the stats, so both side scoreboards are
            // hidden.
            if (ScreenAspectHandler.IsTall())
            {
                TopBar.StatBoard.ShowTimeAndMove(isShow);
                Scoreboard.SetGOActive(false);
                ScoreboardScoreOnly.SetGOActive(false);
            }
            else
            {
                Scoreboard.SetGOActive(isShow);
                ScoreboardScoreOnly.SetGOActive(!isShow);
            }
        }

        public void ShowUndoAndHideAutoComplete()
        {
            BottomMenuBar.ShowUndoAndHideAutoComplete();
            SideMenuBar.ShowUndoAndHideAutoComplete();
        }

        public void HideUndoAndShowAutoComplete()
        {
            BottomMenuBar.HideUndoAndShowAutoComplete();
            SideMenuBar.HideUndoAndShowAutoComplete();
        }

        public void HideSideBar()
        {
            const float duration = 0.3f;
            Tweener tweener = null;
            // Slides the side bar out by its own width toward the edge it sits on, then
            // deactivates it.
            if (UserSettings.IsLeftHand)
            {
                tweener = SideMenuBarAsWidget.TweenLeftAsWidth(duration);
            }
            else
            {
                tweener = SideMenuBarAsWidget.TweenRightAsWidth(duration);
            }

            tweener.OnCompleteDeactivate(SideMenuBarAsWidget.gameObject);
        }

        public void HideWidgetsForCeremony()
        {
            // Pause buttons are dimmed, not removed; bars and scoreboards that are already
            // inactive are left alone.
            TopBar.HidePauseButton();
            SideMenuBar.HidePauseButton();

            const float tweenDuration = 0.3f;

            if (BottomMenuBarAsWidget.IsGOActiveSelf())
            {
                var tweener = BottomMenuBarAsWidget.TweenDownAsHeight(tweenDuration);
                tweener.OnComplete(() => BottomMenuBarAsWidget.SetGOActive(false));
            }

            const float distance = 200f;

            if (Scoreboard.IsGOActiveSelf())
            {
                // Moves up 200 units from the current position over 0.3s, then deactivates.
                var moving = Scoreboard.transform.DOLocalMoveY(distance, tweenDuration).SetRelative(true);
                moving.OnCompleteDeactivate(Scoreboard.gameObject);
            }

            if (ScoreboardScoreOnly.IsGOActiveSelf())
            {
                var moving = ScoreboardScoreOnly.transform.DOLocalMoveY(distance, tweenDuration).SetRelative(true);
                moving.OnCompleteDeactivate(ScoreboardScoreOnly.gameObject);
            }
        }

        public void ShowResult(GameResult result)
        {
            if (TopBar.IsGOActiveSelf())
            {
                TopBar.ShowResult(result.Record);
            }
        }

        public void PlaySlideCoin(Money beforeMoney, Money afterMoney)
        {
            SlideCoin.Prepare(beforeMoney, afterMoney);

            // On this timeline the coin slides in at 0.8s, counts up at 1.4s and slides out at
            // 2.2s. PlayEnter is called before PlayExit because PlayEnter kills every tween on the
            // coin's transform, which would cancel an exit that was already queued.
            SlideCoin.PlayEnter(0.8f);
            SlideCoin.PlayExit(2.2f);
            SlideCoin.PlayIncrease(1.4f);
        }
    }
}
