/*
 * Shows one web page in a WebView inside a pull-to-refresh layout, with a page client and a chrome
 * client nested in the activity. OnCreate builds the progress dialog and the refresher and keeps
 * them in static fields, which MyWebViewClient reads as pages start, finish or fail. A pull
 * gesture sets a static flag before reloading, so the next page start skips the dialog. MyChrome
 * puts full-screen video views on the window's decor view and restores the saved UI flags and
 * orientation when the video closes. With page history, the Back key goes back a page; otherwise
 * it reaches the base handling and the exit confirmation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Support.V4.Widget;
using Net = Android.Net;

namespace BM_English
{
    /// <summary>
    /// Declaring screen size and orientation changes means rotation does not recreate the activity,
    /// so the WebView keeps its loaded page.
    /// </summary>
    [Activity(Label = "@string/app_name", NoHistory = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, HardwareAccelerated = true, Theme = "@style/MyTheme.Main", MainLauncher = true)]
    public class MainActivity : AppCompatActivity, SwipeRefreshLayout.IOnRefreshListener
    {
        private WebView webView;
        private static Activity _mainActivity;
        /// <summary>
        /// Public and static so the nested page client can stop the spinner when a load fails.
        /// </summary>
        public static SwipeRefreshLayout refresher;
        /// <summary>
        /// Set by OnRefresh and cleared by the next OnPageStarted, so it suppresses the dialog for
        /// exactly one page start.
        /// </summary>
        private static bool PullToRefresh = false;
        /// <summary>
        /// Static so the nested client can reach it; it is created in OnCreate, which must run
        /// before any page event uses it.
        /// </summary>
        private static ProgressDialog _progressDialog;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Xamarin.Essentials must be initialised with the activity before its APIs or the
            // permission forwarding below are used.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            // Indeterminate and not cancelable, so it stays up until OnPageFinished dismisses it.
            _progressDialog = new ProgressDialog(this) { Indeterminate = true };
            _progressDialog.SetMessage("Please wait...");
            _progressDialog.SetCancelable(false);

            refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefresher);
            refresher.SetOnRefreshListener(this);
            refresher.SetColorScheme(
            Resource.Color.red,
            Resource.Color.encaf_green,
            Resource.Color.grey,
            Resource.Color.blue);
            webView = FindViewById<WebView>(Resource.Id.webView2);
            webView.Settings.JavaScriptEnabled = true;
            // The clients are attached before LoadUrl, so the first page load already shows the
            // progress dialog.
            webView.SetWebViewClient(new MyWebViewClient(this));
            webView.SetWebChromeClient(new MyChrome(this));
            var webSettings = webView.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.AllowFileAccess = true;
            webSettings.SetAppCacheEnabled(true);
            webSettings.DomStorageEnabled = true;
            webSettings.SetRenderPriority(WebSettings.RenderPriority.High);
            webSettings.LoadWithOverviewMode = true;
            // Lets page scripts open windows without a user gesture.
            webSettings.JavaScriptCanOpenWindowsAutomatically = true;
            webSettings.BuiltInZoomControls = false;
            webSettings.SaveFormData = false;
            webView.Settings.JavaScriptEnabled = true;
            webView.HorizontalScrollBarEnabled = false;
            webView.LoadUrl("https://www.course-portal.example");
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
           // Forwards results to Xamarin.Essentials so its pending permission requests complete,
           // then to the base activity.
           Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
           base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Returning true consumes the key, so Back moves through page history instead of
            // leaving the activity.
            if ((keyCode == Keycode.Back) && webView.CanGoBack())
            {
                webView.GoBack();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if ((keyCode == Keycode.Back) && webView.CanGoBack())
            {
                webView.CanGoBack();
                return true;
            }
            return base.OnKeyUp(keyCode, e);
        }

        /// <summary>
        /// The spinner is hidden at once rather than when the reload ends. For example, a pull sets
        /// the flag to true, Reload fires OnPageStarted, which sees true, clears it and shows no
        /// dialog.
        /// </summary>
        public void OnRefresh()
        {
            PullToRefresh = true;
            refresher.Refreshing = false;
            webView.Reload();
        }


        internal class MyWebViewClient : WebViewClient
        {
            public MainActivity mainActivity;

            public MyWebViewClient(MainActivity mActivity)
            {
                this.mainActivity = mActivity;
            }


            /// <summary>
            /// Returns true for every URL, so the WebView never loads a URL on its own. URLs
            /// containing the matched string anywhere, even in a query, go to an external app
            /// through an ACTION_VIEW intent; all others are loaded into the same view.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                if (url.Contains("https://teachable.com/"))
                {
                    Net.Uri uri = Net.Uri.Parse(url);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    mainActivity.StartActivity(intent);
                    return true;
                }
                else
                {
                    view.LoadUrl(url);
                    return true;
                }

            }
            /// <summary>
            /// A normal navigation shows the dialog, while the page start caused by a pull only
            /// resets the flag.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                if (!PullToRefresh)
                {
                    _progressDialog.Show();
                }
                else
                {
                    PullToRefresh = false;
                }
                base.OnPageStarted(view, url, favicon);
            }

            /// <summary>
            /// Dismisses on every finished page, including loads where the dialog was not shown.
            /// </summary>
            public override void OnPageFinished(WebView view, string url)
            {
                _progressDialog.Dismiss();
                base.OnPageFinished(view, url);
            }



            public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
            {
                // Clears any pull spinner still running when a load fails.
                refresher.Refreshing = false;
                base.OnReceivedError(view, errorCode, description, failingUrl);
            }


        }
        /// <summary>
        /// OK closes this activity and the ones below it in the task that share its affinity;
        /// Cancel only closes the dialog.
        /// </summary>
        public override void OnBackPressed()
        {
            var alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle("Alert");
            alert.SetMessage("Are you sure you want to exit?");
            alert.SetCancelable(false);
            alert.SetPositiveButton("OK", delegate { FinishAffinity(); });
            alert.SetNegativeButton("Cancel", delegate { });
            alert.Show();
        }

        public class MyChrome : WebChromeClient
        {
            View mCustomView;
            ICustomViewCallback mCustomViewCallback;
            protected FrameLayout mFullscreenContainer;
            private ScreenOrientation mOriginalOrientation;
            private StatusBarVisibility mOriginalSystemUiVisibility;

            Activity _mainActivity;

            public MyChrome(MainActivity mainActivity)
            {
                _mainActivity = mainActivity;
            }

            /// <summary>
            /// Supplies a poster bitmap only while a full-screen view is showing, and null
            /// otherwise.
            /// </summary>
            public Bitmap getDefaultVideoPoster()
            {
                if (mCustomView == null)
                {
                    return null;
                }
                return BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Drawable.default_video_poster);
            }

            public override Bitmap DefaultVideoPoster => getDefaultVideoPoster();

            /// <summary>
            /// Removes the view, restores the UI flags and orientation saved in OnShowCustomView,
            /// then tells the WebView through the stored callback. It expects a prior
            /// OnShowCustomView to have set the view and the callback.
            /// </summary>
            public override void OnHideCustomView()
            {
                base.OnHideCustomView();
                ((FrameLayout)_mainActivity.Window.DecorView).RemoveView(mCustomView);
                mCustomView = null;
                _mainActivity.Window.DecorView.SystemUiVisibility = mOriginalSystemUiVisibility;
                _mainActivity.RequestedOrientation = mOriginalOrientation;
                mCustomViewCallback.OnCustomViewHidden();
                mCustomViewCallback = null;
            }

            public override void OnShowCustomView(View view, ICustomViewCallback callback)
            {

                base.OnShowCustomView(view, callback);
                // If a custom view is already showing, it is hidden first, so the saved flags and
                // orientation are the ones from before any video.
                if (mCustomView != null)
                {

                    OnHideCustomView();
                }
                // Any failure, such as the decor view not being a FrameLayout, is only logged, and
                // fields assigned before the failure keep their values.
                try
                {
                    mCustomView = view;
                    mOriginalSystemUiVisibility = _mainActivity.Window.DecorView.SystemUiVisibility;
                    mOriginalOrientation = _mainActivity.RequestedOrientation;
                    mCustomViewCallback = callback;
                    ((FrameLayout)_mainActivity.Window.DecorView).AddView(mCustomView, new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent));
                    // The immersive flags are added to the current ones; the value saved earlier
                    // is what OnHideCustomView puts back.
                    var flags = (SystemUiFlags)_mainActivity.Window.DecorView.SystemUiVisibility;
                    flags |= SystemUiFlags.LowProfile;
                    flags |= SystemUiFlags.Fullscreen;
                    flags |= SystemUiFlags.HideNavigation;
                    flags |= SystemUiFlags.Immersive;
                    _mainActivity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine("Error : " + ex.Message);
                }

            }
        }
    }

}
