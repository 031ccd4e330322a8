/*
 * Static front end for sound playback. Every play call is dropped when sound is disabled in user
 * settings, and the rest go to the SoundPlayerInternal singleton. Its static constructor hooks
 * SceneLoader.BeforeLoad when the class is first used; after that, each scene load fades music
 * started with the FadeOnSceneLoad calls over 1.5 seconds.
 */
namespace Solitaire
{
    public class SoundPlayer
    {
        private const float _sceneLoadFadeOutDuration = 1.5f;

        static SoundPlayer()
        {
            SceneLoader.BeforeLoad += OnSceneLoad;
        }

        private static SoundPlayerInternal SP
        {
            get { return SoundPlayerInternal.Inst; }
        }

        private static bool CanPlay()
        {
            return (bool) UserSettings.IsSoundEnabled;
        }

        public static void PlaySE(AudioHash hash, float volume = 1.0f)
        {
            if (CanPlay() == false) return;
            SP.PlaySE(hash, volume);
        }

        public static void PlayMusic(AudioHash hash, float volume = 1.0f)
        {
            if (CanPlay() == false) return;
            SP.PlayMusic(hash, volume);
        }

        public static void PlayMusicFadeOnSceneLoad(AudioHash hash, float volume = 1.0f)
        {
            if (CanPlay() == false) return;
            SP.PlayMusicFadeOnSceneLoad(hash, volume);
        }

        public static void PlayMusicFadeOnSceneLoadAfterDelay(AudioHash hash, float volume, float delay)
        {
            if (CanPlay() == false) return;
            // Delays under a millisecond play at once. The internal method takes delay before
            // volume.
            if (delay < 0.001f)
            {
                PlayMusicFadeOnSceneLoad(hash, volume);
                return;
            }
            SP.PlayMusicFadeOnSceneLoadAfterDelay(hash, delay, volume);
        }
        
        private static void OnSceneLoad(SceneKey scene)
        {
            SP.BeforeSceneLoad(_sceneLoadFadeOutDuration);
        }
    }
}
