/*
 * Shared contracts and constants: deal lookup by seed, deck and gallery sizes, restart modes,
 * gallery frame status, and interfaces for ceremony playback and the challenge screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public interface DealDB
    {
        DealGroup Group { get; }
        int Count { get; }
        Deal Find(DealSeed seed);
    }

    public static class DeckConst
    {
        public const int DeckCount = 10;
    }

    public static class GalleryConst
    {
        /// <summary>
        /// At three frames per deck, the 10 decks of DeckCount give 30 frames.
        /// </summary>
        public const int FramePerDeck = 3;
        public const int FrameWidth = 500;
        public const int PuzzleMargin = 2; // 퍼즐 이미지 사이 선 굵기
    }

    public enum GameRestartMode : int
    {
        NewGame, // 기존 진행되고 있던 상황을 버리고 새 판 시작
        Retry, // 기존 판을 다시 시작.
        Done
    };

    public enum GalleryFrameStatus : int
    {
        Locked,
        OnProgress,
        Completed
    }

    public interface ICeremonyPlayer
    {
        bool IsTweenedForResult { get; }
        /// <summary>
        /// Returns an IEnumerator, so the caller steps it, for example as a Unity coroutine.
        /// </summary>
        IEnumerator Play(CeremonyKey key, GameMod mod, ScreenAspect aspect);
        void TweenForResult();
    }

    public interface IChallengeFrame
    {
        /// <summary>
        /// Settable callbacks let the owner react to clicks on close and on tabs.
        /// </summary>
        Action OnCloseClicked { get; set; }
        Action<ChallengeTabType> OnTabSelected { get; set; }
        void ShowTab(ChallengeTabType tabType);
    }
}
