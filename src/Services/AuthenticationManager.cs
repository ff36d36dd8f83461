using System;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Sign-in. No sign-in service is reached: the player is a local user whose id is made once and kept.
    /// </summary>
    public class AuthenticationManager
    {
        private const string UserIdKey = "LocalUserId";

        public string FirebaseUserID
        {
            get
            {
                if (!PlayerPrefs.HasKey(UserIdKey))
                {
                    PlayerPrefs.SetString(UserIdKey, Guid.NewGuid().ToString("N"));
                }
                return PlayerPrefs.GetString(UserIdKey);
            }
        }
    }
}
