using System;
using System.Text;
using Intuit.Dalvevik.Wte.Service.Authentication;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// This exception is thrown from IAuthenticationServiceInstance.
    /// It contains error information that will be logged.
    /// Error code and message are not to be shown to the end user, instead 
    /// IErrRept interface is used for presentation.
    /// </summary>
    [Serializable]
    public class AuthenticationServiceOperationException : ServiceOperationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message to describe the exception</param>
        public AuthenticationServiceOperationException(String message)
            : base(message) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message to describe the exception</param>
        /// <param name="innerException">Inner exception</param>
        public AuthenticationServiceOperationException(String message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Constructor used when the exception is deserialized
        /// </summary>
        protected AuthenticationServiceOperationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Build an exception of this type.
        /// </summary>
        /// <param name="code">Error code</param>
        /// <param name="message">Error message</param>
        /// <param name="name">Service name</param>
        /// <param name="operation">Operation in service</param>
        /// <param name="implementation">Implementation class</param>
        /// <returns>AuthenticationServiceOperationException</returns>
        public static AuthenticationServiceOperationException BuildAuthenticationServiceOperationException(
            int code,
            string message,
            string name,
            string operation,
            string implementation)
        {
            // Both overloads build the same text, so a log line reads like "Timed out;
            // ServiceName=X; ServiceOperation=Y; ImplementationClass=Z". The structured fields are
            // also set, so handlers need not parse the message.
            StringBuilder description = new StringBuilder();

            // A null message, name, operation or implementation formats as an empty string and
            // does not throw.
            description.AppendFormat("{0}; ServiceName={1}; ServiceOperation={2}; ImplementationClass={3}", message, name, operation, implementation);

            AuthenticationServiceOperationException exception = new AuthenticationServiceOperationException(description.ToString());
            // The fields are assigned after construction, so the message text and these properties
            // must be kept in step by hand if either changes.
            exception.ServiceName = name;
            exception.ServiceOperation = operation;
            exception.ServiceImplementation = implementation;
            exception.Code = code;

            return exception;
        }

        /// <summary>
        /// Build an exception of this type.
        /// </summary>
        /// <param name="code">Error code</param>
        /// <param name="message">Error message</param>
        /// <param name="name">Service name</param>
        /// <param name="operation">Operation in service</param>
        /// <param name="implementation">Implementation class</param>
        /// <param name="inner">Inner exception</param>
        /// <returns>AuthenticationServiceOperationException</returns>
        public static AuthenticationServiceOperationException BuildAuthenticationServiceOperationException(
            int code,
            string message,
            string name,
            string operation,
            string implementation,
            Exception inner)
        {
            // This overload differs from the one above only in passing the inner exception
            // through. Keep the two identical in format.
            StringBuilder description = new StringBuilder();

            description.AppendFormat("{0}; ServiceName={1}; ServiceOperation={2}; ImplementationClass={3}", message, name, operation, implementation);

            // The inner exception is kept, so the cause stays available to logging along with the
            // formatted description.
            AuthenticationServiceOperationException exception = new AuthenticationServiceOperationException(description.ToString(), inner);
            exception.ServiceName = name;
            exception.ServiceOperation = operation;
            exception.ServiceImplementation = implementation;
            exception.Code = code;

            return exception;
        }
    }
}
