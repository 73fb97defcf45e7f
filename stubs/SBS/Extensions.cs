// Stand-in for Alsanor.Services.Extensions of the SBS client SDK: the small helpers the game calls.
namespace Alsanor.Services.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True for any value but null (an empty string counts as a value).
        /// </summary>
        public static bool IsNotNull(this object value)
        {
            return value != null;
        }
    }
}
