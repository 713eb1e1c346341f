/*
 * Exception with a Types category that classifies data-layer failures; the presenter picks its
 * messages and tracking by Type.
 */
using System;

namespace IMSClient
{
    public class DataException : Exception
    {
        public Types Type { get; private set; }

        protected DataException() { }

        /// <summary>
        /// With no message given, the text becomes "Error type" followed by the enum name.
        /// </summary>
        public DataException(Types type) : base(string.Format("Error type {0}", type))
            => Type = type;

        public DataException(Types type, string message) : base(message)
            => Type = type;

        /// <summary>
        /// A wrapped exception with no explicit type is marked inherited.
        /// </summary>
        public DataException(string message, Exception innerException) : base(message, innerException)
            => Type = Types.inherited;

        public DataException(Types type, string message, Exception innerException)
            : base(message, innerException)
            => Type = type;

        /// <summary>
        /// Maps status 400 to invalidData and everything else to generic; both use fixed text, so
        /// the remote message is not kept.
        /// </summary>
        public static DataException FromRemoteException(RemoteException exception)
        {
            if (exception.StatusCode == 400)
                return new DataException(Types.invalidData, "Errore dati non validi");

            return new DataException(Types.generic, "Errore generale");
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
            empty,

            invalidEndpoint,
        }
    }
}
