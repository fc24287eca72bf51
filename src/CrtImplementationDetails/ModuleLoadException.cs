/*
 * Exception types for failures while a module loads: ModuleLoadException carries a message and an
 * optional inner exception, and ModuleLoadExceptionHandlerException adds a second, nested
 * exception that was raised after the primary one. The derived type writes the nested exception
 * into serialization data under the key "NestedException" and reads it back in its serialization
 * constructor. Its ToString lays out the type, the message, the primary exception and the nested
 * exception between marker lines.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace CrtImplementationDetails
{
    /// <summary>
    /// This is an exception that is generated when there are failures trying to initialize
    /// a primary exception handler.  The nested exception will be the actual exception that
    /// occurred trying to load the primary exception handler.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Message text for a failure that occurred after the primary one; neither class here reads
        /// it.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }

        public ModuleLoadException(string message) : base(message) { }

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// This exception is generated if there is a failure trying to load a module.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// {0} is the runtime type, {1} the message, {2} the primary (inner) exception and {3} the
        /// nested one, each passed in as text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nested;

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key must match the one written in GetObjectData, or deserialization throws.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public Exception NestedException
        {
            get { return nested; }
            set { nested = value; }
        }

        public override string ToString()
        {
            // A missing inner or nested exception prints as an empty section between its markers.
            string innerExceptionString = (InnerException != null) ? InnerException.ToString() : string.Empty;
            string nestedExceptionString = (NestedException != null) ? NestedException.ToString() : string.Empty;

            object[] parameters = new object[] {
                this.GetType(),
                (Message != null) ? Message : string.Empty,
                (innerExceptionString != null) ? innerExceptionString : string.Empty,
                (nestedExceptionString != null) ? nestedExceptionString : string.Empty
            };

            return string.Format(formatString, parameters);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base fields are written first so that the message and inner exception survive
            // along with the nested one.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}
