// Stand-in for the Opticon scanner SDK jar (com.extbcr.scannersdk.BarcodeManager), compiled into
// ZalraBex: the app's handle on the scanner service. No scanner here: a manager that is initialised
// and has a listener receives the reads that ScannerDevice.Scan makes (the trigger of the device).
using System.Collections.Generic;
using Android.Content;

namespace Com.Extbcr.Scannersdk
{
    public class BarcodeManager : Java.Lang.Object
    {
        static readonly List<BarcodeManager> initialised = new List<BarcodeManager>();

        IEventListener listener;

        public BarcodeManager(Context context) { }

        /// <summary>Binds to the scanner service; a listener present now or added later gets OnConnect.</summary>
        public void Init()
        {
            lock (initialised) if (!initialised.Contains(this)) initialised.Add(this);
            listener?.OnConnect();
        }

        /// <summary>Unbinds; a listener still present gets OnDisconnect.</summary>
        public void Deinit()
        {
            bool was;
            lock (initialised) was = initialised.Remove(this);
            if (was) listener?.OnDisconnect();
        }

        public void AddListener(IEventListener listener)
        {
            this.listener = listener;
            if (IsInitialised) listener?.OnConnect();
        }

        public void RemoveListener() => listener = null;

        /// <summary>The stand-in has no engine to switch: reads come only from ScannerDevice.Scan.</summary>
        public void StopDecode() { }
        public void StopTrigger() { }

        bool IsInitialised { get { lock (initialised) return initialised.Contains(this); } }

        /// <summary>The listeners of the managers that are initialised, for ScannerDevice.</summary>
        internal static List<IEventListener> ActiveListeners()
        {
            var listeners = new List<IEventListener>();
            lock (initialised)
                foreach (var manager in initialised)
                    if (manager.listener != null) listeners.Add(manager.listener);
            return listeners;
        }
    }
}
