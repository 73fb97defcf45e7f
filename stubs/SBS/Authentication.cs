// Stand-in for Alsanor.Services.Authentication of the SBS client SDK: the logged-in user.
namespace Alsanor.Services.Authentication
{
    /// <summary>
    /// The user the device is logged in as; the field keeps the server's name.
    /// </summary>
    public class UserContext
    {
        public UserContext(string userId)
        {
            user_id = userId;
        }

        public string user_id;
    }
}
