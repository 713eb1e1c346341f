/*
 * Login counterpart of DataException, with a category enum that has no empty member and spells its
 * last member invalidEndPoint.
 */
using System;

namespace IMSClient
{
    public class LoginException : Exception
    {
        public Types Type { get; private set; }

        protected LoginException() { }

        public LoginException(Types type) : base(string.Format("Error type {0}", type))
            => Type = type;

        public LoginException(Types type, string message) : base(message)
            => Type = type;

        public LoginException(string message, Exception innerException) : base(message, innerException)
            => Type = Types.inherited;

        public LoginException(Types type, string message, Exception innerException)
            : base(message, innerException)
            => Type = type;

        /// <summary>
        /// Status 400 becomes invalidData and all others generic; unlike DataException, the remote
        /// message is kept.
        /// </summary>
        public static LoginException FromRemoteException(RemoteException exception)
        {
            if (exception.StatusCode == 400)
                return new LoginException(Types.invalidData, exception.Message);

            return new LoginException(Types.generic, exception.Message);
        }

        public enum Types
        {
            invalidUser,
            authFailed,
            invalidData,
            nointernet,
            generic,
            inherited,
            canceled,
            timedOut,
            invalidEndPoint,
        }
    }
}
