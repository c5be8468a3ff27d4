/*
 * Each test runs Folio in a real WinForms message loop while a timer closes any other form that
 * opens, appending its title to boxes, and ends the loop once a box was seen or after 100 ticks.
 * xUnit makes a new instance per test, so each run gets its own Folio and temporary data home.
 * After the loop, the test inspects the form's sizes and the stub CoreWebView2's settings, its
 * permission and pop-up handlers, and where navigations leave Source.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

public class FolioTests
{
    private const string Home = "https://study-notes.example/workspace";
    /// <summary>
    /// A file written at this path blocks the creation of any folder under it.
    /// </summary>
    private readonly string dataHome = Path.GetTempPath() + Guid.NewGuid();
    private readonly Folio folio = new Folio();
    private string boxes = "";
    private CoreWebView2 page;

    // Runs Folio as Main does, closing its message boxes.
    private void Run() {
        var web = (WebView2)folio.Controls[0];
        int ticks = 0;
        var timer = new Timer { Enabled = true };
        timer.Tick += (s, e) => {
            // The newest open form is treated as a message box whenever it is not Folio.
            Form box = Application.OpenForms[Application.OpenForms.Count - 1];
            if (box != folio) {
                boxes += box.Text;
                box.Close();
            } else if (boxes != "" || ++ticks == 100) {
                folio.Close();
            }
        };
        // This must be set before Run, since SetsUpTheBrowser expects BrowserData to be created
        // under dataHome.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        Application.Run(folio);
        timer.Dispose();
        page = web.CoreWebView2;
        Assert.Equal(folio.ClientSize, web.Size);
    }

    [Fact]
    public void Starts() {
        Run();
        Assert.Equal("Folio", folio.Text);
        Assert.Equal(new Size(1280, 850), folio.Size);
        Assert.Equal(new Size(720, 520), folio.MinimumSize);
    }

    [Fact]
    public void SetsUpTheBrowser() {
        Run();
        Assert.True(Directory.Exists(dataHome + "/Folio/BrowserData"));
        Assert.False(page.Settings.IsWebMessageEnabled || page.Settings.AreHostObjectsAllowed);
    }

    [Fact]
    public void DeniesPermissions() {
        Run();
        Assert.Equal(CoreWebView2PermissionState.Deny, page.RequestPermission().State);
    }

    [Fact]
    public void KeepsPopUpsOutOfTheApp() {
        Run();
        Assert.True(page.RequestNewWindow("http://x/").Handled);
        Assert.Throws<Win32Exception>(() => page.RequestNewWindow(Home));
    }

    [Fact]
    public void CancelsAllButHttpsNavigations() {
        Run();
        // The three addresses are plain http, one with no scheme and one that cannot be parsed.
        // The stub sets Source only for navigations that are not cancelled, so Source still equal
        // to Home shows that all three were cancelled.
        Array.ForEach(new[] { "http://x/", "x", "https://[" }, page.Navigate);
        Assert.Equal(Home, page.Source);
    }

    [Fact]
    public void OpensTheWorkspaceOffline() {
        Run();
        Assert.Equal(Home, page.Source);
        // The stub's request to Home fails offline, so exactly one box titled Folio is expected.
        Assert.Equal("Folio", boxes);
    }

    [Fact]
    public void CannotStartWithoutItsDataFolder() {
        File.WriteAllText(dataHome, "");
        Run();
        Assert.Equal("Folio could not start", boxes);
    }
}
