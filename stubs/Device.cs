// A stand-in for an Android device: it installs the app from its manifest, launches its launcher
// activity and plays the web page, one line of standard input a call to the bridge.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Provider;
using Android.Views;
using Android.Webkit;

var manifest = XElement.Load(AppContext.BaseDirectory + "Properties/AndroidManifest.xml");
var activity = (Activity)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetTypes()
    .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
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
            activity.ContentResolver.Secure[Settings.Secure.AndroidId] = argument;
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

    Console.WriteLine("> " + line);
    try
    {
        if (words[0] == "tap")
        {
            activity.Notifications.Shown.Last().Actions[0].Intent.Send();
        }
        else
        {
            // The page calls the bridge as a WebView does: by name, the argument converted.
            var method = bridge.GetType().GetMethods()
                .Single(m => m.Name == words[0] && m.IsDefined(typeof(JavascriptInterfaceAttribute)));
            var type = method.GetParameters().FirstOrDefault()?.ParameterType;
            object[] arguments = type == null ? [] :
                [type == typeof(bool) ? bool.Parse(argument) : type == typeof(string) ? argument : new Java.Lang.String(argument)];
            var result = method.Invoke(bridge, arguments);
            if (method.ReturnType != typeof(void)) Console.WriteLine(result);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine((e.InnerException ?? e).Message);
    }

    Console.WriteLine("screen capture: " + (activity.Window.Flags.HasFlag(WindowManagerFlags.Secure) ? "blocked" : "allowed"));
    Console.WriteLine("started: " + string.Join("; ", activity.Started));
    Console.WriteLine("notifications: " + string.Join("; ", activity.Notifications.Shown.Select(n =>
        $"{n.Title} / {n.Text} [{string.Join(", ", n.Actions.Select(a => a.Title))}]")));
    Console.WriteLine("clipboard: " + activity.Clipboard.PrimaryClip?.Text);
}
