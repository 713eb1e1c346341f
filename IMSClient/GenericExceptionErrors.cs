/*
 * Holds the static title and message strings for the no-internet-connection error. They are
 * fields, not constants, so they can be reassigned at run time.
 */
namespace IMSClient
{
    public static class GenericExceptionErrors
    {
        public static string DeviceInternetConnectionErrorTitle = "Ops! ";
        public static string DeviceInternetConnectionErrorMessage = "La connessione ad internet non sembra essere attiva sul tuo dispositivo.";
    }
}
