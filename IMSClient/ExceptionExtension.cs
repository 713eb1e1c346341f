/*
 * Turns a caught exception into a failed Outcome that carries a DataException, choosing the
 * DataException type and a short Italian user message from the exception's class, so a catch block
 * can return e.ReturnDataException<T>() as its result.
 */
using System;
using System.Net.Http;
using IMSClient;

namespace IMSClient
{
    public static class ExceptionExtension
    {
        public static Outcome<T, DataException> ReturnDataException<T>(this Exception e)
        {
            // Each branch compares the exact runtime type, so a subclass of a listed exception
            // does not match its parent's branch and falls through to the generic case at the end;
            // this is also why TaskCanceledException and OperationCanceledException each need
            // their own branch.
            if (e.GetType() == typeof(HttpRequestException))
            {
                // The user message is the connection-error title followed directly by the inner
                // exception's message, and the InternetConnectionException is kept as the inner
                // exception.
                var error = new InternetConnectionException(GenericExceptionErrors.DeviceInternetConnectionErrorMessage);
                return new Outcome<T, DataException>(new DataException(DataException.Types.nointernet, GenericExceptionErrors.DeviceInternetConnectionErrorTitle + error.Message, error));
            }
            else if (e.GetType() == typeof(RemoteException))
            {
                return new Outcome<T, DataException>(DataException.FromRemoteException((RemoteException)e));
            }
            else if (e.GetType() == typeof(NullReferenceException))
                return new Outcome<T, DataException>(new DataException(DataException.Types.invalidData, "Errore dati errati"));
            else if (e.GetType() == typeof(Newtonsoft.Json.JsonException))
                return new Outcome<T, DataException>(new DataException(DataException.Types.invalidData, "Errore dati"));
            else if (e.GetType() == typeof(TimeoutException))//server timeout
                return new Outcome<T, DataException>(new DataException(DataException.Types.timedOut, "Errore di connessione (timed out)"));
            else if (e.GetType() == typeof(System.Threading.Tasks.TaskCanceledException))
                return new Outcome<T, DataException>(new DataException(DataException.Types.canceled, "Operazione cancellata"));
            else if (e.GetType() == typeof(OperationCanceledException))
                return new Outcome<T, DataException>(new DataException(DataException.Types.canceled, "Operazione cancellata"));
            else if (e.GetType() == typeof(System.Net.WebException))//server not reachable
                return new Outcome<T, DataException>(new DataException(DataException.Types.canceled, "Errore di connessione al Server"));
            else if (e.GetType().FullName == "Java.Net.SocketTimeoutException")//server not reachable
                return new Outcome<T, DataException>(new DataException(DataException.Types.generic, "Errore di connessione"));
            else if (e.GetType().FullName == "Java.Net.SocketException")//server not reachable
                return new Outcome<T, DataException>(new DataException(DataException.Types.canceled, "Richiesta cancellata"));
            else if (e.GetType().FullName == "Java.Net.ProtocolException")//server not reachable
                return new Outcome<T, DataException>(new DataException(DataException.Types.generic, "Errore di connessione"));
            else return new Outcome<T, DataException>(new DataException(DataException.Types.generic, "Errore di connessione"));
        }
    }

}
