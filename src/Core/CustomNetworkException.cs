/*
 * A CustomException for network failures that always reports the not_connected alert keys,
 * whatever the base stored. Its Message is only the type name, and the wrapped exception's message
 * is given through Metadata instead.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Adv5.Core
{
    public class CustomNetworkException : CustomException
    {
        public CustomNetworkException(Exception e) : base(e)
        {
        }


        public override string ExceptionTitleLocaKey
        {
            get { return "alert.not_connected.title"; }
        }

        public override string ExceptionMessageLocaKey
        {
            get { return "alert.not_connected.desc"; }
        }

        public override string ExceptionButtonLocaKey
        {
            get { return "alert.not_connected.button"; }
        }

        public override string Message
        {
            // Formats the Type, which yields the full name
            // "Alsanor.Adv5.Core.CustomNetworkException" for every instance.
            get { return string.Format("{0}", typeof(CustomNetworkException)); }
        }

        /// <summary>
        /// Builds a new dictionary on each access, holding one "message" entry with the wrapped
        /// exception's message.
        /// </summary>
        public Dictionary<string, Object> Metadata
        {
            get
            {
                var metadata = new Dictionary<string, object>();
                metadata["message"] = e.Message;
                return metadata;
            }
        }
    }
}
