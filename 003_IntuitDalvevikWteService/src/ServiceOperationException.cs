/*
 * Exception type that records which service, operation and implementation class failed, plus a
 * numeric code and a legacy code. The two static builders fold the service details into the
 * message text and set the matching properties; one of them also keeps an inner exception. The
 * serialization constructor and GetObjectData read and write the same five named values, so the
 * extra fields survive when the exception is serialized.
 */
using System;
using System.Runtime.Serialization;
using System.Text;


namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// Base exception for all service exceptions
    /// </summary>
    [Serializable]
    public class ServiceOperationException : Exception
    {
        private string myServiceName;
        private string myServiceImplementationTypeName;
        private string myServiceMethod;
        /// <summary>
        /// Set by both builders from their code argument.
        /// </summary>
        private int myCode;
        /// <summary>
        /// Neither builder sets this, so it stays 0 unless it is assigned through LegacyCode.
        /// </summary>
        private int myLegacyCode;

        /// <summary>
        /// Helper construction method, must be used to create any service operation exception.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="message">The message.</param>
        /// <param name="name">The name.</param>
        /// <param name="operation">The operation.</param>
        /// <param name="implementation">The implementation.</param>
        /// <returns></returns>
        public static ServiceOperationException BuildServiceOperationException(
            int code,
            string message,
            string name,
            string operation,
            string implementation)
        {
            StringBuilder message_builder = new StringBuilder();

            // With message "Open failed", name "Svc", operation "Load" and implementation "Impl",
            // the text is "Open failed; ServiceName=Svc; ServiceOperation=Load;
            // ImplementationClass=Impl"; null arguments format as empty.
            message_builder.AppendFormat(
                "{0}; ServiceName={1}; ServiceOperation={2}; ImplementationClass={3}",
                message,
                name,
                operation,
                implementation);
            ServiceOperationException builtException = new ServiceOperationException(message_builder.ToString());
            // The same values are also stored as properties, so handlers need not parse the
            // message.
            builtException.ServiceName = name;
            builtException.ServiceOperation = operation;
            builtException.ServiceImplementation = implementation;
            builtException.Code = code;
            return builtException;
        }

        /// <summary>
        /// Works like the builder above, but also keeps the cause as InnerException.
        /// </summary>
        public static ServiceOperationException BuildServiceOperationException(
            int code,
            string message,
            string name,
            string operation,
            string implementation,
            Exception inner)
        {
            // be nice, pass the inner exception as well
            StringBuilder message_builder = new StringBuilder();

            message_builder.AppendFormat(
                "{0}; ServiceName={1}; ServiceOperation={2}; ImplementationClass={3}",
                message,
                name,
                operation,
                implementation);
            ServiceOperationException builtException = new ServiceOperationException(message_builder.ToString(), inner);
            builtException.ServiceName = name;
            builtException.ServiceOperation = operation;
            builtException.ServiceImplementation = implementation;
            builtException.Code = code;
            return builtException;
        }

        /// <summary>
        /// The plain constructors leave the service details null and both codes 0; the builders set
        /// these afterwards.
        /// </summary>
        public ServiceOperationException(
            string message)
            : base(message)
        {
        }

        public ServiceOperationException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        protected ServiceOperationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // These key names must match the ones written in GetObjectData, because a missing key
            // makes GetString or GetInt32 throw during deserialization.
            myServiceName = info.GetString("ServiceName");
            myServiceImplementationTypeName = info.GetString("ServiceImplementation");
            myServiceMethod = info.GetString("ServiceOperation");
            myCode = info.GetInt32("Code");
            myLegacyCode = info.GetInt32("LegacyCode");
        }

        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // The base call stores the message, inner exception and stack data first; the five
            // extra values follow under fixed keys.
            base.GetObjectData(info, context);
            info.AddValue("ServiceName", myServiceName);
            info.AddValue("ServiceImplementation", myServiceImplementationTypeName);
            info.AddValue("ServiceOperation", myServiceMethod);
            info.AddValue("Code", myCode);
            info.AddValue("LegacyCode", myLegacyCode);
        }

        public string ServiceName
        {
            get
            {
                return myServiceName;
            }
            set
            {
                myServiceName = value;
            }
        }

        public string ServiceImplementation
        {
            get
            {
                return myServiceImplementationTypeName;
            }
            set
            {
                myServiceImplementationTypeName = value;
            }
        }

        public string ServiceOperation
        {
            get
            {
                return myServiceMethod;
            }
            set
            {
                myServiceMethod = value;
            }
        }

        public int Code
        {
            get
            {
                return myCode;
            }
            set
            {
                myCode = value;
            }
        }

        public int LegacyCode
        {
            get
            {
                return myLegacyCode;
            }
            set
            {
                myLegacyCode = value;
            }
        }

    }
}
