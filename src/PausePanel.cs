/*
 * Runs the pause screen. While enabled it holds the current GameManager, binds the back key to
 * resume, shows and bobs the last deck's cover, and routes its three buttons to resume, retry or
 * new game.
 */
using UnityEngine;

namespace Solitaire
{
    public class PausePanel : MonoBehaviour
    {
        public UI2DSprite DeckCover;
        public UIWidget ResumeButton;
        public UIWidget RetryButton;
        public UIWidget NewGameButton;

        GameManager _gm;
        DeckIdSnapShot _lastDeck;

        const float _deckCoverRadiusY = 5;

        void Start()
        {
            NGUIHelper.AddOnClick(ResumeButton, OnClickResumeButton);
            NGUIHelper.AddOnClick(RetryButton, OnClickRetryButton);
            NGUIHelper.AddOnClick(NewGameButton, OnClickNewGameButton);
        }

        void OnEnable()
        {
            // Cached on enable and cleared on disable, so the buttons do nothing while the panel
            // is inactive or when no GameManager exists.
            _gm = GameManager.Cur;
            UpdateDeckCoverAnim();
            ChangeTheme();
            BackKeyBinder.Push(this, OnClickResumeButton);
        }
        void OnDisable()
        {
            _gm = null;
            BackKeyBinder.Erase(this);
        }

        void Update()
        {
            UpdateDeckCoverAnim();
        }

        /// <summary>
        /// Bobs the cover with amplitude 5, using y = 5 * sin(t * 1.3) on unscaled time, so it
        /// keeps moving even when timeScale is 0. For example, t ≈ 1.21 s gives y ≈ 5.
        /// </summary>
        void UpdateDeckCoverAnim()
        {
            float y = _deckCoverRadiusY * Mathf.Sin(Time.unscaledTime * 1.3f);
            UnityExtensionMethods.SetLocalPosY(DeckCover.transform, y);
        }

        /// <summary>
        /// The cover is reloaded only when Take() returns true; the snapshot then converts to the
        /// DeckId whose big cover is loaded.
        /// </summary>
        void ChangeTheme()
        {
            if (_lastDeck.Take())
            {
                DeckId deckId = _lastDeck;
                DeckCover.sprite2D = R.DeckLoad.UI(deckId).LoadCoverBig();
            }
        }

        void OnClickResumeButton()
        {
            if (_gm == null)
            {
                return;
            }
            _gm.OnClickPauseButton();
        }

        void OnClickRetryButton()
        {
            if (_gm == null)
            {
                return;
            }
            _gm.RestartGame(GameRestartMode.Retry);
        }

        void OnClickNewGameButton()
        {
            if (_gm == null)
            {
                return;
            }
            _gm.RestartGame(GameRestartMode.NewGame);
        }
    }
}
