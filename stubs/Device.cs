// Stand-in for the phone: launches the app and gives it a gesture a line; after each, a page load finishes.
using System;
using System.Linq;
using Android.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;

public static class Device
{
    public static void Main()
    {
        var activity = Activity.Launch();
        var webView = activity.Views.OfType<WebView>().Single();
        for (var line = ""; line != null && !activity.IsFinishing; line = Console.ReadLine())
        {
            if (line == "back" && !activity.Dialogs.Any(d => d.IsShowing))
            {
                activity.OnKeyDown(Keycode.Back, null);
                activity.OnKeyUp(Keycode.Back, null);
            }
            else if (line == "ok" || line == "cancel")
            {
                activity.Dialogs.OfType<AlertDialog>().LastOrDefault(d => d.IsShowing)?.Click(line == "ok");
            }
            else if (line == "pull")
            {
                activity.Views.OfType<SwipeRefreshLayout>().Single().Pull();
            }
            else if (line.StartsWith("tap "))
            {
                webView.Tap(line.Substring(4));
            }
            else if (line == "video")
            {
                webView.ShowVideo();
            }
            else if (line == "video-end")
            {
                webView.HideVideo();
            }
            if (line.StartsWith("video"))
            {
                Console.WriteLine("System UI flags: " + (int)activity.Window.DecorView.SystemUiVisibility);
            }
            webView.FinishLoad();
        }
        Console.WriteLine("The app has closed.");
    }
}
