/*
 * Builds its tracking parameters once, in the constructor, from a JSON string, and exposes them to
 * subclasses. The base AddParametersTo adds nothing, so subclasses decide which values are sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;
	using Alsanor.Foundation.Json;
	using Newtonsoft.Json;

    public class WebGLParameterProvider : IParameterProvider
    {
        protected readonly TrackingParameters parameters;

        public WebGLParameterProvider()
        {
            parameters = GetTrackingParameters();
        }

        public virtual void AddParametersTo(Dictionary<string, object> data) { }

        private TrackingParameters GetTrackingParameters()
        {
            var json = DecodeJson(GetTrackingParams());
            return JSON.Deserialize<TrackingParameters>(json);
        }

        /// <summary>
        /// Unescapes a JSON value that is itself an escaped JSON string. In the string below,
        /// "query_params":"{\"foo\":\"bar\"}" first loses its escaping backslashes and then the
        /// quotes around the braces, giving "query_params":{"foo":"bar"}, which deserialises into
        /// QueryParameters.
        /// </summary>
        private string DecodeJson(string json)
        {
            return json.Replace("\\\\\\", string.Empty)
                       .Replace("\\\"", "\"")
                       .Replace("\"{", "{")
                       .Replace("}\"", "}");
        }

        private string GetTrackingParams()
        {
			return "{\"facebook_id\":\"abc123\",\"new_user\":false,\"session_id\":\"editor-uuid\", \"query_params\":\"{\\\"foo\\\":\\\"bar\\\"}\" }";
        }

        /// <summary>
        /// Fields bind by their JsonProperty names; a field whose name is absent from the JSON
        /// keeps its default.
        /// </summary>
        protected class TrackingParameters
        {
            [JsonProperty("facebook_id")]
            public string FacebookId;            
            [JsonProperty("new_install")]
            public bool IsNewInstall;
            [JsonProperty("session_id")]
            public string SessionId;
            [JsonProperty("query_params")]
            public Dictionary<string, string> QueryParameters;
        }
    }
}
