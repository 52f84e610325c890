/*
 * An exception of the BaseException family, so the API's catch blocks rethrow it unchanged rather
 * than wrapping it in GeneralException. Every constructor only forwards to the base, and all of
 * them are hidden from editor member lists; the protected one rebuilds the exception during
 * deserialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    [Serializable]
    public class ApplicationDescriptorFailedToLoadException : BaseException
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ApplicationDescriptorFailedToLoadException()
            : base()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ApplicationDescriptorFailedToLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ApplicationDescriptorFailedToLoadException(string message, Exception ex)
            : base(message, ex)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ApplicationDescriptorFailedToLoadException(string message)
            : base(message)
        {
        }
    }
}
