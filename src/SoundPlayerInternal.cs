/*
 * Plays sound effects through the native sound pool and music through native players found by
 * hash, and fades music out before scene loads. Music started by PlayMusicFadeOnSceneLoad is
 * listed by player id, and its completion callback removes it. BeforeSceneLoad fades every listed
 * id to silence with a DOTween tween, then empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using ChristopherCreates.AndroidNativeAudio;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class SoundPlayerInternal : Singleton<SoundPlayerInternal>
    {
        private readonly List<int> _fadeOnSceneLoad = new List<int>(4);
        
        private static int MakeTweenId(int musicId)
        {
            // Offsets the player id to give its fade tween a DOTween id; for example, player 5
            // uses 1348759818.
            return musicId + 1348759813;
        }

        public void PlaySE(AudioHash hash, float volume)
        {
            SoundPoolAsync.RequestPlay(hash, volume);
        }

        public void PlayMusic(AudioHash hash, float volume)
        {
            var id = SoundResourceManager.FindMusic(hash);
            if (id == SoundResourceManager.InvalidMusic) return;
            ANAMusic.play(id, volume, false);
        }

        public void PlayMusicFadeOnSceneLoad(AudioHash hash, float volume)
        {
            var musicId = SoundResourceManager.FindMusic(hash);
            if (musicId == SoundResourceManager.InvalidMusic) return;

            // 실행 중인 애니매이션 중단
            DOTween.Kill(MakeTweenId(musicId));

            // 사라질 리스트에 추가
            if (_fadeOnSceneLoad.Contains(musicId) == false)
            {
                // The id is listed once even if played again. Replaying also kills any fade
                // already running for this player, so it is not silenced while playing.
                _fadeOnSceneLoad.Add(musicId);
            }

            // 음악 재생
            ANAMusic.play(musicId, volume, false, _ => { _fadeOnSceneLoad.Remove(musicId); });
        }

        public void PlayMusicFadeOnSceneLoadAfterDelay(AudioHash hash, float delay, float volume)
        {
            StartCoroutine(CoroutinePlayMusicFadeOnSceneLoadAfterDelay(hash, delay, volume));
        }
        
        private IEnumerator CoroutinePlayMusicFadeOnSceneLoadAfterDelay(AudioHash hash, float delay, float volume)
        {
            // Waits in scaled time, so a zero timeScale holds the music back.
            yield return new WaitForSeconds(delay);
            PlayMusicFadeOnSceneLoad(hash, volume);
        }

        private static void DOFadeOut(int musicId, float duration)
        {
            var tweenId = MakeTweenId(musicId);
            DOTween.Kill(tweenId);

            // The getter reads the player's current volume as the tween's start. If the player
            // disappears mid-fade, the tween kills itself, and SetUpdate(true) runs it regardless
            // of timeScale.
            DOTween.To(() =>
            {
                var player = ANAMusic.Find(musicId);
                return player == null ? 0.0f : player.getVolume();
            }, x =>
            {
                var player = ANAMusic.Find(musicId);
                if (player != null)
                {
                    player.setVolume(x);
                }
                else
                {
                    DOTween.Kill(tweenId);
                }
            }, 0.0f, duration).SetEaseLinear().SetId(tweenId).SetUpdate(true);
        }

        public void BeforeSceneLoad(float fadeOutDuration)
        {
            foreach (var x in _fadeOnSceneLoad)
            {
                DOFadeOut(x, fadeOutDuration);
            }
            _fadeOnSceneLoad.Clear();
        }
    }
}
