/*
 * Declares the managed face of the Java interface com.extbcr.scannerserver.IAIDLService, which
 * extends Android's IInterface. Each member carries a Register attribute with three parts: the
 * Java method name, its JNI signature, and a connector method in IAIDLServiceInvoker in the
 * ZalraBex assembly that supplies the native-callback handler. Java getters with no parameters
 * appear as read-only properties, so their Register attribute sits on the get accessor and not on
 * the property. Renaming a member, the invoker or the assembly breaks the mapping, because all
 * three are matched as strings.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Extbcr.Scannerserver
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']"
	[global::Android.Runtime.Register ("com/extbcr/scannerserver/IAIDLService", "", "Com.Extbcr.Scannerserver.IAIDLServiceInvoker")]
	public interface IAIDLService : global::Android.OS.IInterface {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='getBarcodeDataEx' and count(parameter)=0]"
		global::Com.Extbcr.Scannerserver.BarcodeDataParcel? BarcodeDataEx {
			// Signature ()Lcom/extbcr/scannerserver/BarcodeDataParcel; takes no arguments and
			// returns an object that may be null.
			[global::Android.Runtime.Register ("getBarcodeDataEx", "()Lcom/extbcr/scannerserver/BarcodeDataParcel;", "GetGetBarcodeDataExHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
			get;
		}

		/// <summary>
		/// The Java Map comes through as a non-generic IDictionary, so keys and values are untyped
		/// on the C# side.
		/// </summary>
		global::System.Collections.IDictionary? Map {
			[global::Android.Runtime.Register ("getMap", "()Ljava/util/Map;", "GetGetMapHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='Deinit' and count(parameter)=0]"
		[global::Android.Runtime.Register ("Deinit", "()V", "GetDeinitHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void Deinit ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='Init' and count(parameter)=0]"
		[global::Android.Runtime.Register ("Init", "()V", "GetInitHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void Init ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='StartDecode' and count(parameter)=0]"
		[global::Android.Runtime.Register ("StartDecode", "()V", "GetStartDecodeHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void StartDecode ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='StartTriger' and count(parameter)=0]"
		[global::Android.Runtime.Register ("StartTriger", "()V", "GetStartTrigerHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void StartTriger ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='StopDecode' and count(parameter)=0]"
		[global::Android.Runtime.Register ("StopDecode", "()V", "GetStopDecodeHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void StopDecode ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='StopTriger' and count(parameter)=0]"
		[global::Android.Runtime.Register ("StopTriger", "()V", "GetStopTrigerHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void StopTriger ();

		/// <summary>
		/// The Z in (Z)V marks one Java boolean argument and no result.
		/// </summary>
		[global::Android.Runtime.Register ("force_original", "(Z)V", "GetForce_original_ZHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void Force_original (bool p0);

		[global::Android.Runtime.Register ("getproperty_directly", "(I)I", "GetGetproperty_directly_IHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		int Getproperty_directly (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='registerClient' and count(parameter)=1 and parameter[1][@type='com.extbcr.scannerserver.IAIDLeventCallback']]"
		[global::Android.Runtime.Register ("registerClient", "(Lcom/extbcr/scannerserver/IAIDLeventCallback;)V", "GetRegisterClient_Lcom_extbcr_scannerserver_IAIDLeventCallback_Handler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void RegisterClient (global::Com.Extbcr.Scannerserver.IAIDLeventCallback? p0);

		/// <summary>
		/// (II)V passes two ints, p0 then p1, and returns nothing.
		/// </summary>
		[global::Android.Runtime.Register ("setproperty", "(II)V", "GetSetproperty_IIHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void Setproperty (int p0, int p1);

		/// <summary>
		/// (ILjava/lang/String;)V passes an int followed by a string that may be null.
		/// </summary>
		[global::Android.Runtime.Register ("setpropertyStr", "(ILjava/lang/String;)V", "GetSetpropertyStr_ILjava_lang_String_Handler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void SetpropertyStr (int p0, string? p1);

		/// <summary>
		/// Same shape as Setproperty, (II)V, but mapped to the separate Java method
		/// setproperty_directly.
		/// </summary>
		[global::Android.Runtime.Register ("setproperty_directly", "(II)V", "GetSetproperty_directly_IIHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void Setproperty_directly (int p0, int p1);

		[global::Android.Runtime.Register ("takeSnapshot", "(IIII)I", "GetTakeSnapshot_IIIIHandler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		int TakeSnapshot (int p0, int p1, int p2, int p3);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLService']/method[@name='unregisterClient' and count(parameter)=1 and parameter[1][@type='com.extbcr.scannerserver.IAIDLeventCallback']]"
		[global::Android.Runtime.Register ("unregisterClient", "(Lcom/extbcr/scannerserver/IAIDLeventCallback;)V", "GetUnregisterClient_Lcom_extbcr_scannerserver_IAIDLeventCallback_Handler:Com.Extbcr.Scannerserver.IAIDLServiceInvoker, ZalraBex")]
		void UnregisterClient (global::Com.Extbcr.Scannerserver.IAIDLeventCallback? p0);

	}

}
