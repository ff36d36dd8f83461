using Firebase.Auth;

namespace Services
{
    /// <summary>
    /// Sign-in through Firebase Auth, whose stand-in signs in a local user whose id is made once and kept.
    /// </summary>
    public class AuthenticationManager
    {
        public FirebaseAuth CurrentAuth => FirebaseAuth.DefaultInstance;

        public string FirebaseUserID => CurrentAuth.CurrentUser.UserId;
    }
}
