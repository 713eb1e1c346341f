// Stand-in for Xamarin.Android's Mono.Android: Java.Lang.Object, the base of every bound Java type.
// There is no Java VM: an object's Handle stays IntPtr.Zero unless a binding sets one, and the
// peer members it reports only answer calls that need no VM.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers members = new XAPeerMembers("java/lang/Object", typeof(Object));

        public Object() { }

        protected Object(IntPtr javaReference, JniHandleOwnership transfer) => Handle = javaReference;

        public IntPtr Handle { get; private set; }

        public JniObjectReference PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => members;

        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => JniPeerMembers.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) => Handle = value;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) => Handle = IntPtr.Zero;
    }
}
