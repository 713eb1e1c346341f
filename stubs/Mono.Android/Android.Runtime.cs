// Stand-in for Xamarin.Android's Mono.Android: Android.Runtime, the binding attributes and the JNI
// helpers that the generated binding (ZalraBex) calls. There is no Java VM: the JNIEnv and JavaDictionary
// members throw NotSupportedException.
using System;
using System.Collections.Generic;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) => Name = name;

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    /// <summary>
    /// Every JNIEnv member here throws the exception built by JniPeerMembers.NoVm and returns
    /// nothing, unlike Xamarin.Android, where these calls create a Java string, delete a local
    /// reference or convert a Java array or string through the running Java VM.
    /// </summary>
    public static class JNIEnv
    {
        public static IntPtr NewString(string text) => throw JniPeerMembers.NoVm();

        public static void DeleteLocalRef(IntPtr handle) => throw JniPeerMembers.NoVm();

        public static Array GetArray(IntPtr arrayPtr, JniHandleOwnership transfer, Type elementType) => throw JniPeerMembers.NoVm();

        public static string GetString(IntPtr value, JniHandleOwnership transfer) => throw JniPeerMembers.NoVm();
    }

    public class JavaDictionary<K, V> : Java.Lang.Object
    {
        public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary) => throw JniPeerMembers.NoVm();

        public static IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => throw JniPeerMembers.NoVm();
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static class ResourceIdManager
    {
        /// <summary>Nothing to update: there are no library resources to renumber here.</summary>
        public static void UpdateIdValues() { }
    }
}
