// Stand-in for Prime31's Facebook Graph client (Prime31.Facebook): holds the access token the game copies into it.
namespace Prime31
{
    public class Facebook
    {
        static Facebook s_Instance;

        public string accessToken;

        public static Facebook instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new Facebook();
                return s_Instance;
            }
        }
    }
}
