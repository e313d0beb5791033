/*
 * Keeps the player's save data as a dictionary from UserKey to raw bytes and stores it in one
 * binary file under the persistent data path. ReadData loads that file, or builds fresh defaults
 * through MakeNewData when the file is missing or empty. MakeNewData resets PlayerPrefs counters,
 * fills default values and writes them out at once. WriteData stamps the save time and serializes
 * the whole dictionary, so callers change Data and then call WriteData to persist it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SYVOLIX.Player;

namespace SYVOLIX {
    public sealed class UserData {
        static DateTime centuryBegin = new DateTime(2018, 4, 1);
        static DateTime currentDate;
        static string dataFileName = "d";
        
        /// <summary>
        /// Values are raw bytes whose encoding depends on the key: ints from BitConverter, a double
        /// for TimeSpan, and serialized dictionaries for avatars.
        /// </summary>
        static Dictionary<UserKey, byte[]> data = new Dictionary<UserKey, byte[]>();
        public static Dictionary<UserKey, byte[]> Data {
            get { return data; }
            set { data = value; }
        }

        private static byte[] serializedBytes;
        private static bool isInitializing = false;

        public static void MakeNewData() {
            
            // Clearing all PlayerPrefs also removes the stored sign-in method that GPGSManager
            // saves.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt(CommonKey.SessionCount, 0);
            PlayerPrefs.SetInt(CommonKey.DeathCount, 0);
            PlayerPrefs.SetInt(CommonKey.UnlockCount, 0);
            PlayerPrefs.SetInt(CommonKey.AdWatchedCount, 0);
            PlayerPrefs.SetInt(CommonKey.GiftReceivedCount, 0);
            PlayerPrefs.Save();

            // Keys set here overwrite earlier values; keys not set here keep whatever is already
            // in data.
            data[UserKey.HighScore] = BitConverter.GetBytes(0);

            data[UserKey.GoldBalance] = BitConverter.GetBytes(0);
            Dictionary<int, bool> avatars = new Dictionary<int, bool>();
            Dictionary<int, int> videoAvatarDict = new Dictionary<int, int>();

            for (int i = 0; i < AvatarContainer.instance.Indices.Count; i++)
            {
                // Only the first avatar in the list starts unlocked; all others start locked.
                if(i == 0)
                {
                    avatars.Add(AvatarContainer.instance.Avatars[i].Index, true);
                }
                else
                {
                    avatars.Add(AvatarContainer.instance.Avatars[i].Index, false);

                }
                // Video avatars also get a counter entry holding their RequiredValue, for example
                // index 5 with RequiredValue 3 becomes 5 → 3.
                if (AvatarContainer.instance.Avatars[i].Type == AcqType.Video)
                {
                    videoAvatarDict.Add(AvatarContainer.instance.Avatars[i].Index, AvatarContainer.instance.Avatars[i].RequiredValue);
                }
            }
            
            data[UserKey.Avatars] = BinarySerializer.Serialize<Dictionary<int, bool>>(avatars);
            data[UserKey.VideoAvatarCount] = BinarySerializer.Serialize<Dictionary<int, int>>(videoAvatarDict);
            
            WriteData();
        }

        public static Dictionary<UserKey, byte[]> WriteData() {
            
            currentDate = DateTime.Now;
            // Elapsed time is taken from the fixed reference date in centuryBegin; one day after
            // it gives 864,000,000,000 ticks, or 86,400 seconds.
            long elapsedTicks = currentDate.Ticks - centuryBegin.Ticks;
            
            
            TimeSpan elapsedSpan = new TimeSpan(elapsedTicks);
            if (data != null)
            {
                // Stored as the 8-byte double of TotalSeconds.
                data[UserKey.TimeSpan] = BitConverter.GetBytes(elapsedSpan.TotalSeconds);
            
                serializedBytes = BinarySerializer.Serialize<Dictionary<UserKey, byte[]>>(data);
                
                File.WriteAllBytes(Application.persistentDataPath + dataFileName, serializedBytes);
            }
            return data;
        }

        public static Dictionary<UserKey, byte[]> ReadData() {
            if (IsDataFileExists() == true ) {

                serializedBytes = File.ReadAllBytes(Application.persistentDataPath + dataFileName);
                if (serializedBytes.Length > 0)
                {
                    // Replaces the in-memory dictionary with the loaded one.
                    data = BinarySerializer.Deserialize<Dictionary<UserKey, byte[]>>(serializedBytes);
                    return data;
                }
                else
                {
                    // An empty file is treated like a missing one and rewritten with defaults.
                    MakeNewData();
                    return data;
                }
                
            }
            else {
                MakeNewData();
                return data;
            }
        }

        

        static bool IsDataFileExists() {
            return File.Exists(Application.persistentDataPath + dataFileName);
        }

    }
}
