/*
 * Tests the WebView front end against a headless browser: Screenshot's diagram rendering, a full
 * hidden run of the program, and Helper's runtime check, process runner and installer launcher.
 * The browser tests run their bodies on one shared STA thread that pumps Windows Forms messages.
 * This is needed because CoreWebView2 posts host-object calls and load events to the
 * synchronization context that is current when it is created, and that happens inside LoadLocal on
 * this thread. Each body builds a fresh Screenshot and polls until its page is ready before it
 * renders.
 */
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Welsano.OneMark.Public;
using Welsano.OneMark.WebView;
using Xunit;

namespace Welsano.OneMark.Tests
{
    public class WebViewTests
    {
        /// <summary>
        /// CodeBase is a URI, so LocalPath turns it into a file path; the program's exe and the
        /// fake installer are both looked up in this folder.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(Screenshot).Assembly.CodeBase).LocalPath);

        // One UI thread whose messages Application.Run pumps, as in the program: the browser's calls
        // come back through it.
        private static readonly SynchronizationContext Ui = StartUiThread();

        private static SynchronizationContext StartUiThread()
        {
            var context = new TaskCompletionSource<SynchronizationContext>();
            var thread = new Thread(() =>
            {
                // The test host drops a thread's unhandled exception, so one that keeps the UI from
                // starting, such as an X display that can't be opened, fails the tests here instead
                // of leaving them waiting.
                try
                {
                    context.SetResult(new WindowsFormsSynchronizationContext());
                }
                catch (Exception e)
                {
                    context.SetException(e);
                    return;
                }
                // Application.Run with no form pumps messages until the process ends; the
                // background flag keeps this thread from holding the test host open.
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks until the thread has made its context or failed; a failure is rethrown here
            // and, since this runs in a static initializer, surfaces as a
            // TypeInitializationException in every test of the class.
            return context.Task.Result;
        }

        // A broken job fails within a minute instead of hanging.
        private static async Task RunOnUiThread(Func<Task> body)
        {
            var done = new TaskCompletionSource<bool>();
            Ui.Post(async state =>
            {
                try
                {
                    await body();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            // If the 60000 ms delay finishes first, Assert.Same fails; otherwise awaiting
            // done.Task rethrows any exception the body raised.
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(60000)));
            await done.Task;
        }

        // A Screenshot as Form1 makes it, once its page has loaded.
        private static async Task<Screenshot> LoadLocal()
        {
            var wv2 = new WebView2();
            var shot = new Screenshot(wv2);
            shot.LoadLocal();
            // Screenshot.LoadLocal is async void and cannot be awaited, so this polls every 100
            // ms. It waits first for the core to exist, then for the page to report render defined
            // and loading complete; true.Equals treats a null or non-boolean result as not ready.
            while (wv2.CoreWebView2 == null || !true.Equals(await new WebView2DevTools(wv2.CoreWebView2).EvaluateAsync("typeof render == 'function' && document.readyState == 'complete'")))
            {
                await Task.Delay(100);
            }
            return shot;
        }

        [Theory]
        [InlineData("sequence", "Alice->Bob: Hello")]
        [InlineData("flow", "st=>start: Go\ne=>end: Stop\nst->e")]
        [InlineData("mermaid", "graph LR\n  A --> B")]
        public Task EachKindRendersToPng(string type, string source)
        {
            return RunOnUiThread(async () =>
            {
                Screenshot shot = await LoadLocal();
                byte[] png = Convert.FromBase64String((string)await shot.RenderDiagram(source, type));
                // A PNG file starts with byte 0x89 followed by "PNG".
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            });
        }

        [Fact]
        public Task RejectedSourceThrows()
        {
            return RunOnUiThread(async () =>
            {
                Screenshot shot = await LoadLocal();
                // The page must turn this malformed mermaid source into an
                // InvalidOperationException for the caller rather than an image.
                await Assert.ThrowsAsync<InvalidOperationException>(() => shot.RenderDiagram("graph ??? -->", "mermaid"));
            });
        }

        [Fact]
        public void HiddenRunWritesEachDefinitionAndExits()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "defs.json"), "[{\"name\":\"one\",\"type\":\"sequence\",\"source\":\"A->B: hi\"},{\"name\":\"two\",\"type\":\"mermaid\",\"source\":\"graph LR\\n A-->B\"}]");
            // The working directory is dir, so the relative defs.json resolves there and the PNGs
            // named one and two are expected there too.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "WelsanoOneMark.exe") + "\" defs.json") { UseShellExecute = false, WorkingDirectory = dir };
            using (var program = Process.Start(info))
            {
                // WaitForExit returns false if the program is still running after a minute; the
                // directory is removed only when every assertion passes.
                Assert.True(program.WaitForExit(60000));
            }
            Assert.True(File.Exists(Path.Combine(dir, "one.png")));
            Assert.True(File.Exists(Path.Combine(dir, "two.png")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NotInstalledWithoutBrowser()
        {
            // The temp folder holds no chromium, so the runtime check must fail; the variable is
            // cleared afterwards so later tests find the browser in /usr/bin again.
            Environment.SetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER", Path.GetTempPath());
            try
            {
                Assert.False(Helper.IsInstalled());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER", null);
            }
        }

        [Fact]
        public void ExecSyncReturnsExitCodeAndOutput()
        {
            var output = new List<string>();
            Assert.Equal(3, Helper.ExecSync("/bin/sh", "-c \"echo one; echo two; exit 3\"", output: output));
            // Null entries in the collected output are dropped before the comparison.
            Assert.Equal(new[] { "one", "two" }, output.Where(line => line != null));
        }

        [Fact]
        public async Task InstallAsyncReturnsInstallerExitCode()
        {
            string installer = Path.Combine(Bin, "webview2.exe");
            // A two-line shell script posing as the installer exits with 5, which InstallAsync
            // must pass back unchanged.
            File.WriteAllText(installer, "#!/bin/sh\nexit 5\n");
            Helper.ExecSync("chmod", "+x \"" + installer + "\"");
            try
            {
                Assert.Equal(5, await Helper.InstallAsync());
            }
            finally
            {
                File.Delete(installer);
            }
        }
    }
}
