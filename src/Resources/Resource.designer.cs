namespace KeepPass.Android
{
    // Ids of the files in Resources/, as the Android build writes them.
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int ic_copy = 0x7f020000;
            public const int ic_keepass = 0x7f020001;
        }
    }
}
