/*
 * Exposes the Java class com.extbcr.scannersdk.XmlProvider to C#. Each static method converts its
 * managed arguments to JNI references, calls the Java static method of the same name through the
 * shared _members table, converts the result back and releases the local references it created.
 * The constructor creates a matching Java object unless a handle is already attached. Every call
 * depends on _members, whose class name and per-method name-plus-signature strings must match the
 * Java side exactly, or the lookup fails at run time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Extbcr.Scannersdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.extbcr.scannersdk']/class[@name='XmlProvider']"
	[global::Android.Runtime.Register ("com/extbcr/scannersdk/XmlProvider", DoNotGenerateAcw=true)]
	public class XmlProvider : global::Java.Lang.Object {

		/// <summary>
		/// Raw JNI class handle, taken from the same cached peer type that serves every method
		/// lookup in this class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the shared _members to the Java.Lang.Object base, so base-class calls resolve
		/// against this Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the binding base which Java class and which managed
		/// type this wrapper stands for.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether this object takes over that
		/// reference or leaves it with the caller.
		/// </summary>
		protected XmlProvider (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.extbcr.scannersdk']/class[@name='XmlProvider']/constructor[@name='XmlProvider' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe XmlProvider () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already attached, a Java object exists for this instance, and
			// creating a second one would orphan it.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Order matters: StartCreateInstance runs the Java no-argument constructor, SetHandle
			// takes ownership of the returned local reference, and FinishCreateInstance completes
			// the pairing.
			const global::System.String __id = "()V";
			try {
				var __return = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				SetHandle (__return.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Static and read-only, so every instance and static call shares one lookup table and its
		/// cached method IDs.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/extbcr/scannersdk/XmlProvider", typeof (XmlProvider));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannersdk']/class[@name='XmlProvider']/method[@name='createXML' and count(parameter)=2 and parameter[1][@type='java.util.Map&lt;java.lang.String, java.lang.String&gt;'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("createXML", "(Ljava/util/Map;Ljava/lang/String;)I", "")]
		public static unsafe int CreateXML (global::System.Collections.Generic.IDictionary<string, string>? map, string? outPutFile)
		{
			const string __id = "createXML.(Ljava/util/Map;Ljava/lang/String;)I";
			IntPtr native_map = JavaDictionary<string, string>.ToLocalJniHandle (map);
			IntPtr native_outPutFile = JNIEnv.NewString (outPutFile);
			try {
				// Argument slots are filled in signature order, with the map first and the path
				// second.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_map);
				__args [1] = new JniArgumentValue (native_outPutFile);
				var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rm;
			} finally {
				// Runs even if the Java call throws, so neither local reference stays in the JNI
				// local table; KeepAlive keeps map reachable until the call returns.
				JNIEnv.DeleteLocalRef (native_map);
				JNIEnv.DeleteLocalRef (native_outPutFile);
				global::System.GC.KeepAlive (map);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannersdk']/class[@name='XmlProvider']/method[@name='getFileList' and count(parameter)=0]"
		[global::Android.Runtime.Register ("getFileList", "()[Ljava/lang/String;", "")]
		public static unsafe string[] GetFileList ()
		{
			const string __id = "getFileList.()[Ljava/lang/String;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// TransferLocalRef lets GetArray release the returned String[] reference after
				// converting it to a managed string array.
				return (string[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (string));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannersdk']/class[@name='XmlProvider']/method[@name='getFileName' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("getFileName", "(I)Ljava/lang/String;", "")]
		public static unsafe string GetFileName (int index)
		{
			const string __id = "getFileName.(I)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (index);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The int index is passed as is, and the returned Java string is converted and its
				// local reference released.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannersdk']/class[@name='XmlProvider']/method[@name='parser' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("parser", "(Ljava/lang/String;)Ljava/util/HashMap;", "")]
		public static unsafe global::System.Collections.Generic.IDictionary<string, string> Parser (string? filename)
		{
			const string __id = "parser.(Ljava/lang/String;)Ljava/util/HashMap;";
			IntPtr native_filename = JNIEnv.NewString (filename);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_filename);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The returned HashMap reference is handed over to the IDictionary wrapper, while
				// the filename reference is still released in finally.
				return JavaDictionary<string, string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_filename);
			}
		}

	}
}
