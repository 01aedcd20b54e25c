/*
 * Defines an exception type that carries only a message and an optional inner exception, with the
 * usual constructors, including the one that binary serialization needs.
 */
namespace BLL
{
    using Model;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class FriendlyException : Exception
    {
        public FriendlyException()
        {
        }

        public FriendlyException(string message) : base(message)
        {
        }

        public FriendlyException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data; the [Serializable] attribute alone does not
        /// supply this constructor.
        /// </summary>
        protected FriendlyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
