/*
 * Keeps the player's profile in a JSON file under the persistent data path and makes at most one
 * inventory backup a day. The profile is read once, on first access, and then cached. Changing the
 * avatar creates a profile if none exists and rewrites the whole file. The time of the last backup
 * is kept in PlayerPrefs as a tick count.
 */
using System;
using System.IO;
using Common.Utilities;
using UnityEngine;

namespace Database.Socket
{
    /// <summary>
    /// The player's cloud data: the profile, and a backup of the saved data made at most once a day into the
    /// save folder.
    /// </summary>
    public class CloudDataManager
    {
        private const string ProfileFile = "profile.json";
        private const string BackupFolder = "backup";
        private const string LastBackupKey = "LastAutoBackup";
        private UserProfile _userProfile;

        public UserProfile UserProfile
        {
            get
            {
                // This returns null when no file exists and nothing has been set. Once a profile
                // is cached, the file is not read again.
                string path = Path.Combine(Application.persistentDataPath, ProfileFile);
                if (_userProfile == null && File.Exists(path))
                {
                    _userProfile = JsonUtility.FromJson<UserProfile>(File.ReadAllText(path));
                }
                return _userProfile;
            }
        }

        public void UpdateUserAvatarID(int avatarId)
        {
            // Going through the property loads any saved profile first, so only the avatar id is
            // replaced.
            _userProfile = UserProfile ?? new UserProfile();
            _userProfile.avatarId = avatarId;
            File.WriteAllText(Path.Combine(Application.persistentDataPath, ProfileFile), JsonUtility.ToJson(_userProfile));
        }

        public void CheckForAutoBackup()
        {
            // A missing key parses as 0. The tick difference is then compared with
            // TimeHelper.OneDay.
            long lastBackup = long.Parse(PlayerPrefs.GetString(LastBackupKey, "0"));
            if (DateTime.Now.Ticks - lastBackup < TimeHelper.OneDay)
            {
                return;
            }
            string folder = Path.Combine(Application.persistentDataPath, BackupFolder);
            Directory.CreateDirectory(folder);
            // Only the item manager's JSON is written, and each backup overwrites the previous
            // file.
            File.WriteAllText(Path.Combine(folder, "inventory.json"), Singleton<DatabaseManager>.Instance.ItemDatabaseManager.JsonDataFormat);
            // The time is stored after the write, so if the write throws, the old time stays and
            // the next check tries again.
            PlayerPrefs.SetString(LastBackupKey, DateTime.Now.Ticks.ToString());
        }
    }

    [Serializable]
    public class UserProfile
    {
        public int avatarId;
    }
}
