/*
 * Saves, checks for and loads one GameSavedData as a JSON file at the path PerPath.GetSavePath
 * gives for a file name, with save.dat as the default name.
 */
using System;
using System.IO;
using UnityEngine;

namespace Solitaire
{
    public static class GameSaveAsFile
    {
        public const string DefaultSaveFileName = "save.dat";

        public static bool Exists(string fileName)
        {
            // A null name means the default file.
            if (fileName == null)
                fileName = DefaultSaveFileName;
            var path = PerPath.GetSavePath(fileName);
            return File.Exists(path);
        }

        public static void Save(GameSavedData savedData, string saveFileName = DefaultSaveFileName)
        {
            var path = PerPath.GetSavePath(saveFileName);
            Debug.Log("❐ save game data : " + path);
            JsonHelper.SaveAsFile(savedData, path, true);
        }

        /// <summary>
        /// By default the file is deleted after reading, even when the load returned null, so a
        /// save is used only once. Any exception is logged and null is returned; if the exception
        /// comes before the delete, the file is kept.
        /// </summary>
        public static GameSavedData TryLoad(
            string saveFileName = DefaultSaveFileName,
            bool shouldRemoveAfterRead = true)
        {
            if (saveFileName == null)
                saveFileName = DefaultSaveFileName;
            GameSavedData savedData = null;
            try
            {
                var path = PerPath.GetSavePath(saveFileName);
                savedData = JsonHelper.LoadFromFile<GameSavedData>(path, true);
                if (savedData != null)
                    Debug.Log("❐ load game data : " + path);
                if (shouldRemoveAfterRead)
                    RemoveSaveFile(saveFileName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return savedData;
        }

        public static void RemoveSaveFile(string saveFileName = DefaultSaveFileName)
        {
            var savePath = PerPath.GetSavePath(saveFileName);
            // Checking first makes removal do nothing when the file is missing.
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }
        }
    }
}
