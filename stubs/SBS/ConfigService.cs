// Stand-in for Alsanor.Services.ConfigService of the SBS client SDK: the check a fetched config passes before it is cached.
namespace Alsanor.Services.ConfigService
{
    /// <summary>
    /// Checks a fetched config (the real server signs it with the game's key).
    /// </summary>
    public interface ISbsConfigValidation
    {
        bool IsValid(string json);
    }

    /// <summary>
    /// WebGL builds take the configs as they come.
    /// </summary>
    public class WebGLSbsConfigValidation : ISbsConfigValidation
    {
        public bool IsValid(string json)
        {
            return true;
        }
    }
}
