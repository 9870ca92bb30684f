/*
 * Exercises the main activity through the Android stubs. Each test launches it, then drives the
 * web view, the refresher, the Back key and the dialogs by hand. It then checks the URL, settings,
 * dialogs and window state that result. Page loads never end on their own, so a test calls
 * WebView.FinishLoad wherever a load must complete before the next step.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Xunit;

namespace BM_English
{
    public class MainActivityTests
    {
        const string Portal = "https://www.course-portal.example";
        const string Lessons = Portal + "/lessons";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with a freshly launched
        /// activity whose portal load has begun but not finished.
        /// </summary>
        readonly Activity activity = Activity.Launch();
        WebView WebView => activity.FindViewById<WebView>(Resource.Id.webView2);
        SwipeRefreshLayout Refresher => activity.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefresher);

        /// <summary>
        /// Sending both halves of the key press keeps the test valid whether the activity handles
        /// Back in OnKeyDown or in OnKeyUp.
        /// </summary>
        void PressBack()
        {
            activity.OnKeyDown(Keycode.Back, null);
            activity.OnKeyUp(Keycode.Back, null);
        }

        [Fact]
        public void LaunchShowsThePortalWithJavaScriptAndTheRefresherColours()
        {
            Assert.Equal(Portal, WebView.Url);
            Assert.True(WebView.Settings.JavaScriptEnabled);
            Assert.Equal(new[] { Resource.Color.red, Resource.Color.encaf_green, Resource.Color.grey, Resource.Color.blue }, Refresher.ColorScheme);
        }

        [Fact]
        public void LinksStayInTheWebViewWhileTeachableGoesToAnotherApp()
        {
            var output = new StringWriter();
            // This redirect is process-wide; it captures the line that the stub's StartActivity
            // prints.
            Console.SetOut(output);
            WebView.Tap(Lessons);
            WebView.Tap("https://teachable.com/courses/1");
            Assert.Contains("another app: https://teachable.com/courses/1", output.ToString());
            // The handed-off link starts no load, so the history still ends at Lessons.
            Assert.Equal(Lessons, WebView.Url);
        }

        [Fact]
        public void BackWalksTheHistoryThenAsksBeforeExiting()
        {
            WebView.Tap(Lessons);
            PressBack();
            Assert.Equal(Portal, WebView.Url);
            Assert.Empty(activity.Dialogs.OfType<AlertDialog>());
            PressBack();
            // At the portal the web view cannot go back, so this second press must raise exactly
            // one exit alert.
            var alert = Assert.Single(activity.Dialogs.OfType<AlertDialog>());
            Assert.Equal("Are you sure you want to exit?", alert.Message);
            alert.Click(false);
            Assert.False(activity.IsFinishing);
            PressBack();
            // Last picks the newest alert, because every dialog built stays in Dialogs.
            activity.Dialogs.OfType<AlertDialog>().Last().Click(true);
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public void PageLoadsShowPleaseWaitButAPulledReloadDoesNot()
        {
            var progress = Assert.Single(activity.Dialogs.OfType<ProgressDialog>());
            WebView.FinishLoad();
            WebView.Tap(Lessons);
            Assert.True(progress.IsShowing);
            WebView.FinishLoad();
            Refresher.Pull();
            // A pulled reload must clear Refreshing and show no progress, even before its load
            // finishes.
            Assert.False(Refresher.Refreshing || progress.IsShowing);
            WebView.FinishLoad();
            WebView.Tap("htp:/bad");
            Assert.True(progress.IsShowing);
            // The bad scheme fails in FinishLoad, so this checks that the error path clears both
            // the refresher and the progress dialog.
            Refresher.Refreshing = true;
            WebView.FinishLoad();
            Assert.False(Refresher.Refreshing || progress.IsShowing);
        }

        [Fact]
        public void AVideoGoesFullScreenReplacesAnotherAndLeaves()
        {
            var decorView = (FrameLayout)activity.Window.DecorView;
            decorView.SystemUiVisibility = (StatusBarVisibility)0x10;
            activity.RequestedOrientation = (ScreenOrientation)1;
            var first = WebView.ShowVideo();
            // 0x817 is Immersive 0x800, plus the preset 0x10, plus Fullscreen 4, HideNavigation 2
            // and LowProfile 1.
            Assert.Equal(0x817, (int)decorView.SystemUiVisibility);
            Assert.NotNull(WebView.VideoPoster);
            var second = WebView.ShowVideo();
            Assert.True(first.Hidden);
            Assert.Same(second, Assert.Single(decorView.Children));
            activity.RequestedOrientation = (ScreenOrientation)0;
            WebView.HideVideo();
            Assert.Empty(decorView.Children);
            Assert.Equal(0x10, (int)decorView.SystemUiVisibility);
            // Hiding the video restores the orientation saved when the first video was shown, not
            // the value set in between.
            Assert.Equal((ScreenOrientation)1, activity.RequestedOrientation);
            Assert.True(second.Hidden);
        }
    }
}
