using System;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Static hooks that stay null until subscribed, so callers must null-check before invoking.
    /// </summary>
    public static class GameBroadcast
    {
        public static Action OnStart;
        public static Action OnJustWin; // 승리 결과 시각 연출 전 바로 호출
        public static Action OnCeremonyStart;
        public static Action OnResultAppear;
    }
}
