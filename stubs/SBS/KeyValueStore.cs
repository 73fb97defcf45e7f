// Stand-in for Alsanor.Services.KeyValueStore of the SBS client SDK: what a bucket read or write gives back.
using Newtonsoft.Json.Linq;
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.KeyValueStore
{
    public class SbsReadResult
    {
        public SbsReadResult(ISbsData data)
        {
            Data = data;
        }

        /// <summary>
        /// The stored data, or null when the bucket was never written.
        /// </summary>
        public ISbsData Data { get; private set; }

        /// <summary>
        /// True for a bucket never written, or one holding no JSON or an empty object ("{}", what a
        /// reset writes).
        /// </summary>
        public bool IsEmpty()
        {
            if (Data == null || string.IsNullOrWhiteSpace(Data.Data))
            {
                return true;
            }

            var json = JToken.Parse(Data.Data);
            return json.Type == JTokenType.Null || (json.Type == JTokenType.Object && !json.HasValues);
        }
    }

    public class SbsWriteResult
    {
        public SbsWriteResult(bool success, ISbsData data)
        {
            Success = success;
            Data = data;
        }

        public bool Success { get; private set; }

        /// <summary>
        /// What the bucket holds after the write.
        /// </summary>
        public ISbsData Data { get; private set; }
    }
}
