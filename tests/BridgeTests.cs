/*
 * Checks the AndroidBridgeService that MainActivity hands to its WebView, by creating the activity
 * on the in-memory stubs and reading what each call leaves behind. Start runs OnCreate and takes
 * the bridge back out under "Android", so packages and device values must be set before it.
 * Parallel runs are off because BluetoothAdapter.DefaultAdapter is a static field.
 */
using System;
using Android.Bluetooth;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Webkit;
using KeepPass.Android;
using KeepPass.Android.Interfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BridgeTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets a fresh activity; its own package is
    /// named but not installed.
    /// </summary>
    private readonly MainActivity _activity = new() { PackageName = "com.keeppass.android" };

    private AndroidBridgeService Start()
    {
        _activity.Create();
        return (AndroidBridgeService)((WebView)_activity.ContentView).Interfaces["Android"];
    }

    [Fact]
    public void ScreenCapturing()
    {
        var bridge = Start();
        // False sets the Secure flag, which blocks capture; true clears it back to no flags.
        bridge.setScreenCapturingBehaviour(false);
        Assert.Equal(WindowManagerFlags.Secure, _activity.Window.Flags);
        bridge.setScreenCapturingBehaviour(true);
        Assert.Equal(default, _activity.Window.Flags);
    }

    [Fact]
    public void LaunchApp()
    {
        _activity.PackageManager.Install("org.notes", "Notes");
        var bridge = Start();
        bridge.launchApp(new Java.Lang.String("intent:org.notes"));
        // org.missing has no launch intent, so its Play Store page is expected to open instead.
        bridge.launchApp(new Java.Lang.String("intent:org.missing"));
        Assert.Equal("org.notes", _activity.Started[0].Package);
        Assert.Equal((Intent.ActionView, "https://play.google.com/store/apps/details?id=org.missing"),
            (_activity.Started[1].Action, _activity.Started[1].Data.ToString()));
    }

    [Fact]
    public void InstalledAppsSortedWithoutUnlabelled()
    {
        _activity.PackageManager.Install("org.notes", "Notes");
        _activity.PackageManager.Install("com.clock");
        _activity.PackageManager.Install("org.maps", "Maps");
        // com.clock has no label and must be left out; the others come sorted by name, against
        // install order.
        Assert.Equal("[{\"uri\":\"intent:org.maps\",\"name\":\"Maps\"},{\"uri\":\"intent:org.notes\",\"name\":\"Notes\"}]",
            Start().getAllInstalledApps().ToString());
    }

    [Fact]
    public void DeviceInfos()
    {
        _activity.ContentResolver[Settings.Secure.AndroidId] = "42";
        BluetoothAdapter.DefaultAdapter = new BluetoothAdapter { Name = "Pixel" };
        var bridge = Start();
        Assert.Equal("{\"deviceId\":\"42\",\"platform\":\"ANDROID\",\"deviceName\":\"Pixel\"}", bridge.getDeviceInfos());
        // Resetting it to null also keeps the static clean for other tests.
        BluetoothAdapter.DefaultAdapter = null;
        Assert.EndsWith("\"deviceName\":null}", bridge.getDeviceInfos());
    }

    [Fact]
    public void Version()
    {
        var bridge = Start();
        Assert.Equal("1.0.0.0", bridge.getActualVersion());
        _activity.PackageManager.Install(_activity.PackageName, null, "2.1.0.3");
        Assert.Equal("2.1.0.3", bridge.getActualVersion());
        Assert.True(bridge.actualVersionGreaterThan("1.9.9.9"));
        Assert.False(bridge.actualVersionGreaterThan("3.0.0.0"));
        Assert.False(bridge.actualVersionGreaterThan("2.1.0.3"));
        // Assert.Throws matches the exact type, so the empty string must give
        // ArgumentNullException, not its base ArgumentException.
        foreach (var bad in new[] { "2.1.0", "2.1.0.70000", "2.1.0.a" })
            Assert.Throws<ArgumentException>(() => bridge.actualVersionGreaterThan(bad));
        Assert.Throws<ArgumentNullException>(() => bridge.actualVersionGreaterThan(""));
    }

    [Fact]
    public void PasswordToast()
    {
        Start().popPasswordToast("{\"UserName\":\"alice\",\"Password\":\"s3cret\",\"Name\":\"Mail\"}");
        Assert.Equal("alice", _activity.Clipboard.PrimaryClip.Text);
        // The notification survives only because OnCreate made its channel; the stub's Notify
        // drops others.
        var notification = Assert.Single(_activity.Notifications.Shown);
        Assert.Equal(("prompt_password", "Log in to Mail", "Username is already copied", "Copy password"),
            (notification.ChannelId, notification.Title, notification.Text, notification.Actions[0].Title));
        // This runs ClipboardBroadcastReceiver, which swaps in the password and cancels the
        // notification.
        notification.Actions[0].Intent.Send();
        Assert.Equal("s3cret", _activity.Clipboard.PrimaryClip.Text);
        Assert.Empty(_activity.Notifications.Shown);
    }
}
