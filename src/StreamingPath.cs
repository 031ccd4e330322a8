using UnityEngine;

namespace Solitaire
{
    public static class StreamingPath
    {
        public static string GetSplashPath()
        {
            string path = Application.streamingAssetsPath + "/splash.png";
            return path.Contains("://") ? path : "file://" + path;
        }
    }
}
