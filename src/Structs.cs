/*
 * Small shared types: scene keys, ceremony timing and kinds, states of a game, score commands,
 * screen aspect, share targets, statistic groups, and a named weight entry.
 */
using System;
using System.IO.Compression;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public enum SceneKey : int {
        Start, InGame, Settings, Collection, DeckDetail, Challenge, OpenChest, FriendsCode
    }

    public static class CeremonyConfig
    {
        public const float TweenForResultDuration = 1.0f;
        public const float TweenForResultDelay = 0.05f;
    }

    public enum CeremonyType : int { Card, Obj, Anim }

    /// <summary>
    /// Serializable, so Unity can show and store its fields in the inspector.
    /// </summary>
    [System.Serializable]
    public struct NameAndWeight
    {
        public string Name;
        public int Weight;
    }

    /// <summary>
    /// States are listed in play order, from setup through ceremony to game end.
    /// </summary>
    public enum GameState : int { Setup, Ready, Play, Pause, Stop, AutoComplete, Ceremony, GameEnd }

    public enum ScoreCommand : int { Move, FaceUp, Recycle }

    public enum ScreenAspect : int { Tall, Wide }

    public enum SharePlatform : int { FB, Twitter, Others }

    public enum StatDBType : int { Total, OneCard, ThreeCard }
}
