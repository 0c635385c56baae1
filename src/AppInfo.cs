/*
 * Lowercase property names become the JSON keys the page receives.
 */
namespace KeepPass.Android.Interfaces
{
    public class AppInfo
    {
        public string uri { get; set; }
        public string name { get; set; }
    }
}
