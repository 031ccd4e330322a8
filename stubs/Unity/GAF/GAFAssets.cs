// Stand-in for GAF's animation asset and texture resource types (GAFInternal.Assets, GAF.Assets): sequences, frame count, fps.
using System.Collections.Generic;
using GAFInternal.Data;
using UnityEngine;

namespace GAFInternal.Assets
{
	public class GAFAnimationAssetInternal : ScriptableObject
	{
		public uint fps = 30;
		public uint framesCount;
		public List<GAFSequenceData> sequences = new List<GAFSequenceData>();

		/// <summary>
		/// Ignores timelineID and returns the single list; in GAF each timeline has its own
		/// sequences.
		/// </summary>
		public List<GAFSequenceData> getSequences(int timelineID) => sequences;

		public uint getFramesCount(int timelineID) => framesCount;
	}

	public class GAFTexturesResource : ScriptableObject
	{
	}
}

namespace GAF.Assets
{
	public class GAFAnimationAsset : GAFInternal.Assets.GAFAnimationAssetInternal
	{
	}
}

namespace GAFInternal.Data
{
	public class GAFSequenceData
	{
		public GAFSequenceData(string name, uint startFrame, uint endFrame)
		{
			this.name = name;
			this.startFrame = startFrame;
			this.endFrame = endFrame;
		}

		public string name { get; }
		public uint startFrame { get; }
		public uint endFrame { get; }
	}
}
