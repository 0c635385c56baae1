/*
 * Puts the intent's "password" extra on the clipboard as plain text labelled "Password", replacing
 * whatever clip was there, then cancels the notification whose id arrives in "notificationId".
 */
using Android.Content;
using Android.Support.V4.App;

namespace KeepPass.Android.Interfaces
{
    // Receives the "Copy password" action of popPasswordToast's notification.
    [BroadcastReceiver]
    public class ClipboardBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var clipboard = (ClipboardManager)context.GetSystemService(Context.ClipboardService);
            clipboard.PrimaryClip = ClipData.NewPlainText("Password", intent.GetStringExtra("password"));
            // A missing id reads as 0.
            NotificationManagerCompat.From(context).Cancel(intent.GetIntExtra("notificationId", 0));
        }
    }
}
