/*
 * Exposes native Android features to JavaScript running in a WebView, where each method marked
 * JavascriptInterface and Export can be called from the page. Methods take and return strings or
 * JSON so that values can cross the JavaScript boundary. The installed-app list emits
 * intent-prefixed URIs, and launchApp accepts those URIs back. The activity passed in supplies the
 * window, package manager, content resolver and system services for every call.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;
using Newtonsoft.Json;
using Random = System.Random;

namespace KeepPass.Android.Interfaces
{
    public class AndroidBridgeService : Java.Lang.Object
    {
        private readonly Activity _context;
        /// <summary>
        /// Apps offered by getAllInstalledApps. The list is only read, so it reflects exactly what
        /// the caller passed at construction.
        /// </summary>
        private readonly IList<ApplicationInfo> _appInfos;

        public AndroidBridgeService(Activity context, IList<ApplicationInfo> appInfos)
        {
            _context = context;
            _appInfos = appInfos;
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public void setScreenCapturingBehaviour(bool enableCapture)
        {
            // JavaScript bridge calls arrive on a WebView background thread, but window flags must
            // be changed on the UI thread.
            _context.RunOnUiThread(() =>
            {
                if (enableCapture)
                {
                    _context.Window.ClearFlags(WindowManagerFlags.Secure);
                    return;
                }

                // The Secure flag blocks screenshots and screen recording of this window, and
                // clearing it lifts the block.
                _context.Window.AddFlags(WindowManagerFlags.Secure);
            });
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public void launchApp(Java.Lang.String url)
        {
            // Removes every "intent:" occurrence, which undoes the prefix added by
            // getAllInstalledApps, so "intent:org.example" yields the package "org.example".
            var packageName = url.Replace("intent:", "");
            var intent = _context.PackageManager.GetLaunchIntentForPackage(packageName);
            // A null intent means there is no launchable package of that name, so the user is sent
            // to the package's store listing through a view intent.
            if (intent != null)
            {
                _context.StartActivity(intent);
            }
            else
            {
                _context.StartActivity(new Intent(Intent.ActionView,
                    global::Android.Net.Uri.Parse($"https://play.google.com/store/apps/details?id={packageName}")));
            }
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public Java.Lang.String getAllInstalledApps()
        {
            var pm = _context.PackageManager;

            // Apps whose labels start with "com." are dropped. For example, package org.x labelled
            // Notes becomes {uri: "intent:org.x", name: "Notes"}.
            var applications = _appInfos
                .Select(packageInfo=> new {packageInfo, label= pm.GetApplicationLabel(packageInfo)})
                .Where(s => !s.label.StartsWith("com."))
                .Select(s => new AppInfo
            {
                uri = $"intent:{s.packageInfo.PackageName}",
                name = s.label
            });

            // Sorts by label with the default string comparer, then serialises the result as a
            // JSON array.
            return new Java.Lang.String(JsonConvert.SerializeObject(applications.OrderBy(x => x.name).ToList()));
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public string initNotificationsAsync()
        {
            return "";
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public string getDeviceInfos()
        {
            var deviceId =
                Settings.Secure.GetString(_context.ContentResolver, Settings.Secure.AndroidId
                );
            const string platform = "ANDROID";
            // DefaultAdapter is null on devices without Bluetooth, which gives a null deviceName
            // in the JSON.
            var deviceName = BluetoothAdapter.DefaultAdapter?.Name;
            return JsonConvert.SerializeObject(new { deviceId, platform, deviceName });
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public string getActualVersion()
        {
            try
            {
                var packageInfo = _context.PackageManager.GetPackageInfo(_context.PackageName, 0);
                return packageInfo.VersionName;
            }
            catch (Java.Lang.Exception)
            {
                // This fallback keeps the result parseable by Version.FromString.
                return "1.0.0.0";
            }
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public bool actualVersionGreaterThan(string version)
        {
            // Both strings must have four dot-separated ushort parts, or FromString throws. Equal
            // versions return false.
            return Version.FromString(getActualVersion()) > Version.FromString(version);
        }

        [JavascriptInterface]
        [Java.Interop.Export()]
        public void popPasswordToast(string toastStr)
        {
            // The same random id goes into both the notification and the intent extra, so the
            // receiver can identify this notification.
            var notificationId = new Random().Next();
            var model = JsonConvert.DeserializeObject<EntryModel>(toastStr);

            var intent = new Intent(_context, typeof(ClipboardBroadcastReceiver));
            intent.PutExtra("password", model.Password);
            intent.PutExtra("notificationId", notificationId);
            // CancelCurrent with request code 0 cancels any earlier pending intent created by this
            // method, so only the newest notification's copy action stays usable.
            var pendingIntent = PendingIntent.GetBroadcast(_context, 0, intent, PendingIntentFlags.CancelCurrent);

            var builder = new NotificationCompat.Builder(_context, "prompt_password")
                .SetSmallIcon(Resource.Drawable.ic_keepass)
                .SetContentTitle("Log in to " + model.Name)
                .SetContentText("Username is already copied")
                .SetPriority(NotificationCompat.PriorityHigh)
                .AddAction(Resource.Drawable.ic_copy, "Copy password", pendingIntent);

            var notificationManager = NotificationManagerCompat.From(_context);
            notificationManager.Notify(notificationId, builder.Build());
            // The username goes to the clipboard at once, while the password is copied only when
            // the notification action fires.
            var clipboard = (ClipboardManager)_context.GetSystemService(Context.ClipboardService);

            var clip = ClipData.NewPlainText("Username", model.UserName);
            clipboard.PrimaryClip = clip;
        }
    }
}
