/*
 * Makes a GAF movie clip replay a named sequence each time playback reaches the clip's end, by
 * registering a frame trigger in Start.
 */
using GAFInternal.Core;
using UnityEngine;

namespace Solitaire
{
    public class GAFSimpleLoop : MonoBehaviour
    {
        public string LoopSequenceName = "loop";

        IGAFMovieClip _movieClip;

        void Start()
        {
            _movieClip = GetComponent<IGAFMovieClip>();
            if (_movieClip == null)
            {
                Debug.LogError("clip not found.");
                return;
            }
            var baseClip = _movieClip as GAFBaseClip;
            // Requires the clip to be a GAFBaseClip, and the trigger frame is the clip's frame
            // count.
            baseClip.addTrigger(OnBeforeLoopDone, _movieClip.getFramesCount());
        }

        void OnBeforeLoopDone(GAFBaseClip baseClip)
        {
            GAFHelper.PlayLoopSequence(_movieClip, LoopSequenceName);
        }
    }
}
