/*
 * Forwards load, unload and play requests to a Java sound pool singleton, obtained once when the
 * class is first used. Each AudioHash is passed as an int key.
 */
using UnityEngine;

namespace Solitaire
{
    public static class SoundPoolAsync
    {
        private static readonly AndroidJavaObject _j =
            new AndroidJavaClass("com.ralnedex.solitaire.SoundPoolAsync").CallStatic<AndroidJavaObject>("getInst");
        
        public static void RequestLoad(string path, AudioHash hash)
        {
            _j.Call("requestLoad", path, (int) hash);
        }

        public static void RequestUnload(AudioHash hash)
        {
            _j.Call("requestUnload", (int) hash);
        }

        public static void RequestPlay(AudioHash hash, float volume)
        {
            _j.Call("requestPlay", (int)hash, volume);
        }
    }
}
