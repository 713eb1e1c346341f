/*
 * Plain exception type for connection failures, adding nothing beyond the standard constructors.
 */
using System;

namespace IMSClient
{
    public class InternetConnectionException : Exception
    {
        protected InternetConnectionException() : base() { }

        public InternetConnectionException(string message) : base(message) { }

        public InternetConnectionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
