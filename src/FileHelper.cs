/*
 * Builds paths under the app's persistent data folder and reads and writes text files, optionally
 * as gzip-compressed UTF-8, using a crash-tolerant save scheme. SafeSave writes to path.tmp,
 * renames it to path.done, then copies .done over the real file and deletes .done. SafeLoadText
 * first discards any leftover .tmp and promotes any leftover .done. A save interrupted before the
 * rename therefore leaves the old file, and one interrupted after it is finished on the next load.
 * The Safe methods log errors through Debug.LogException instead of throwing them.
 */
using System;
using System.IO;
using System.Text;
using Unity.IO.Compression;
using UnityEngine;

namespace Solitaire
{
    public static class FileHelper
    {
        static readonly int _persistentDataPathLen;
        static readonly StringBuilder _persistentDataPath;

        static FileHelper()
        {
            _persistentDataPath = new StringBuilder(128);
            _persistentDataPath.Append(Application.persistentDataPath).Append('/');
            _persistentDataPathLen = _persistentDataPath.Length;
        }

        public static string GetPersistentPath(string subPath)
        {
            // This is a shared buffer, so truncating it to the saved prefix length drops the
            // previous subPath. With a data path of /data the prefix is "/data/" (length 6), and
            // "save.json" yields "/data/save.json".
            _persistentDataPath.Length = _persistentDataPathLen;
            return _persistentDataPath.Append(subPath).ToString();
        }

        static void TrySetAttribute(string path)
        {
            try
            {
                // Resets attributes such as read-only so the delete or overwrite that follows can
                // succeed. Failures here are only logged.
                File.SetAttributes(path, FileAttributes.Normal);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static bool SafeDelete(string path)
        {
            // Returns false both when the file is absent and when the delete throws.
            if (!File.Exists(path))
            {
                return false;
            }

            TrySetAttribute(path);
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        static bool SafeReplace(string src, string dst)
        {
            if (!File.Exists(src))
            {
                return false;
            }

            // Uses copy-then-delete instead of Move. The source is removed only after dst is
            // confirmed to exist, so a failure at any step leaves src in place.
            SafeDelete(dst);
            if (File.Exists(dst))
            {
                return false;
            }

            try
            {
                File.Copy(src, dst);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }

            if (!File.Exists(dst))
            {
                return false;
            }

            TrySetAttribute(dst);
            SafeDelete(src);
            return true;
        }

        public static void Write(string path, string content, bool compress)
        {
            // Clears attributes first so an existing read-only file can be overwritten.
            if (File.Exists(path))
            {
                TrySetAttribute(path);
            }

            if (compress)
            {
                File.WriteAllBytes(path, Compress(content));
            }
            else
            {
                File.WriteAllText(path, content);
            }

            TrySetAttribute(path);
        }

        public static string Read(string path, bool compressed)
        {
            return compressed
                ? Decompress(File.ReadAllBytes(path))
                : File.ReadAllText(path);
        }

        static string GetSaveTmpPath(string path)
        {
            return path + ".tmp";
        }

        static string GetSaveDonePath(string path)
        {
            return path + ".done";
        }

        public static void SafeSave(string path, string content, bool compress)
        {
            BeforeSafeSave(path);
            try
            {
                string tmpFile = GetSaveTmpPath(path);
                // Exceptions from writing, renaming or replacing are caught and logged, and the
                // method returns normally either way.
                Write(tmpFile, content, compress);
                AfterSafeSave(path, tmpFile);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void SafeSave(string path, byte[] content)
        {
            BeforeSafeSave(path);
            try
            {
                string tmpFile = GetSaveTmpPath(path);
                File.WriteAllBytes(tmpFile, content);
                AfterSafeSave(path, tmpFile);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void BeforeSafeSave(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (Directory.Exists(dir) == false)
            {
                Directory.CreateDirectory(dir);
            }
        }

        static void AfterSafeSave(string path, string tmpPath)
        {
            if (File.Exists(tmpPath) == false)
            {
                Debug.LogException(new Exception("tmp file not exists: " + tmpPath));
                return;
            }

            string donePath = GetSaveDonePath(path);
            // A stale .done from an earlier attempt is removed first, because File.Move will not
            // overwrite an existing file.
            SafeDelete(donePath);
            File.Move(tmpPath, donePath);
            if (File.Exists(donePath) == false)
            {
                Debug.LogException(new Exception("done file not exists: " + donePath));
                return;
            }

            SafeReplace(donePath, path);
        }

        public static string SafeLoadText(string path, bool compressed)
        {
            try
            {
                return !BeforeLoadBytes(path)? null: Read(path, compressed);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        public static bool BeforeLoadBytes(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (Directory.Exists(dir) == false)
            {
                return false;
            }

            // A leftover .tmp comes from a write that never reached the rename, so it is
            // discarded. A .done is a complete write, so it replaces the main file before anything
            // is read.
            SafeDelete(GetSaveTmpPath(path));
            string donePath = GetSaveDonePath(path);
            if (File.Exists(donePath))
            {
                SafeReplace(donePath, path);
            }

            // With neither a main file nor a promoted .done there is nothing to load.
            if (File.Exists(path) == false)
            {
                return false;
            }

            return true;
        }

        public static void CopyTo(Stream src, Stream dest)
        {
            var bytes = new byte[4096];

            int cnt;
            // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }

        static byte[] Compress(string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                // The gzip stream must be disposed before ToArray so that its final block and
                // footer are flushed into mso.
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    CopyTo(msi, gs);
                }

                return mso.ToArray();
            }
        }

        static string Decompress(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    CopyTo(gs, mso);
                }

                // Decoded as UTF-8 to match Compress.
                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }
    }
}
