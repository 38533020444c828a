/*
 * Android application class whose only job is building the MAUI app through
 * MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace LantaNia;

[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
