/*
 * Defines outcome enums and the event argument types that report results. OutEventArgs derives its
 * message and type name from the stored Exception. OutDataEventArgs adds whether data came online
 * or from backup, plus a flag for saving an image.
 */
using System;
using IMSClient.BarcodeReaders;

namespace IMSClient
{
    public enum OutcomeEvents
    {
        success = 0,
        error,
    }

    public enum OutcomeDataEvents
    {
        onlineSuccess = 0,
        backupSuccess,
        error,
    }

    public class EventDataViewModel
    {    
        public EN_BC_EVENTS Event { get; set; }
    }

   

    public class OutEventArgs : EventArgs
    {
        public OutcomeEvents Outcome { get; set; }

        /// <summary>
        /// Null whenever Exception is null.
        /// </summary>
        public string Message { get => this.Exception?.Message; }

        /// <summary>
        /// Full type name, for example System.TimeoutException.
        /// </summary>
        public string TypeException { get => this.Exception?.GetType().ToString(); }
        public Exception Exception { get; set; }
    }

    public class OutDataEventArgs: OutEventArgs
    {
        public OutcomeDataEvents OutcomeData { get; set; }

        /// <summary>
        /// Defaults to false, so an image is saved only when a sender sets it.
        /// </summary>
        public bool SaveImage { get; set; } = false;

        

    }
}
