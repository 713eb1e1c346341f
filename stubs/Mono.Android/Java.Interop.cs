// Stand-in for Xamarin.Android's Java.Interop: the JNI peer types that the generated binding (ZalraBex)
// names. There is no Java VM: building the member tables works, every call into Java throws
// NotSupportedException.
using System;

namespace Java.Interop
{
    public interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) => Handle = handle;

        public IntPtr Handle { get; }
    }

    public struct JniArgumentValue
    {
        readonly IntPtr value;

        public JniArgumentValue(IntPtr value) => this.value = value;

        public JniArgumentValue(int value) => this.value = (IntPtr)value;
    }

    public sealed class JniType
    {
        public JniObjectReference PeerReference => throw JniPeerMembers.NoVm();
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }

        /// <summary>
        /// This property throws here, and so does Java.Lang.Object's ThresholdClass, which reads
        /// it; in Java.Interop it looks up the Java class named by JniPeerTypeName.
        /// </summary>
        public JniType JniPeerType => throw NoVm();

        public JniInstanceMethods InstanceMethods { get; } = new JniInstanceMethods();

        public JniStaticMethods StaticMethods { get; } = new JniStaticMethods();

        internal static NotSupportedException NoVm() => new NotSupportedException("There is no Java VM in this stand-in of Mono.Android.");

        public sealed class JniInstanceMethods
        {
            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) => throw NoVm();

            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) => throw NoVm();
        }

        public sealed class JniStaticMethods
        {
            public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => throw NoVm();

            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => throw NoVm();
        }
    }
}
