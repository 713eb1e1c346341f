/*
 * Declares the managed face of the Java callback interface
 * com.extbcr.scannerserver.IAIDLeventCallback, an IInterface that IAIDLService.RegisterClient and
 * UnregisterClient accept. Each Register attribute ties a method to its Java name, JNI signature
 * and a handler connector in IAIDLeventCallbackInvoker, and those three strings must stay in step
 * with the Java side.
 */
using System;
using Android.Runtime;

namespace Com.Extbcr.Scannerserver
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLeventCallback']"
	[global::Android.Runtime.Register ("com/extbcr/scannerserver/IAIDLeventCallback", "", "Com.Extbcr.Scannerserver.IAIDLeventCallbackInvoker")]
	public interface IAIDLeventCallback : global::Android.OS.IInterface {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLeventCallback']/method[@name='onImgBuffer' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("onImgBuffer", "([BI)V", "GetOnImgBuffer_arrayBIHandler:Com.Extbcr.Scannerserver.IAIDLeventCallbackInvoker, ZalraBex")]
		void OnImgBuffer (byte[]? p0, int p1);

		/// <summary>
		/// (Ljava/lang/String;I[B)V delivers a string, an int and a byte array, in that order, with
		/// no result; the string and the array may be null.
		/// </summary>
		[global::Android.Runtime.Register ("onReadData", "(Ljava/lang/String;I[B)V", "GetOnReadData_Ljava_lang_String_IarrayBHandler:Com.Extbcr.Scannerserver.IAIDLeventCallbackInvoker, ZalraBex")]
		void OnReadData (string? p0, int p1, byte[]? p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLeventCallback']/method[@name='onStart' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onStart", "()V", "GetOnStartHandler:Com.Extbcr.Scannerserver.IAIDLeventCallbackInvoker, ZalraBex")]
		void OnStart ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLeventCallback']/method[@name='onStop' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onStop", "()V", "GetOnStopHandler:Com.Extbcr.Scannerserver.IAIDLeventCallbackInvoker, ZalraBex")]
		void OnStop ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannerserver']/interface[@name='IAIDLeventCallback']/method[@name='onTimeout' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onTimeout", "()V", "GetOnTimeoutHandler:Com.Extbcr.Scannerserver.IAIDLeventCallbackInvoker, ZalraBex")]
		void OnTimeout ();

	}

}
