// A WebView2 stand-in, compiled only off Windows: it renders nothing.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2PermissionState { Default, Deny }

    public enum CoreWebView2WebErrorStatus { Unknown, OperationCanceled }

    public class CoreWebView2Environment
    {
        /// <summary>
        /// The browser folder argument is ignored, unlike WebView2, which looks for its runtime
        /// there.
        /// </summary>
        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder, string userDataFolder) {
            Directory.CreateDirectory(userDataFolder);
            return Task.FromResult(new CoreWebView2Environment());
        }
    }

    public class CoreWebView2Settings { public bool IsWebMessageEnabled { get; set; } = true; public bool AreHostObjectsAllowed { get; set; } = true; }

    public class CoreWebView2PermissionRequestedEventArgs { public CoreWebView2PermissionState State { get; set; } }

    public class CoreWebView2NewWindowRequestedEventArgs { public string Uri { get; set; } public bool Handled { get; set; } }

    public class CoreWebView2NavigationStartingEventArgs { public string Uri { get; set; } public bool Cancel { get; set; } }

    public class CoreWebView2NavigationCompletedEventArgs { public bool IsSuccess { get; set; } public CoreWebView2WebErrorStatus WebErrorStatus { get; set; } }

    public class CoreWebView2
    {
        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
        public string Source { get; private set; }
        public event EventHandler<CoreWebView2PermissionRequestedEventArgs> PermissionRequested;
        public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;
        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public async void Navigate(string uri) {
            var completed = new CoreWebView2NavigationCompletedEventArgs();
            if (Raise(NavigationStarting, new CoreWebView2NavigationStartingEventArgs { Uri = uri }).Cancel) {
                completed.WebErrorStatus = CoreWebView2WebErrorStatus.OperationCanceled;
            } else try {
                Source = uri;
                (await WebRequest.Create(uri).GetResponseAsync()).Close();
                completed.IsSuccess = true;
            } catch (WebException) {
            }
            Raise(NavigationCompleted, completed);
        }

        /// <summary>
        /// RequestPermission and RequestNewWindow do not exist in WebView2, where the control
        /// raises these events itself when a page asks.
        /// </summary>
        public CoreWebView2PermissionRequestedEventArgs RequestPermission() => Raise(PermissionRequested, new CoreWebView2PermissionRequestedEventArgs());

        public CoreWebView2NewWindowRequestedEventArgs RequestNewWindow(string uri) => Raise(NewWindowRequested, new CoreWebView2NewWindowRequestedEventArgs { Uri = uri });

        private T Raise<T>(EventHandler<T> handler, T args) {
            handler?.Invoke(this, args);
            return args;
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    using Microsoft.Web.WebView2.Core;

    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public Uri Source { set { CoreWebView2.Navigate(value.AbsoluteUri); } }

        /// <summary>
        /// The environment argument is ignored and no browser process starts, unlike WebView2.
        /// </summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment) {
            CoreWebView2 = new CoreWebView2();
            return Task.CompletedTask;
        }
    }
}
