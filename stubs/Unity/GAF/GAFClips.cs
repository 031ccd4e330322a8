// Stand-in for GAF's clip components (GAFInternal.Core, GAF.Core): a frame clock at the asset's fps with sequences, wrap mode and frame triggers.
using System;
using System.Collections.Generic;
using GAF.Assets;
using GAFInternal.Assets;
using GAFInternal.Data;
using UnityEngine;

namespace GAFInternal.Core
{
	public enum GAFWrapMode { Once, Loop }

	public class GAFAnimationPlayerSettings
	{
		public Color animationColorMultiplier = new Color(1f, 1f, 1f, 1f);
		public Vector4 animationColorOffset;
	}

	public abstract class GAFCustomResourceDelegate
	{
		public abstract GAFTexturesResource Load(string resourceName);
	}

	public interface IGAFMovieClip
	{
		void play();
		void pause();
		bool isPlaying();
		void gotoAndPlay(uint frameNumber);
		void gotoAndStop(uint frameNumber);
		void setSequence(string sequenceName, bool playImmediately);
		void setDefaultSequence(bool playImmediately);
		void setAnimationWrapMode(GAFWrapMode mode);
		uint sequenceNameToIndex(string name);
		string sequenceIndexToName(uint index);
		uint getCurrentSequenceIndex();
		uint getFramesCount();
	}

	public abstract class GAFBaseClip : MonoBehaviour
	{
		readonly Dictionary<uint, List<Action<GAFBaseClip>>> _triggers = new Dictionary<uint, List<Action<GAFBaseClip>>>();

		public GAFAnimationAsset asset;
		public int timelineID;
		public GAFAnimationPlayerSettings settings = new GAFAnimationPlayerSettings();

		public void addTrigger(Action<GAFBaseClip> callback, uint frameNumber)
		{
			if (!_triggers.TryGetValue(frameNumber, out var list))
				_triggers[frameNumber] = list = new List<Action<GAFBaseClip>>();
			list.Add(callback);
		}

		/// <summary>
		/// Only stores the colors; this stub draws nothing, whereas in GAF they tint the rendered
		/// clip.
		/// </summary>
		public void setColorAndOffset(Color multiplier, Vector4 offset)
		{
			settings.animationColorMultiplier = multiplier;
			settings.animationColorOffset = offset;
		}

		protected void FireTriggers(uint frameNumber)
		{
			if (_triggers.TryGetValue(frameNumber, out var list))
				foreach (var callback in list.ToArray())
					callback(this);
		}
	}

	public abstract class GAFBaseMovieClip : GAFBaseClip, IGAFMovieClip
	{
		uint _sequenceIndex;
		uint _frame;
		bool _playing = true;
		GAFWrapMode _wrapMode = GAFWrapMode.Loop;
		float _time;

		List<GAFSequenceData> Sequences
		{
			get
			{
				var list = asset != null ? asset.getSequences(timelineID) : null;
				return list != null && list.Count > 0 ? list : new List<GAFSequenceData> { new GAFSequenceData("Default", 1, Math.Max(getFramesCount(), 1)) };
			}
		}

		public GAFSequenceData currentSequence => Sequences[(int)Math.Min(_sequenceIndex, (uint)Sequences.Count - 1)];

		public uint currentFrameNumber => Math.Clamp(_frame, currentSequence.startFrame, currentSequence.endFrame);

		public uint getFramesCount() => asset != null ? asset.getFramesCount(timelineID) : 0;

		public bool isPlaying() => _playing;

		public void play() => _playing = true;

		public void pause() => _playing = false;

		public void gotoAndPlay(uint frameNumber)
		{
			_frame = frameNumber;
			_time = 0f;
			_playing = true;
		}

		public void gotoAndStop(uint frameNumber)
		{
			_frame = frameNumber;
			_playing = false;
		}

		public void setSequence(string sequenceName, bool playImmediately)
		{
			var index = sequenceNameToIndex(sequenceName);
			if (index == uint.MaxValue)
				return;
			_sequenceIndex = index;
			_frame = currentSequence.startFrame;
			_time = 0f;
			_playing = playImmediately;
		}

		public void setDefaultSequence(bool playImmediately) => setSequence(Sequences[0].name, playImmediately);

		public void setAnimationWrapMode(GAFWrapMode mode) => _wrapMode = mode;

		public uint sequenceNameToIndex(string name)
		{
			var index = Sequences.FindIndex(s => s.name == name);
			return index < 0 ? uint.MaxValue : (uint)index;
		}

		public string sequenceIndexToName(uint index) => index < Sequences.Count ? Sequences[(int)index].name : null;

		public uint getCurrentSequenceIndex() => _sequenceIndex;

		protected virtual void Update()
		{
			if (!_playing || asset == null || asset.fps == 0)
				return;
			_time += Time.deltaTime;
			var frameTime = 1f / asset.fps;
			while (_playing && _time >= frameTime)
			{
				_time -= frameTime;
				var frame = currentFrameNumber;
				if (frame < currentSequence.endFrame)
					_frame = frame + 1;
				else if (_wrapMode == GAFWrapMode.Loop)
					_frame = currentSequence.startFrame;
				else
				{
					_playing = false;
					break;
				}
				FireTriggers(_frame);
			}
		}
	}
}

namespace GAF.Core
{
	public class GAFBakedMovieClip : GAFInternal.Core.GAFBaseMovieClip
	{
	}
}
