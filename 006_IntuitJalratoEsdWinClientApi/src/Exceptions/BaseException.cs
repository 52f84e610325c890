using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    /// <summary>
    /// Base of every exception that the API throws on purpose. Other exceptions reach the caller
    /// wrapped in a <see cref="GeneralException"/>.
    /// </summary>
    [Serializable]
    public abstract class BaseException : Exception
    {
        protected BaseException()
        {
        }

        protected BaseException(string message)
            : base(message)
        {
        }

        protected BaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected BaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// An unexpected failure inside the API; the original exception is the inner exception.
    /// </summary>
    [Serializable]
    public class GeneralException : BaseException
    {
        public GeneralException()
        {
        }

        public GeneralException(string message)
            : base(message)
        {
        }

        public GeneralException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected GeneralException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
