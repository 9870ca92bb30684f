// Kept by hand in the form Xamarin.Android generates from these resources; no aapt runs here.
namespace BM_English
{
    public partial class Resource
    {
        public partial class Color
        {
            public const int blue = 2130968576;
            public const int encaf_green = 2130968577;
            public const int grey = 2130968578;
            public const int red = 2130968579;
        }

        public partial class Drawable
        {
            public const int default_video_poster = 2130837573;
        }

        public partial class Id
        {
            public const int swipeRefresher = 2131034112;
            public const int webView2 = 2131034113;
        }

        public partial class Layout
        {
            public const int activity_main = 2130903040;
        }
    }
}
