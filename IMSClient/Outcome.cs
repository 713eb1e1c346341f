using System;

namespace IMSClient
{
    /// <summary>
    /// Result of an operation: the element on success, or the error that stopped it.
    /// </summary>
    public class Outcome<T, E> where E : Exception
    {
        public Outcome(T element)
        {
            Event = OutcomeEvents.success;
            Element = element;
        }

        public Outcome(E error)
        {
            Event = OutcomeEvents.error;
            Error = error;
        }

        public OutcomeEvents Event { get; }

        public T Element { get; }

        public E Error { get; }
    }
}
