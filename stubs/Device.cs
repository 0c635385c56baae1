// A stand-in for an Android device: it installs and starts the app, and plays its web page.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Bluetooth;
using Android.Provider;
using Android.Views;
using Android.Webkit;

var manifest = XElement.Load(AppContext.BaseDirectory + "Properties/AndroidManifest.xml");
var activity = new KeepPass.Android.MainActivity();
activity.PackageName = (string)manifest.Attribute("package");
activity.PackageManager.Install(activity.PackageName, null,
    (string)manifest.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android")));
object bridge = null;
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', 2);
    var argument = words.ElementAtOrDefault(1);
    switch (bridge == null ? words[0] : null)
    {
        case "app":
            var app = argument.Split(' ', 2);
            activity.PackageManager.Install(app[0], app.ElementAtOrDefault(1));
            continue;
        case "android_id":
            activity.ContentResolver[Settings.Secure.AndroidId] = argument;
            continue;
        case "bluetooth":
            BluetoothAdapter.DefaultAdapter = new BluetoothAdapter { Name = argument };
            continue;
    }
    if (bridge == null)
    {
        activity.Create();
        var webView = (WebView)activity.ContentView;
        bridge = webView.Interfaces["Android"];
        Console.WriteLine("page: " + webView.Url);
    }

    Console.Write(line + " -> ");
    try
    {
        if (words[0] == "tap")
        {
            activity.Notifications.Shown.Last().Actions[0].Intent.Send();
        }
        else
        {
            // As a WebView does: by name, with the argument converted.
            var method = bridge.GetType().GetMethods()
                .Single(m => m.Name == words[0] && m.IsDefined(typeof(JavascriptInterfaceAttribute)));
            var type = method.GetParameters().FirstOrDefault()?.ParameterType;
            object[] arguments = type == null ? [] :
                [type == typeof(bool) ? bool.Parse(argument) : type == typeof(string) ? argument : new Java.Lang.String(argument)];
            // A real WebView runs bridge calls on its own background thread; here they run inline
            // on the console loop.
            Console.Write(method.Invoke(bridge, arguments));
        }
    }
    catch (Exception e)
    {
        Console.Write((e.InnerException ?? e).Message);
    }

    Console.WriteLine($"""

        screen capture: {(activity.Window.Flags.HasFlag(WindowManagerFlags.Secure) ? "blocked" : "allowed")}
        started: {string.Join("; ", activity.Started)}
        notifications: {string.Join("; ", activity.Notifications.Shown.Select(n => $"{n.Title} / {n.Text} [{string.Join(", ", n.Actions.Select(a => a.Title))}]"))}
        clipboard: {activity.Clipboard.PrimaryClip?.Text}
        """);
}
