/*
 * Android application entry point that hands app construction to MauiProgram.CreateMauiApp. The
 * runtime uses the handle constructor when it creates the instance.
 */
using Android.App;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;

namespace SyveRio
{
	[Application]
	public class MainApplication : MauiApplication
	{
		protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
		public MainApplication(IntPtr handle, JniHandleOwnership ownership)
			: base(handle, ownership) { }
	}
}
