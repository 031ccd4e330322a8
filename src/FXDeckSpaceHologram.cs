/*
 * Plays a hologram clip that idles, then rings after a random wait. The call either stops ringing
 * or, if tapped, plays an answer sequence, and then the clip idles again. Triggers fired at
 * sequence ends only store the next name in _nextSequence, and Update plays it on the following
 * frame.
 */
using System.Collections;
using UnityEngine;
using GAF.Core;
using GAFInternal.Core;

namespace Solitaire
{
    public class FXDeckSpaceHologram : MonoBehaviour
    {
        GAFBakedMovieClip _clip;
        string _nextSequence;
        int _ringingLeftToStop;
        bool _shouldAnswerNext; // ユーザの操作で応答した

        void Awake()
        {
            _clip = GetComponent<GAFBakedMovieClip>();

            // 次はループさせる
            _clip.AddTriggerToEndOfSeq("incoming", c => {
                // Set to 4 here and decremented at each ringing end, so ringing_stop is queued
                // when it reaches 0.
                _ringingLeftToStop = 4;
                _nextSequence = "ringing";
            });

            _clip.AddTriggerToEndOfSeq("ringing", c => {
                // 4回目のリングが終わったら止める
                if((_ringingLeftToStop-=1) <= 0)
                {
                    _nextSequence = "ringing_stop";
                }
            });

            _clip.AddTriggerToEndOfSeq("ringing_stop", c => {
                if (_shouldAnswerNext)
                {
                    _shouldAnswerNext = false;
                    // Answered calls play one of the two answer sequences at random, and each
                    // restarts the wait when it ends.
                    _nextSequence = Sample.FlipACoin() ? "answer_jump" : "answer_walk";
                    SoundPlayer.PlaySE(GameModSpace.SEHologramVideoCall, 0.3f);
                }
                else
                {
                    StartWaitAndCall();
                }
            });

            _clip.AddTriggerToEndOfSeq("answer_jump", c => StartWaitAndCall());
            _clip.AddTriggerToEndOfSeq("answer_walk", c => StartWaitAndCall());

            StartWaitAndCall();
        }

        void Update()
        {
            if (_nextSequence != null)
                PlaySequence(_nextSequence);

            // タップで出るやつで応答する
            string seq = _clip.currentSequence.name;
            // Taps count only while incoming or ringing plays. They cut straight to ringing_stop,
            // whose end trigger then picks an answer.
            bool shouldAnswer = seq == "incoming" || seq == "ringing";
            if (shouldAnswer)
            {
                bool touch = GameCamerasHelper.HasWorldTouchInsideSquare(transform, 0.5f, 0f, 0.5f);
                if (touch)
                {
                    _shouldAnswerNext = true;
                    PlaySequence("ringing_stop");
                    SoundPlayer.PlaySE(GameModSpace.SEHologramPickUp, 0.3f);
                }
            }
        }

        bool ShouldLoop(string seq)
        {
            return seq == "normal" || seq == "ringing";
        }

        void PlaySequence(string name)
        {
            if (ShouldLoop(name)) _clip.PlayLoopSequence(name);
            else _clip.PlayOnceSequence(name);
            // Clearing the pending name means a tap-driven call drops any sequence a trigger had
            // queued.
            _nextSequence = null;
        }

        void StartWaitAndCall()
        {
            StartCoroutine(CoroutineWaitAndCall());
        }

        IEnumerator CoroutineWaitAndCall()
        {
            // Queues the looping idle for Update, then starts the incoming call after 25 to 80
            // seconds.
            _nextSequence = "normal";
            float delay = Random.Range(25f, 80f);
            yield return new WaitForSeconds(delay);
            PlaySequence("incoming");
            SoundPlayer.PlaySE(GameModSpace.SEHologramRing, 1);
        }
    }
}
