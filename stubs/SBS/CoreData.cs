// Stand-in for Alsanor.Services.Core.Data of the SBS client SDK: the data of a key-value bucket with its format version.
namespace Alsanor.Services.Core.Data
{
    /// <summary>
    /// A bucket's content: the JSON text and the format version its writer gave.
    /// </summary>
    public interface ISbsData
    {
        string Data { get; }

        int Version { get; }
    }

    public class SbsData : ISbsData
    {
        public SbsData(string data, int version)
        {
            Data = data;
            Version = version;
        }

        public string Data { get; private set; }

        public int Version { get; private set; }
    }
}
