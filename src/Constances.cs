/*
 * Compile-time constants for time spans in seconds, pixel-to-unit conversion, frame rates, the
 * server address, debug switches and the layout grid size.
 */
namespace Solitaire
{
    public static class TimeConst
    {
        /// <summary>
        /// Min5InSec is 300 and Min30InSec is 1800; HourInSec is 3600 and DayInSec is 86400.
        /// </summary>
        public const int Min5InSec = 60 * 5;
        public const int Min30InSec = 60 * 30;
        public const int HourInSec = 60 * 60;
        public const int DayInSec = 60 * 60 * 24; // 60(sec) * 60(min) * 24(hour)
        /// <summary>
        /// Holds 1800, the same value as Min30InSec.
        /// </summary>
        public const int ConsecutivePlayTolerence = 30 * 60;
    }

    public static class Config
    {
        public const float PixelToUnit = 100f;
        /// <summary>
        /// Holds 0.01, the reciprocal of PixelToUnit.
        /// </summary>
        public const float UnitToPixel = 1f / PixelToUnit;

        public static class App
        {
            public const int ScreenSleepTimeout = 120;
        }

        public static class Server
        {
            private const string _prodDomain = "https://prod.game-server.example/";
            private const string _apiSubUrl = "api/v1/";

            /// <summary>
            /// Read on every access, so the SOLITAIRE_SERVER environment variable, when set,
            /// replaces the built-in domain. ApiUrl appends the subpath directly, so an override
            /// must end with a slash.
            /// </summary>
            public static string Domain { get { return System.Environment.GetEnvironmentVariable("SOLITAIRE_SERVER") ?? _prodDomain; } }
            public static string ApiUrl { get { return Domain + _apiSubUrl; } }
        }

        public static class FrameRate
        {
            public const int Default = 30;
            public const int Smooth = 60;
            public const int Thrift = 12;
        }

        public static class Probability
        {
            public const float DefaultCardCeremonyProbs = 0.5f;
        }
    }

    public static class GameDebugConfig
    {
        public const bool HideForRecordCeremony = false;
    }

    public static class LayoutConfig
    {
        /// <summary>
        /// A grid cell is 1.05 wide by 1.44 tall.
        /// </summary>
        public const float GridW = 1.05f;
        public const float GridH = 1.44f;
    }
}
