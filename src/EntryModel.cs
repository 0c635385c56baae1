/*
 * Holds entry fields deserialised from JSON by popPasswordToast.
 */
namespace KeepPass.Android.Interfaces
{
    class EntryModel
    {
        public string UserName { get; set; }
        public string Url { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
    }
}
