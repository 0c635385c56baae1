using Android.Content;
using Android.Support.V4.App;

namespace KeepPass.Android.Interfaces
{
    /// <summary>
    /// Receives the "Copy password" action of the notification that popPasswordToast shows:
    /// copies the password and takes that notification away.
    /// </summary>
    [BroadcastReceiver]
    public class ClipboardBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var clipboard = (ClipboardManager)context.GetSystemService(Context.ClipboardService);
            clipboard.PrimaryClip = ClipData.NewPlainText("Password", intent.GetStringExtra("password"));
            NotificationManagerCompat.From(context).Cancel(intent.GetIntExtra("notificationId", 0));
        }
    }
}
