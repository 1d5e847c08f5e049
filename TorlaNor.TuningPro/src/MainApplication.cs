/*
 * Android application entry point that hands MAUI app creation to MauiProgram.
 */
using System;
using Android.App;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;

namespace TorlaNor.TuningPro;

[Application]
public class MainApplication : MauiApplication
{
	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
		// Added to the global Entry mapper when the application is constructed, so every Entry
		// handler created afterwards gets a transparent native background.
		EntryHandler.Mapper.AppendToMapping("Entry", (handler, view) =>
		{
			handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
		});
	}

	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
