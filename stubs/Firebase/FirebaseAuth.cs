// Stand-in for Firebase Authentication: no sign-in service is reached; the signed-in user is a local user whose id
// is made once and kept in PlayerPrefs.
using System;
using UnityEngine;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        private const string UserIdKey = "LocalUserId";

        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public FirebaseUser CurrentUser
        {
            get
            {
                if (!PlayerPrefs.HasKey(UserIdKey))
                {
                    PlayerPrefs.SetString(UserIdKey, Guid.NewGuid().ToString("N"));
                }
                return new FirebaseUser(PlayerPrefs.GetString(UserIdKey));
            }
        }
    }

    public class FirebaseUser
    {
        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }
    }
}
