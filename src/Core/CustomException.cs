/*
 * Wraps another exception together with three localisation keys for an error dialog's title,
 * message and button, which default to the something_went_wrong keys. Message and StackTrace are
 * forwarded from the wrapped exception, and the key properties are virtual so subclasses can
 * replace them.
 */
using System;

namespace Alsanor.Adv5.Core
{
    public class CustomException : Exception
    {
        private readonly string exceptionTitleLocaKey;
        private readonly string exceptionMessageLocaKey;
        private readonly string exceptionButtonLocaKey;
        protected readonly Exception e;

        public CustomException(Exception e)
            : this(e, "alert.something_went_wrong.title", "alert.something_went_wrong.desc",
                "alert.something_went_wrong.button")
        {
        }

        /// <summary>
        /// The base Exception is built without a message or inner exception, so InnerException
        /// stays null and the wrapped exception is reachable only through e.
        /// </summary>
        public CustomException(Exception e, String titleKey, String messageKey, String buttonKey)
        {
            this.e = e;
            exceptionTitleLocaKey = titleKey;
            exceptionMessageLocaKey = messageKey;
            exceptionButtonLocaKey = buttonKey;
        }

        public virtual string ExceptionTitleLocaKey
        {
            get { return exceptionTitleLocaKey; }
        }

        public virtual string ExceptionMessageLocaKey
        {
            get { return exceptionMessageLocaKey; }
        }

        public virtual string ExceptionButtonLocaKey
        {
            get { return exceptionButtonLocaKey; }
        }

        /// <summary>
        /// Reads from the wrapped exception, so e must be non-null or this getter throws
        /// NullReferenceException.
        /// </summary>
        public override string Message
        {
            get { return e.Message; }
        }

        public override string StackTrace
        {
            get { return e.StackTrace; }
        }
    }
}
