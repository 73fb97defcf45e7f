// Stand-in for Facebook.Unity.FB: init, login, Graph calls, app events and canvas payments without a network; stays logged out unless a test logs in, and payments answer unpaid.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private static AccessToken _testAccount;
        private static string _testUserName;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>Test hook: logs in as this user (also for later logins); a null user id logs out and forgets the account.</summary>
        public static void SetLoggedInForTest(string userId, string tokenString, string userName = "Test User")
        {
            _testAccount = userId == null ? null : new AccessToken(tokenString, userId, DateTime.UtcNow.AddDays(60), new[] { "public_profile" });
            _testUserName = userName;
            AccessToken.CurrentAccessToken = _testAccount;
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            // Unlike the SDK, nothing contacts Facebook: IsInitialized turns true at once, and
            // onHideUnity and authResponse are ignored.
            IsInitialized = true;
            Debug.Log("[Facebook] initialised");
            if (onInitComplete != null)
            {
                EngineLoop.NextFrame(() => onInitComplete());
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] app activated");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Unlike the SDK, no login dialog opens and the permissions are ignored; the test
            // account, if any, logs in, otherwise the callback gets a cancelled result.
            AccessToken.CurrentAccessToken = _testAccount;
            var result = _testAccount == null
                ? new StandInResult("{\"cancelled\":true}", null, true)
                : new StandInResult(Json.Serialize(new Dictionary<string, object> { { "user_id", _testAccount.UserId }, { "access_token", _testAccount.TokenString } }), null, false, 0, _testAccount);
            Answer(callback, result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            StandInResult result;
            // Unlike the SDK, no Graph request is sent: a query starting with me gives the test
            // user's id and name, and any other query gives an empty data list.
            if (!IsLoggedIn)
            {
                const string error = "An active access token must be used to query information about the current user.";
                result = new StandInResult(Json.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error }, { "code", 2500 } } } }), error);
            }
            else if (query.TrimStart('/').StartsWith("me", StringComparison.Ordinal))
            {
                result = new StandInResult(Json.Serialize(new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", _testUserName } }));
            }
            else
            {
                result = new StandInResult("{\"data\":[]}");
            }

            Answer(callback, result);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook] app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + (parameters == null ? "" : " " + Json.Serialize(parameters)));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook] purchase " + logPurchase + " " + currency);
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
            {
                EngineLoop.NextFrame(() => callback(result));
            }
        }

        public static class Canvas
        {
            /// <summary>Answers unpaid: the payment dialog is reported as cancelled by the user.</summary>
            public static void PayWithProductId(string productId, string action = "purchaseiap", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                const string error = "User canceled the order";
                const long code = 1383010;
                Debug.Log("[Facebook] pay for " + productId + ": " + error);
                Answer(callback, new StandInResult("{\"error_code\":" + code + ",\"error_message\":\"" + error + "\"}", error, true, code));
            }
        }
    }
}
