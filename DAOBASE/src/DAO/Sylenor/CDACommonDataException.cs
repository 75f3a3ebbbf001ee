using System;
using System.Runtime.Serialization;
using Utility;
using DAO.Sylenor;
using Beans;

namespace DAO.Sylenor
{
    /// <summary>
    /// The exception that is thrown when an error occurred during the execution.
    /// </summary>
    [Serializable]
    public class CDACommonDataException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CDACommonDataException"/> class.
        /// </summary>
        public CDACommonDataException()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CDACommonDataException"/> class
        /// with the specified message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public CDACommonDataException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CDACommonDataException"/> class
        /// with the specified message and inner exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The inner exception.</param>
        public CDACommonDataException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CDACommonDataException"/> class
        /// with the specified serialization information and streaming context.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected CDACommonDataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
