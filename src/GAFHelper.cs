/*
 * Extensions for GAF animation clips. They read and set the colour multiplier (tint) while keeping
 * the colour offset, attach frame triggers relative to a named sequence, and play a named sequence
 * once or looping. The tint getters and setters back the GAF tweens in DOTweenHelper.
 */
using System;
using GAFInternal.Core;
using GAFInternal.Data;
using UnityEngine;

namespace Solitaire
{
    public static class GAFHelper
    {
        public static Color GetTint(this GAFBaseClip thiz)
        {
            return thiz.settings.animationColorMultiplier;
        }

        public static void SetTint(this GAFBaseClip thiz, Color color)
        {
            // setColorAndOffset sets both values at once, so the current offset is read and passed
            // back unchanged.
            Vector4 offset = thiz.settings.animationColorOffset;
            thiz.setColorAndOffset(color, offset);
        }

        public static float GetTintAlpha(this GAFBaseClip thiz)
        {
            return thiz.settings.animationColorMultiplier.a;
        }

        public static void SetTintAlpha(this GAFBaseClip thiz, float value)
        {
            Color color = thiz.settings.animationColorMultiplier;
            Vector4 offset = thiz.settings.animationColorOffset;
            color.a = value;
            thiz.setColorAndOffset(color, offset);
        }

        public static void AddTriggerToStartOfSeq(this GAFBaseClip thiz, string sequence, uint frameOffset, Action<GAFBaseClip> callback)
        {
            uint seqIndex = thiz.ToMovie().sequenceNameToIndex(sequence);
            // uint.MaxValue marks a name with no matching sequence. The error is logged and no
            // trigger is added.
            if (seqIndex == uint.MaxValue)
            {
                Debug.LogError("no seq: " + sequence);
                return;
            }

            GAFSequenceData seq = thiz.asset.getSequences(thiz.timelineID)[(int) seqIndex];
            // The frame is counted from the sequence start, so a sequence starting at frame 10
            // with an offset of 3 fires on frame 13.
            uint frame = seq.startFrame + frameOffset;
            thiz.addTrigger(callback, frame);
        }

        public static void AddTriggerToEndOfSeq(this GAFBaseClip thiz, string sequence, Action<GAFBaseClip> callback)
        {
            uint seqIndex = thiz.ToMovie().sequenceNameToIndex(sequence);
            if (seqIndex == uint.MaxValue)
            {
                Debug.LogError("no seq: " + sequence);
                return;
            }

            GAFSequenceData seq = thiz.asset.getSequences(thiz.timelineID)[(int) seqIndex];
            uint frame = seq.endFrame;
            thiz.addTrigger(callback, frame);
        }

        public static IGAFMovieClip ToMovie(this GAFBaseClip thiz)
        {
            // The as-cast yields null when the clip does not implement IGAFMovieClip.
            return thiz as IGAFMovieClip;
        }

        public static GAFBaseClip ToBase(this IGAFMovieClip thiz)
        {
            return thiz as GAFBaseClip;
        }

        public static void PlayLoopSequence(this IGAFMovieClip thiz, string sequence)
        {
            thiz.setSequence(sequence, false);
            // Loop and Once playback differ only in the wrap mode set here before playing.
            thiz.setAnimationWrapMode(GAFWrapMode.Loop);
            thiz.play();
        }

        public static void PlayOnceSequence(this IGAFMovieClip thiz, string sequence)
        {
            thiz.setSequence(sequence, false);
            thiz.setAnimationWrapMode(GAFWrapMode.Once);
            thiz.play();
        }

        public static string GetCurrentSequenceName(this IGAFMovieClip thiz)
        {
            return thiz.sequenceIndexToName(thiz.getCurrentSequenceIndex());
        }
    }
}
