/*
 * Starts the app. It creates the "prompt_password" channel that the password notification is
 * posted on, then fills the screen with a WebView. The WebView loads PageUrl and exposes an
 * AndroidBridgeService to the page's script as the global "Android".
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using KeepPass.Android.Interfaces;

namespace KeepPass.Android
{
    [Activity(MainLauncher = true)]
    public class MainActivity : Activity
    {
        // The web page is a separate web app: set its address here.
        private const string PageUrl = "https://keeppass.example.com/";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ((NotificationManager)GetSystemService(NotificationService)).CreateNotificationChannel(
                new NotificationChannel("prompt_password", "Password prompts", NotificationImportance.High));

            var webView = new WebView(this);
            webView.Settings.JavaScriptEnabled = true;
            // The bridge is given this activity and the installed applications, read with their
            // metadata.
            webView.AddJavascriptInterface(
                new AndroidBridgeService(this, PackageManager.GetInstalledApplications(PackageInfoFlags.MetaData)), "Android");
            SetContentView(webView);
            webView.LoadUrl(PageUrl);
        }
    }
}
