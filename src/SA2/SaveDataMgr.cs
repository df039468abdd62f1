using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Two stores of named values in Application.persistentDataPath. Application data holds the
    /// options of this device in the file "AppData". User data is the save slot, the file
    /// "UserData", which a new game clears and a cloud copy overwrites. Writes stay in memory
    /// until SaveApplicationData or SaveUserData writes the file; each store is read from its
    /// file on first use.
    /// </summary>
    public static class SaveDataMgr
    {
        const string appDataFile = "AppData";
        const string userDataFile = "UserData";

        static Dictionary<string, object> appData;
        static Dictionary<string, object> userData;

        static Dictionary<string, object> AppData
        {
            get
            {
                if (appData == null)
                {
                    appData = ReadFile(appDataFile);
                }
                return appData;
            }
        }

        static Dictionary<string, object> UserData
        {
            get
            {
                if (userData == null)
                {
                    userData = ReadFile(userDataFile);
                }
                return userData;
            }
        }

        static string GetPath(string filename)
        {
            return Path.Combine(Application.persistentDataPath, filename);
        }

        static Dictionary<string, object> ReadFile(string filename)
        {
            string path = GetPath(filename);
            if (File.Exists(path))
            {
                return Util.ByteArrayToObject(File.ReadAllBytes(path)) as Dictionary<string, object>;
            }
            return new Dictionary<string, object>();
        }

        static bool Load<T>(Dictionary<string, object> data, string key, out T value)
        {
            object obj;
            if (data.TryGetValue(key, out obj))
            {
                value = (T)obj;
                return true;
            }
            value = default(T);
            return false;
        }

        #region Application data

        public static bool LoadApplicationData<T>(string key, out T value)
        {
            return Load(AppData, key, out value);
        }

        public static void WriteApplicationData<T>(string key, T value)
        {
            AppData[key] = value;
        }

        public static void SaveApplicationData()
        {
            File.WriteAllBytes(GetPath(appDataFile), Util.ObjectToByteArray(AppData));
        }

        #endregion

        #region User data

        public static bool LoadUserData<T>(string key, out T value)
        {
            return Load(UserData, key, out value);
        }

        public static bool LoadUserArrayData(string key, out byte[] value)
        {
            return Load(UserData, key, out value);
        }

        public static void WriteUserData<T>(string key, T value)
        {
            UserData[key] = value;
        }

        public static bool ExistUserData(string key)
        {
            return UserData.ContainsKey(key);
        }

        /// <summary>
        /// Empties the save slot and deletes its file, so a restart finds no save either.
        /// </summary>
        public static void ClearUserData()
        {
            UserData.Clear();
            File.Delete(GetPath(userDataFile));
        }

        /// <summary>
        /// Stamps the save time and writes the save slot to its file.
        /// </summary>
        public static void SaveUserData()
        {
            UserData[GameCore.keyUserSaveTime] = DateTime.Now;
            File.WriteAllBytes(GetPath(userDataFile), Util.ObjectToByteArray(UserData));
        }

        /// <summary>
        /// The bytes of the saved slot as its file holds them, or null when nothing was saved.
        /// </summary>
        public static byte[] GetUserData()
        {
            string path = GetPath(userDataFile);
            if (File.Exists(path))
            {
                return File.ReadAllBytes(path);
            }
            return null;
        }

        /// <summary>
        /// Replaces the save slot with another save's bytes, such as a cloud copy.
        /// </summary>
        public static void OverwriteUserData(byte[] data)
        {
            userData = Util.ByteArrayToObject(data) as Dictionary<string, object>;
            File.WriteAllBytes(GetPath(userDataFile), data);
        }

        #endregion

        #region Save file

        /// <summary>
        /// Reads the header of a save. Bytes that are not a save give null.
        /// </summary>
        public static SaveFileInfo GetSaveFileInfo(byte[] data)
        {
            Dictionary<string, object> save;
            try
            {
                save = Util.ByteArrayToObject(data) as Dictionary<string, object>;
            }
            catch (Exception e)
            {
                Debug.LogWarning("not a save file " + e.Message);
                return null;
            }
            if (save == null)
            {
                return null;
            }

            SaveFileInfo info = new SaveFileInfo();
            Load(save, GameCore.keyUserSaveTime, out info.SavedTime);
            Load(save, GameCore.keyUserPlayTime, out info.PlayTime);
            Load(save, GameCore.keyUserExp, out info.Level);
            info.Data = data;
            return info;
        }

        /// <summary>
        /// Reads the header of a save file in persistentDataPath, or null when there is no such file.
        /// </summary>
        public static SaveFileInfo GetSaveFileInfo(string filename)
        {
            string path = GetPath(filename);
            if (File.Exists(path) == false)
            {
                return null;
            }
            return GetSaveFileInfo(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Writes a save as the file of a cloud copy kept on this device.
        /// </summary>
        public static void SaveLocalCloud(string filename, byte[] data)
        {
            File.WriteAllBytes(GetPath(filename), data);
        }

        #endregion
    }
}
