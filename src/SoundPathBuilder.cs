/*
 * Builds native audio asset paths under a fixed root with one shared StringBuilder, resetting it
 * to the root on each call. For example, a resource named coin gives AndroidNativeAudio/coin.ogg,
 * and a deck sound adds the serialized deck id as a folder.
 */
using System.Text;

namespace Solitaire
{
    public static class SoundPathBuilder
    {
        private const string _rootDir = "AndroidNativeAudio/";
        private static readonly int _rootLen = _rootDir.Length;
        private static readonly StringBuilder _sb = new StringBuilder(128);

        static SoundPathBuilder()
        {
            _sb.Append(_rootDir);
        }

        public static string Make(AudioUrl url)
        {
            _sb.Length = _rootLen;

            if (url.IsDeck)
            {
                _sb.Append(DeckIdHelper.Serialize(url.Deck)).Append('/');
            }
            
            _sb.Append(url.Name).Append(".ogg");

            return _sb.ToString();
        }
    }
}
