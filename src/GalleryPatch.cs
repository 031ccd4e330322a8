/*
 * Downloads a zip of gallery assets once, unpacks it into a Gallery folder under persistent data,
 * and records completion in a stored flag. Start does nothing once the flag is set. Otherwise a
 * coroutine waits for the network and sends the download. Every failure to send, download or unzip
 * starts the coroutine again, with no limit on retries. Delete removes the unpacked folder and
 * clears the flag, and a successful download calls it before unpacking.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Solitaire
{
    public static class GalleryPatch
    {
        private static readonly PrefCacheBool _isDone;
        public  static bool IsDone { get { return _isDone; } }

        private const string _fileName = "gallery.zip";
        private static readonly string _downloadPath;

        public static readonly string UnzipDir;

        private static string _downloadUrl
            => Environment.GetEnvironmentVariable("SOLITAIRE_PATCH_URL") ?? "https://cardgame.example/patch/gallery.zip";

        static GalleryPatch()
        {
            _isDone = new PrefCacheBool("Gallery_PatchDone", false);
            _downloadPath = Application.temporaryCachePath + "/gallery.zip";
            UnzipDir      = Application.persistentDataPath + "/Gallery";
        }

        public static void Start()
        {
            if (_isDone)
            {
                return;
            }

            Debug.Log("GalleryPatch start");

            Runner.Inst.StartCoroutine(Patch());
        }

        private static IEnumerator Patch()
        {
            var connectionDelay = new WaitForSeconds(5);

            // Checks reachability every five seconds until the network can be reached.
            while (true)
            {
                if (NetworkHelper.CheckReachable())
                {
                    break;
                }

                yield return connectionDelay;
            }

            var requestGone = Net.Download(_fileName, _downloadUrl, _downloadPath
                , doneCallback: OnDone);

            // A download that could not be sent restarts the whole patch coroutine.
            if (!Net.IsOk(requestGone))
            {
                Runner.Inst.StartCoroutine(Patch());
            }
        }

        private static void OnDone(Net.ResponseResult result, WWW www)
        {
            if (!Net.IsSuccess(result))
            {
                Runner.Inst.StartCoroutine(Patch());
                return;
            }

            // Existing unpacked files are removed first, which also clears the done flag until the
            // unzip succeeds.
            Delete();

            try
            {
                ZipUtil.Unzip(_downloadPath, UnzipDir);
                // The zip is deleted only after a successful unzip.
                File.Delete(_downloadPath);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Runner.Inst.StartCoroutine(Patch());
                return;
            }

            // The flag is set last, so any failure above leaves it false and a later Start tries
            // again.
            _isDone.Set(true);
            Debug.Log("GalleryPatch done");
        }

        public static void Delete()
        {
            if (Directory.Exists(UnzipDir))
            {
                Directory.Delete(UnzipDir, recursive: true);
            }

            _isDone.Set(false);
        }
    }
}
