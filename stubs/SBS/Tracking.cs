// Stand-in for Alsanor.Tracking, the tracking SDK: events get the default parameters (base, session, added providers) and are written to the log, not sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Alsanor.Services.Core.Storage;
using Alsanor.Tracking.Parameters;

namespace Alsanor.Tracking
{
    /// <summary>
    /// Tracking: each event is written to the log as "[Tracking] /name {parameters}". Before the
    /// first event of a session, onSessionStart is asked with the session's defaults; once it
    /// answers true the session start event ("session_start") is logged.
    /// </summary>
    public static class Tracking
    {
        private static readonly List<IParameterProvider> providers = new List<IParameterProvider>();
        private static bool sessionStartSent;

        public static readonly BaseParameters baseParameters = new BaseParameters();

        public static readonly SessionTracker sessionTracker = new SessionTracker();

        public static Func<Dictionary<string, object>, bool> onSessionStart;

        public static Action<Dictionary<string, object>> onSessionEnd;

        public static string sbsUserId;

        public static string facebookUserId;

        /// <summary>
        /// This install's tracking id: a GUID made on the first start and kept in
        /// persistentDataPath/sbs/tracking_id.
        /// </summary>
        public static string Id
        {
            get { return SbsFolder.ReadOrMakeId("tracking_id"); }
        }

        public static void Init(string trackingUrl, GameObject host)
        {
            providers.Clear();
            sessionStartSent = false;
            sessionTracker.StartSession();
            Debug.Log(string.Format("[Tracking] init ({0}), events are logged, not sent", trackingUrl));
        }

        public static void AddParameterProvider(IParameterProvider provider)
        {
            providers.Add(provider);
        }

        public static void RemoveParameterProvider(IParameterProvider provider)
        {
            providers.Remove(provider);
        }

        /// <summary>
        /// Logs the event with the defaults under the call's own data (a key in data wins).
        /// </summary>
        public static void Track(string callName, Dictionary<string, object> data)
        {
            TryStartSession();
            var parameters = DefaultParameters();
            if (data != null)
            {
                foreach (var pair in data)
                {
                    parameters[pair.Key] = pair.Value;
                }
            }

            Write(callName, parameters);
        }

        private static void TryStartSession()
        {
            if (sessionStartSent || onSessionStart == null)
            {
                return;
            }

            var parameters = DefaultParameters();
            if (onSessionStart(parameters))
            {
                sessionStartSent = true;
                Write("session_start", parameters);
            }
        }

        private static Dictionary<string, object> DefaultParameters()
        {
            var parameters = new Dictionary<string, object>();
            baseParameters.AddParametersTo(parameters);
            sessionTracker.AddParametersTo(parameters);
            foreach (var provider in providers.ToList())
            {
                provider.AddParametersTo(parameters);
            }

            return parameters;
        }

        private static void Write(string callName, Dictionary<string, object> parameters)
        {
            string json;
            try
            {
                json = JsonConvert.SerializeObject(parameters);
            }
            catch (Exception)
            {
                json = string.Join(", ", parameters.Select(pair => pair.Key + "=" + pair.Value));
            }

            Debug.Log(string.Format("[Tracking] /{0} {1}", callName, json));
        }
    }

    /// <summary>
    /// The parameters of every event: user ids, tracking id, platform, version and time.
    /// </summary>
    public class BaseParameters : IParameterProvider
    {
        public void AddParametersTo(Dictionary<string, object> data)
        {
            data["uid"] = Tracking.sbsUserId;
            data["tid"] = Tracking.Id;
            if (!string.IsNullOrEmpty(Tracking.facebookUserId))
            {
                data["fbid"] = Tracking.facebookUserId;
            }

            data["platform"] = Application.platform.ToString();
            data["version"] = Application.version;
            data["ts"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }

    /// <summary>
    /// The session of every event: its id and when it started.
    /// </summary>
    public class SessionTracker : IParameterProvider
    {
        private string sessionId;
        private DateTime sessionStart;

        internal void StartSession()
        {
            sessionId = Guid.NewGuid().ToString("N");
            sessionStart = DateTime.UtcNow;
        }

        public void AddParametersTo(Dictionary<string, object> data)
        {
            if (sessionId == null)
            {
                StartSession();
            }

            data["sid"] = sessionId;
            data["sst"] = new DateTimeOffset(sessionStart).ToUnixTimeSeconds();
        }
    }
}
