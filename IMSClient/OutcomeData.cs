/*
 * Wraps a result together with where it came from: online success, backup success or error. It
 * accepts a plain value, an Outcome or an error, and from an Outcome it copies the element and
 * error while setting the event from its success flag and the online argument.
 */
using IMSCoreLib;
using Microsoft.AppCenter.Crashes;
using System;

namespace IMSClient
{
    public class OutcomeData<T, E> where E : System.Exception
    {
        OutcomeDataEvents _event;
        T _element;
        E _error;
        public OutcomeData(T element, bool online)
        {
            // element must not be null, since GetType is called on it before any other check.
            if (element.GetType() == typeof(Outcome<T, E>))
            {
                var o = element as Outcome<T, E>;
                if (o.Event == OutcomeEvents.success)
                {
                    if (online) _event = OutcomeDataEvents.onlineSuccess;
                    else _event = OutcomeDataEvents.backupSuccess;
                }
                else
                    _error = o.Error;

                _element = o.Element;
            }
            else
            {
                if (online) _event = OutcomeDataEvents.onlineSuccess;
                else _event = OutcomeDataEvents.backupSuccess;

                _element = element;
            }

        }

        public OutcomeData(Outcome<T, E> outcome, bool online)
        {
            // For a failed Outcome the event is left at the enum's default value and only Error is
            // set, while Element is still copied.
            if (outcome.Event == OutcomeEvents.success)
            {
                if (online) _event = OutcomeDataEvents.onlineSuccess;
                else _event = OutcomeDataEvents.backupSuccess;
            }
            else
                _error = outcome.Error;


            _element = outcome.Element;

        }
        public OutcomeData(E error)
        {
            _event = OutcomeDataEvents.error;
            _error = error;
        }

        public OutcomeDataEvents Event
        {
            get { return _event; }
        }
        public T Element
        {
            get { return _element; }
        }

        /// <summary>
        /// E indica il tipo di errore
        /// </summary>
        public E Error
        {
            get { return _error; }
        }

    }

}
