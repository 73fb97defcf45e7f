// Stand-in for Alsanor.Services.Core.Network of the SBS client SDK: requests answered in-process by the stand-in server (no network), the time of the last answer, and the SDK's error log.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Alsanor.Services.Authentication;

namespace Alsanor.Services.Core.Network
{
    /// <summary>
    /// Sends requests to the server. Here the server is in-process: each request is answered at
    /// once.
    /// </summary>
    public class SbsNetworking
    {
        private DateTime? lastResponseTimestamp;

        public SbsNetworking()
        {
            RequestFactory = new RequestFactory();
        }

        public RequestFactory RequestFactory { get; private set; }

        /// <summary>
        /// The server time of the last answer (UTC); the server's clock is this machine's clock.
        /// Before any answer it is the current time.
        /// </summary>
        public DateTime LastResponseTimestamp
        {
            get { return lastResponseTimestamp ?? DateTime.UtcNow; }
        }

        public IEnumerator<SbsResponse> Send(SbsRequest request)
        {
            NoteAnswer();
            var response = Answer(request);
            Debug.Log(string.Format("[SBS] {0} -> {1}", request, response.StatusCode.Code));
            yield return response;
        }

        /// <summary>
        /// Notes the server time of the answer about to be given.
        /// </summary>
        internal void NoteAnswer()
        {
            lastResponseTimestamp = DateTime.UtcNow;
        }

        private static SbsResponse Answer(SbsRequest request)
        {
            if (request.Route == RequestFactory.PaymentValidateRoute)
            {
                // Validation answers "not paid" unless a test set PaymentValidation.AnswerPaid.
                return Alsanor.Services.SBS.PaymentValidation.AnswerPaid
                    ? new SbsResponse(200, "{\"status\":\"validated\"}")
                    : new SbsResponse(400, "{\"error\":\"payment_invalid\"}");
            }

            return new SbsResponse(404, "{\"error\":\"not_found\"}");
        }
    }

    /// <summary>
    /// Builds the requests the game sends itself.
    /// </summary>
    public class RequestFactory
    {
        internal const string PaymentValidateRoute = "payments/validate";

        public SbsRequest CreatePaymentValidateRequest(UserContext user, Dictionary<string, object> body, string store)
        {
            return new SbsRequest("POST", PaymentValidateRoute, user.user_id, store, body);
        }
    }

    public class SbsRequest
    {
        public SbsRequest(string method, string route, string userId, string target, Dictionary<string, object> body)
        {
            Method = method;
            Route = route;
            UserId = userId;
            Target = target;
            Body = body ?? new Dictionary<string, object>();
        }

        public string Method { get; private set; }

        public string Route { get; private set; }

        public string UserId { get; private set; }

        /// <summary>
        /// What the route acts on, e.g. the store of a payment ("facebook").
        /// </summary>
        public string Target { get; private set; }

        public Dictionary<string, object> Body { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} {1}/{2} (user {3})", Method, Route, Target, UserId);
        }
    }

    public class SbsResponse
    {
        public SbsResponse(int statusCode, string body)
        {
            StatusCode = new StatusCode(statusCode);
            Body = body;
        }

        public StatusCode StatusCode { get; private set; }

        public string Body { get; private set; }

        public bool HasError()
        {
            return StatusCode.Code >= 400;
        }

        public SbsResponseBody ParseBody()
        {
            return new SbsResponseBody(string.IsNullOrEmpty(Body) ? new JObject() : JObject.Parse(Body));
        }
    }

    public struct StatusCode
    {
        public StatusCode(int code)
        {
            Code = code;
        }

        public int Code { get; private set; }

        public bool Is(int code)
        {
            return Code == code;
        }
    }

    /// <summary>
    /// An answer's JSON body.
    /// </summary>
    public class SbsResponseBody
    {
        private readonly JObject json;

        public SbsResponseBody(JObject json)
        {
            this.json = json;
        }

        public string GetString(string key, string defaultValue)
        {
            var token = json[key];
            return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToString();
        }
    }

    /// <summary>
    /// The SDK's own error log: an error goes to error analytics and to the log.
    /// </summary>
    public static class Log
    {
        public static void Error(string message, string stackTrace, Dictionary<string, object> metadata)
        {
            Alsanor.Services.ErrorAnalytics.ErrorAnalytics.Log(
                Alsanor.Services.ErrorAnalytics.ErrorAnalytics.LogSeverity.Error, message, stackTrace, metadata);
        }
    }
}
