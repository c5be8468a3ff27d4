/*
 * Runs one resizable window filled by an embedded WebView2 browser aimed at a fixed HTTPS start
 * page. Browser setup waits for the form's Load event. There, an environment with a per-user data
 * folder is created, the control is initialized with it, and only then are settings and handlers
 * applied, because CoreWebView2 is null before initialization. Any setup exception ends in a
 * message box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

internal class Folio : Form
{
    private const string Home = "https://study-notes.example/workspace";
    private readonly Microsoft.Web.WebView2.WinForms.WebView2 web = new Microsoft.Web.WebView2.WinForms.WebView2();

    [STAThread]
    private static void Main() {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new Folio());
    }

    public Folio() {
        Text = "Folio";
        Width = 1280;
        Height = 850;
        MinimumSize = new Size(720, 520);
        web.Dock = DockStyle.Fill;
        Controls.Add(web);
        Load += async (sender, args) => {
            // Keeping the profile under the user's local application data lets cookies and cached
            // pages persist between runs.
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Folio", "BrowserData");
            try {
                // A null browser folder uses the installed runtime; creation throws when none
                // exists, which lands in the catch below.
                var environment = await CoreWebView2Environment.CreateAsync(null, root);
                await web.EnsureCoreWebView2Async(environment);
                web.CoreWebView2.Settings.IsWebMessageEnabled = false;
                web.CoreWebView2.Settings.AreHostObjectsAllowed = false;
                web.CoreWebView2.PermissionRequested += (s, e) => e.State = CoreWebView2PermissionState.Deny;
                web.CoreWebView2.NewWindowRequested += (s, e) => {
                    // Handled is set before the check, so no pop-up opens inside the app even when
                    // the link is not HTTPS.
                    e.Handled = true;
                    Uri external;
                    if (Uri.TryCreate(e.Uri, UriKind.Absolute, out external) && external.Scheme == Uri.UriSchemeHttps) {
                        Process.Start(new ProcessStartInfo(e.Uri) { UseShellExecute = true });
                    }
                };
                web.CoreWebView2.NavigationStarting += (s, e) => {
                    Uri navigation;
                    // Relative or malformed URIs fail TryCreate and are cancelled too, as are http
                    // or file schemes.
                    if (!Uri.TryCreate(e.Uri, UriKind.Absolute, out navigation) || navigation.Scheme != Uri.UriSchemeHttps) {
                        e.Cancel = true;
                    }
                };
                web.CoreWebView2.NavigationCompleted += (s, e) => {
                    if (!e.IsSuccess && e.WebErrorStatus != CoreWebView2WebErrorStatus.OperationCanceled) {
                        MessageBox.Show("Folio could not load. Connect to the internet for your first sign-in. After the workspace is cached, your notes are available offline.", "Folio");
                    }
                };
                // Assigning Source last sends the first navigation through the handlers above.
                web.Source = new Uri(Home);
            } catch (Exception error) {
                MessageBox.Show("Folio requires Microsoft Edge WebView2 Runtime and .NET Framework 4.8. Install WebView2 from Microsoft's website, then reopen Folio.\n\n" + error.Message, "Folio could not start");
            }
        };
    }
}
