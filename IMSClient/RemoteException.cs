/*
 * Exception carrying a numeric status code, exposed both as the public StatusCodeException field
 * and as the read-only StatusCode property.
 */
using System;

namespace IMSClient
{
    public class RemoteException : Exception
    {

        public int StatusCodeException = 0;

        protected RemoteException() : base()
        {

        }

        /// <summary>
        /// Without a message, the text becomes "Error code " followed by the code, for example
        /// "Error code 404".
        /// </summary>
        public RemoteException(int code) : base(string.Format("Error code {0}", code))
        {
            StatusCodeException = code;
        }

        public RemoteException(int code, string message) : base(message)
        {
            StatusCodeException = code;
        }

        public RemoteException(int code, string message, Exception innerException) : base(message, innerException)
        {
            StatusCodeException = code;
        }

        public int StatusCode => StatusCodeException;
    }
}
