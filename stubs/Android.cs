// A plain in-memory stand-in for the Android platform, which can't be had here: not the real one.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Java.Lang
{
    public class Object;

    public class Exception(string message) : System.Exception(message);

    public class String(string value)
    {
        public string Replace(string oldValue, string newValue) => value.Replace(oldValue, newValue);
        public override string ToString() => value;
    }
}

namespace Java.Interop
{
    public class ExportAttribute : Attribute;
}

namespace Android.Webkit
{
    public class JavascriptInterfaceAttribute : Attribute;

    public class WebSettings
    {
        public bool JavaScriptEnabled;
    }

    public class WebView : View
    {
        public readonly WebSettings Settings = new();
        public readonly Dictionary<string, Java.Lang.Object> Interfaces = new();
        public string Url;
        public WebView(Context context) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => Interfaces[name] = obj;
        /// <summary>
        /// LoadUrl only records the address in this stub, and the constructor ignores its context;
        /// Android's WebView fetches and renders the page.
        /// </summary>
        public void LoadUrl(string url) => Url = url;
    }
}

namespace Android.OS
{
    public class Bundle;
}

namespace Android.Net
{
    public class Uri(string text)
    {
        public static Uri Parse(string text) => new(text);
        public override string ToString() => text;
    }
}

namespace Android.Views
{
    public enum WindowManagerFlags { Secure = 0x2000 }

    public class Window
    {
        public WindowManagerFlags Flags;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public class View;
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter;
        public string Name;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) => resolver.GetValueOrDefault(name);
        }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags { MetaData = 128 }

    public class ApplicationInfo
    {
        public string PackageName, Label, VersionName;
    }

    public class PackageInfo
    {
        public string VersionName;
    }

    public class PackageManager
    {
        public readonly List<ApplicationInfo> Apps = new();

        public void Install(string packageName, string label = null, string versionName = null) =>
            Apps.Add(new ApplicationInfo { PackageName = packageName, Label = label, VersionName = versionName });

        /// <summary>
        /// Flags are ignored, and the live Apps list is returned, so later Install calls show up in
        /// a list already handed out; Android returns a new list.
        /// </summary>
        public IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags) => Apps;

        public string GetApplicationLabel(ApplicationInfo info) => info.Label ?? info.PackageName;

        public Intent GetLaunchIntentForPackage(string packageName) =>
            Apps.Exists(a => a.PackageName == packageName) ? new Intent("android.intent.action.MAIN") { Package = packageName } : null;

        /// <summary>
        /// A package that is not installed throws a plain Java.Lang.Exception here; Android throws
        /// PackageManager.NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            Apps.Find(a => a.PackageName == packageName) is { } app ? new PackageInfo { VersionName = app.VersionName }
                : throw new Java.Lang.Exception(packageName);
    }
}

namespace Android.Content
{
    public class BroadcastReceiverAttribute : Attribute;

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentResolver : Dictionary<string, string>;

    public class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard", NotificationService = "notification";
        public readonly PackageManager PackageManager = new();
        public string PackageName;
        public readonly ContentResolver ContentResolver = new();
        public readonly List<Intent> Started = new();
        public readonly ClipboardManager Clipboard = new();
        public readonly NotificationManager Notifications = new();

        /// <summary>
        /// Only records the intent in Started; Android resolves it and throws
        /// ActivityNotFoundException when nothing handles it.
        /// </summary>
        public void StartActivity(Intent intent) => Started.Add(intent);

        public object GetSystemService(string name) =>
            name == ClipboardService ? Clipboard : name == NotificationService ? Notifications : null;
    }

    public class Intent(string action, Android.Net.Uri data = null)
    {
        public const string ActionView = "android.intent.action.VIEW";
        public readonly Dictionary<string, object> Extras = new();
        public string Action = action, Package;
        public Android.Net.Uri Data = data;
        public Type Receiver;

        public Intent(Context context, Type receiver) : this(null) => Receiver = receiver;

        public void PutExtra(string name, object value) => Extras[name] = value;
        public string GetStringExtra(string name) => Extras.GetValueOrDefault(name) as string;
        public int GetIntExtra(string name, int defaultValue) => Extras.GetValueOrDefault(name) as int? ?? defaultValue;

        public override string ToString() => $"{Action} {Package}{Data}";
    }

    public class ClipData
    {
        public string Label, Text;
        public static ClipData NewPlainText(string label, string text) => new() { Label = label, Text = text };
    }

    public class ClipboardManager
    {
        public ClipData PrimaryClip;
    }
}

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher;
    }

    public class Activity : Context
    {
        public readonly Window Window = new();
        public View ContentView;
        /// <summary>
        /// Runs the action at once on the caller's thread; Android posts it to the UI thread's
        /// queue when called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();
        public void SetContentView(View view) => ContentView = view;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        // The device creates the activity through this, as Android does.
        public void Create() => OnCreate(null);
    }

    public enum PendingIntentFlags { CancelCurrent }

    public class PendingIntent(Context context, Intent intent)
    {
        /// <summary>
        /// Request code and flags are ignored here, so CancelCurrent cancels nothing; on Android
        /// they identify an existing pending intent and control its reuse.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new(context, intent);

        // What Android does when a notification's action is pressed.
        public void Send() => ((BroadcastReceiver)Activator.CreateInstance(intent.Receiver)).OnReceive(context, intent);
    }

    public enum NotificationImportance { High }

    public class NotificationChannel
    {
        public readonly string Id;
        public NotificationChannel(string id, string name, NotificationImportance importance) => Id = id;
    }

    public class Notification
    {
        public int Id;
        public string ChannelId, Title, Text;
        public readonly List<(string Title, PendingIntent Intent)> Actions = new();
    }

    public class NotificationManager
    {
        public readonly HashSet<string> Channels = new();
        public readonly List<Notification> Shown = new();
        public void CreateNotificationChannel(NotificationChannel channel) => Channels.Add(channel.Id);

        // Android 8 and later show a notification only on a channel that was created.
        public void Notify(int id, Notification notification)
        {
            if (!Channels.Contains(notification.ChannelId)) return;
            Cancel(id);
            notification.Id = id;
            Shown.Add(notification);
        }

        public void Cancel(int id) => Shown.RemoveAll(n => n.Id == id);
    }
}

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public const int PriorityHigh = 1;

        public class Builder
        {
            private readonly Notification _notification = new();
            public Builder(Context context, string channelId) => _notification.ChannelId = channelId;

            /// <summary>
            /// SetSmallIcon and SetPriority ignore their arguments in this stub; Android rejects a
            /// notification posted without a valid small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            public Builder SetPriority(int priority) => this;
            public Builder AddAction(int icon, string title, PendingIntent intent) { _notification.Actions.Add((title, intent)); return this; }
            public Notification Build() => _notification;
        }
    }

    public static class NotificationManagerCompat
    {
        public static NotificationManager From(Context context) => context.Notifications;
    }
}
