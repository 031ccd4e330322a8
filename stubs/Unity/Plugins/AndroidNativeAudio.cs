// Stand-in for the AndroidNativeAudio plug-in (ChristopherCreates.AndroidNativeAudio): music ids and volumes in a table, no sound.
using System;
using System.Collections.Generic;

namespace ChristopherCreates.AndroidNativeAudio
{
	public class ANAMusicPlayer
	{
		float _volume = 1f;

		public float getVolume() => _volume;

		public void setVolume(float volume) => _volume = volume;
	}

	public static class ANAMusic
	{
		static readonly Dictionary<int, ANAMusicPlayer> _players = new Dictionary<int, ANAMusicPlayer>();
		static int _nextId = 1;

		/// <summary>
		/// Unlike the plug-in, no file loads: ids count up from 1 and onComplete runs at once.
		/// </summary>
		public static int load(string audioFile, bool autoPlay = false, bool isLooping = false, Action<int> onComplete = null, bool seek = false)
		{
			var id = _nextId++;
			_players[id] = new ANAMusicPlayer();
			onComplete?.Invoke(id);
			return id;
		}

		public static void play(int musicID, float volume, bool flag, Action<int> onComplete = null)
		{
			Find(musicID)?.setVolume(volume);
		}

		public static ANAMusicPlayer Find(int musicID) => _players.TryGetValue(musicID, out var player) ? player : null;

		public static void release(int musicID) => _players.Remove(musicID);
	}
}
