using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Extbcr.Scannersdk
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.extbcr.scannersdk']/interface[@name='EventListener']"
	[global::Android.Runtime.Register ("com/extbcr/scannersdk/EventListener", "", "Com.Extbcr.Scannersdk.IEventListenerInvoker")]
	public interface IEventListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, IJavaPeerable {

		/// <summary>
		/// The third Register argument names the connector method and assembly ZalraBex that supply
		/// the native-callback handler; renaming the invoker or assembly breaks dispatch.
		/// </summary>
		[global::Android.Runtime.Register ("onConnect", "()V", "GetOnConnectHandler:Com.Extbcr.Scannersdk.IEventListenerInvoker, ZalraBex")]
		void OnConnect ();

		[global::Android.Runtime.Register ("onDisconnect", "()V", "GetOnDisconnectHandler:Com.Extbcr.Scannersdk.IEventListenerInvoker, ZalraBex")]
		void OnDisconnect ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.extbcr.scannersdk']/interface[@name='EventListener']/method[@name='onImgBuffer' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("onImgBuffer", "([BI)V", "GetOnImgBuffer_arrayBIHandler:Com.Extbcr.Scannersdk.IEventListenerInvoker, ZalraBex")]
		void OnImgBuffer (byte[]? p0, int p1);

		/// <summary>
		/// Receives a BarcodeData peer, unlike the service-level callback, which passes raw string,
		/// int and byte[] values.
		/// </summary>
		[global::Android.Runtime.Register ("onReadData", "(Lcom/extbcr/scannersdk/BarcodeData;)V", "GetOnReadData_Lcom_extbcr_scannersdk_BarcodeData_Handler:Com.Extbcr.Scannersdk.IEventListenerInvoker, ZalraBex")]
		void OnReadData (global::Com.Extbcr.Scannersdk.BarcodeData? p0);

		/// <summary>
		/// OnStart, OnStop and OnTimeout take no arguments; only the callback itself carries the
		/// event.
		/// </summary>
		[global::Android.Runtime.Register ("onStart", "()V", "GetOnStartHandler:Com.Extbcr.Scannersdk.IEventListenerInvoker, ZalraBex")]
		void OnStart ();

		[global::Android.Runtime.Register ("onStop", "()V", "GetOnStopHandler:Com.Extbcr.Scannersdk.IEventListenerInvoker, ZalraBex")]
		void OnStop ();

		[global::Android.Runtime.Register ("onTimeout", "()V", "GetOnTimeoutHandler:Com.Extbcr.Scannersdk.IEventListenerInvoker, ZalraBex")]
		void OnTimeout ();

	}

}
