// Stand-in for the Android host (Xamarin.Android, its support libraries, Xamarin.Essentials): draws and fetches nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Theme;
        public bool NoHistory, HardwareAccelerated, MainLauncher;
        public ConfigChanges ConfigurationChanges;
    }

    public class Application { public static Context Context { get; } = new Context(); }

    public class Activity : Context
    {
        Dictionary<string, View> views;
        internal IEnumerable<View> Views => views.Values;
        public Window Window { get; } = new Window();
        public ScreenOrientation RequestedOrientation { get; set; }
        public bool IsFinishing;

        public static Activity Launch()
        {
            var activity = (Activity)Activator.CreateInstance(typeof(Activity).Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            activity.OnCreate(null);
            return activity;
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public void SetContentView(int layoutResID)
        {
            XName id = XNamespace.Get("http://schemas.android.com/apk/res/android") + "id";
            views = XDocument.Load(Resources.GetPath(layoutResID)).Descendants().Where(e => e.Attribute(id) != null).ToDictionary(
                e => e.Attribute(id).Value.Split('/')[1],
                e => (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().Single(t => t.Name == e.Name.LocalName.Split('.').Last())));
        }

        public T FindViewById<T>(int id) where T : View => views.GetValueOrDefault(Resources.GetResourceEntryName(id)) as T;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>
        /// Android's Activity only starts tracking Back on key down and calls OnBackPressed on key
        /// up; this stub calls it on key down, and its OnKeyUp always returns false.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
            }
            return keyCode == Keycode.Back;
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual void OnBackPressed() => Finish();
        /// <summary>
        /// This only prints the intent's data, whereas Android would start the activity that
        /// handles it.
        /// </summary>
        public void StartActivity(Intent intent) => Console.WriteLine("Handed to another app: " + intent.Data);
        public void Finish() => IsFinishing = true;
        /// <summary>
        /// Android also finishes the activities below this one in its task; here only this one is
        /// finished.
        /// </summary>
        public void FinishAffinity() => Finish();
    }

    public class Dialog
    {
        public string Message;
        public bool Cancelable, IsShowing;
        public Dialog(Context context) => context.Dialogs.Add(this);
        public void SetMessage(string message) => Message = message;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public virtual void Show() { IsShowing = true; Console.WriteLine(Message); }
        public void Dismiss() => IsShowing = false;
    }

    public class ProgressDialog : Dialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate;
    }

    public class AlertDialog : Dialog
    {
        string title, positiveText, negativeText;
        Action positive, negative;
        AlertDialog(Context context) : base(context) { }
        public override void Show() { Console.Write(title + ": "); base.Show(); Console.WriteLine($"[{positiveText}] [{negativeText}]"); }
        public void Click(bool positiveButton) { Dismiss(); (positiveButton ? positive : negative)(); }

        /// <summary>
        /// In Android, Builder is a separate class whose setters return the builder and whose Show
        /// creates and shows an AlertDialog; here the builder is itself the dialog that gets shown.
        /// </summary>
        public class Builder : AlertDialog
        {
            public Builder(Context context) : base(context) { }
            public void SetTitle(string title) => this.title = title;
            public void SetPositiveButton(string text, Action handler) => (positiveText, positive) = (text, handler);
            public void SetNegativeButton(string text, Action handler) => (negativeText, negative) = (text, handler);
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public readonly Resources Resources = new Resources();
        public readonly List<Dialog> Dialogs = new List<Dialog>();
    }

    public class Resources
    {
        FieldInfo Field(int id) => typeof(Resources).Assembly.GetTypes().Where(t => t.DeclaringType?.Name == "Resource").SelectMany(t => t.GetFields()).Single(f => (int)f.GetValue(null) == id);
        public string GetResourceEntryName(int id) => Field(id).Name;

        public string GetPath(int id)
        {
            var field = Field(id);
            return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", field.DeclaringType.Name.ToLower()), field.Name + ".*").Single();
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        /// <summary>
        /// The action is dropped here, though Android's Intent keeps it.
        /// </summary>
        public Intent(string action, Android.Net.Uri data) => Data = data;
        public readonly Android.Net.Uri Data;
    }
}

namespace Android.Content.PM
{
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    public enum Permission { }
    public enum ScreenOrientation { }
}

namespace Android.Graphics
{
    public class Bitmap { public byte[] Data; }

    public static class BitmapFactory { public static Bitmap DecodeResource(Resources res, int id) => new Bitmap { Data = File.ReadAllBytes(res.GetPath(id)) }; }
}

namespace Android.Net
{
    public class Uri
    {
        string text;
        public static Uri Parse(string uriString) => new Uri { text = uriString };
        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Views
{
    public enum Keycode { Back = 4 }
    public enum StatusBarVisibility { }
    public enum SystemUiFlags { LowProfile = 1, HideNavigation = 2, Fullscreen = 4, Immersive = 2048 }
    public class KeyEvent { }

    public class View { public StatusBarVisibility SystemUiVisibility; }

    public class Window { public View DecorView { get; } = new Android.Widget.FrameLayout(); }
}

namespace Android.Widget
{
    public class FrameLayout : View
    {
        public readonly List<View> Children = new List<View>();
        /// <summary>
        /// The layout parameters are ignored here, while Android's FrameLayout sizes the child by
        /// them.
        /// </summary>
        public void AddView(View child, LayoutParams layoutParams) => Children.Add(child);
        public void RemoveView(View view) => Children.Remove(view);

        public class LayoutParams { public const int MatchParent = -1; public LayoutParams(int width, int height) { } }
    }
}

namespace Android.Webkit
{
    public enum ClientError { UnsupportedScheme = -10 }

    public class WebSettings
    {
        public enum RenderPriority { High }
        public bool JavaScriptEnabled, AllowFileAccess, DomStorageEnabled, LoadWithOverviewMode, JavaScriptCanOpenWindowsAutomatically, BuiltInZoomControls, SaveFormData;
        public void SetAppCacheEnabled(bool flag) { }
        public void SetRenderPriority(RenderPriority priority) { }
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient
    {
        public interface ICustomViewCallback { void OnCustomViewHidden(); }

        public virtual Bitmap DefaultVideoPoster => null;
        public virtual void OnShowCustomView(View view, ICustomViewCallback callback) { }
        public virtual void OnHideCustomView() { }
    }

    public class FullScreenVideo : View, WebChromeClient.ICustomViewCallback
    {
        public bool Hidden;
        public void OnCustomViewHidden() => Hidden = true;
    }

    public class WebView : View
    {
        readonly List<string> history = new List<string>();
        int index = -1;
        string loading;
        WebViewClient client;
        WebChromeClient chrome;
        FullScreenVideo video;
        public readonly WebSettings Settings = new WebSettings();
        public bool HorizontalScrollBarEnabled;
        public Bitmap VideoPoster;
        /// <summary>
        /// This throws before the first LoadUrl, where Android's WebView returns null.
        /// </summary>
        public string Url => history[index];
        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public void SetWebChromeClient(WebChromeClient client) => chrome = client;
        public bool CanGoBack() => index > 0;
        /// <summary>
        /// There is no CanGoBack check: at the first entry the index drops to -1, while Android's
        /// GoBack leaves the page as it is.
        /// </summary>
        public void GoBack() { index--; Reload(); }
        public void Reload() => client.OnPageStarted(this, loading = Url, null);

        public void LoadUrl(string url)
        {
            history.RemoveRange(++index, history.Count - index);
            history.Add(url);
            Reload();
        }

        public void Tap(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, url))
            {
                LoadUrl(url);
            }
        }

        public void FinishLoad()
        {
            var url = loading;
            loading = null;
            if (url == null)
            {
                return;
            }
            // Every scheme except http and https fails here, data URLs included, which Android's
            // WebView loads.
            var failed = !url.StartsWith("http://") && !url.StartsWith("https://");
            if (failed)
            {
                client.OnReceivedError(this, ClientError.UnsupportedScheme, "unsupported scheme", url);
            }
            client.OnPageFinished(this, url);
            Console.WriteLine((failed ? "Failed: " : "Page: ") + url);
        }

        public FullScreenVideo ShowVideo()
        {
            video = new FullScreenVideo();
            chrome.OnShowCustomView(video, video);
            VideoPoster = chrome.DefaultVideoPoster;
            return video;
        }

        public void HideVideo()
        {
            if (video != null)
            {
                video = null;
                chrome.OnHideCustomView();
            }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : View
    {
        IOnRefreshListener listener;
        public bool Refreshing;
        public int[] ColorScheme;
        public void SetOnRefreshListener(IOnRefreshListener listener) => this.listener = listener;
        public void SetColorScheme(params int[] colors) => ColorScheme = colors;
        public void Pull() { Refreshing = true; listener.OnRefresh(); }

        public interface IOnRefreshListener { void OnRefresh(); }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity { }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Both do nothing here, whereas Xamarin.Essentials keeps the activity in Init and
        /// completes pending permission requests in OnRequestPermissionsResult.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}
