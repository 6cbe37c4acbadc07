/*
 * Defines the exception raised when a C++ module fails to load, plus a subclass that also carries
 * a second exception thrown while handling the first. Both support serialization. The subclass
 * writes NestedException into the serialization data and reads it back in its serialization
 * constructor, and its ToString prints the primary and nested exceptions between marker lines.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;

namespace ModuleSupport
{
    [Serializable]
    class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }

        public ModuleLoadException(string message) : base(message) { }
    }

    [Serializable]
    class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        Exception nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key must match the one GetObjectData writes, or GetValue throws during
            // deserialization.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException
        {
            get { return nestedException; }
            set { nestedException = value; }
        }

        public override string ToString()
        {
            // A null Message or either missing exception becomes an empty string, so all four
            // slots of formatString are always filled.
            return string.Format(formatString, GetType(), Message ?? string.Empty, InnerException != null ? InnerException.ToString() : string.Empty, NestedException != null ? NestedException.ToString() : string.Empty);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    } 
}
