/*
 * Exceptions raised when a service call fails. MelvaBexBaseException adds an IsLogged flag, and
 * MelvaBexWebException adds an HTTP status code and optional request and response details. A
 * status given without details leaves AdditionalData null, and details given without a status get
 * InternalServerError. GetObjectData writes only the base Exception data, so the status code, the
 * details and IsLogged are not carried across serialization.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace DraleRen.MelvabexCore
{
    [Serializable]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class MelvaBexBaseException : Exception
    {
        protected MelvaBexBaseException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public MelvaBexBaseException() { }

        public MelvaBexBaseException(string message) : base(message) { }

        public MelvaBexBaseException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Starts false, and nothing in these classes sets it.
        /// </summary>
        public bool IsLogged { get; set; }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }

    [Serializable]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class MelvaBexWebException : MelvaBexBaseException
    {
        /// <summary>
        /// Private because the class is sealed. Deserialization still reaches this constructor by
        /// reflection.
        /// </summary>
        private MelvaBexWebException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Constructors that take no status leave HttpStatusCode at its default of 0.
        /// </summary>
        public MelvaBexWebException() { }

        public MelvaBexWebException(string message) : base(message) { }

        public MelvaBexWebException(string message, Exception innerException) : base(message, innerException) { }

        public MelvaBexWebException(string message, Exception innerException, HttpStatusCode statusCode)
            : this(message, innerException, statusCode, null)
        {
        }
        
        public MelvaBexWebException(string message, Exception innerException, WebExceptionAdditionalData additionalData)
            : this(message, innerException, HttpStatusCode.InternalServerError, additionalData)
        {
        }

        public MelvaBexWebException(string message, Exception innerException, HttpStatusCode statusCode, WebExceptionAdditionalData additionalData)
            : base(message, innerException)
        {
            AdditionalData = additionalData;
            HttpStatusCode = statusCode;
        }

        public MelvaBexWebException(HttpStatusCode statusCode)
            : this(statusCode, null)
        {
        }

        /// <summary>
        /// This constructor sets no message or inner exception, so Message is the default text from
        /// Exception.
        /// </summary>
        public MelvaBexWebException(HttpStatusCode statusCode, WebExceptionAdditionalData additionalData)
        {
            HttpStatusCode = statusCode;
            AdditionalData = additionalData;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public HttpStatusCode HttpStatusCode { get; private set; }

        /// <summary>
        /// The internal setter lets other assemblies read these details but not replace them after
        /// construction.
        /// </summary>
        public WebExceptionAdditionalData AdditionalData { get; internal set; }
    }
}
