// Stand-in for the Facebook SDK's result interfaces, and the plain result the stand-in FB hands to callbacks.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    /// <summary>
    /// Unlike the SDK's ILoginResult, this interface has no AccessToken property; only
    /// StandInResult carries one.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    /// <summary>
    /// Unlike the SDK's IGraphResult, this interface has no ResultList property; only StandInResult
    /// carries one.
    /// </summary>
    public interface IGraphResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    internal class StandInResult : ILoginResult, IGraphResult, IPayResult
    {
        public StandInResult(string rawResult, string error = null, bool cancelled = false, long errorCode = 0, AccessToken accessToken = null)
        {
            RawResult = rawResult;
            Error = error;
            Cancelled = cancelled;
            ErrorCode = errorCode;
            AccessToken = accessToken;
            ResultDictionary = Json.Deserialize(rawResult) as Dictionary<string, object>;
            ResultList = ResultDictionary != null && ResultDictionary.TryGetValue("data", out var data) ? data as List<object> : null;
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        public AccessToken AccessToken { get; private set; }

        public IList<object> ResultList { get; private set; }

        public long ErrorCode { get; private set; }

        public override string ToString()
        {
            return RawResult;
        }
    }
}
