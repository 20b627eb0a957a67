// Stands in for Microsoft's WebView2 core, whose browser runtime runs only on Windows. It starts
// Debian's headless chromium and drives its page over the DevTools protocol.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class WebView2RuntimeNotFoundException : Exception
    {
        public WebView2RuntimeNotFoundException(string message) : base(message)
        {
        }
    }

    public class CoreWebView2Environment
    {
        /// <summary>
        /// The browser is chromium in the folder that WEBVIEW2_BROWSER_EXECUTABLE_FOLDER names,
        /// else in /usr/bin.
        /// </summary>
        internal static string BrowserPath(string browserExecutableFolder = null)
        {
            string folder = browserExecutableFolder ?? Environment.GetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER") ?? "/usr/bin";
            return Path.Combine(folder, "chromium");
        }

        /// <summary>
        /// The version returned is chromium's own, matched from its --version output, whereas
        /// WebView2 reports the version of the installed WebView2 Runtime.
        /// </summary>
        public static string GetAvailableBrowserVersionString(string browserExecutableFolder = null)
        {
            string browser = BrowserPath(browserExecutableFolder);
            if (!File.Exists(browser))
            {
                throw new WebView2RuntimeNotFoundException("No browser at " + browser);
            }
            var info = new ProcessStartInfo(browser, "--version") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(info))
            {
                return Regex.Match(process.StandardOutput.ReadToEnd(), @"\d+(\.\d+)+").Value;
            }
        }
    }

    public class CoreWebView2
    {
        // Page script reaches host objects through this binding; see HostScript.
        private const string Binding = "__webview2";
        private const string HostScript = @"(() => {
            const waiting = {};
            let last = 0;
            const send = message => window.__webview2(JSON.stringify(message));
            window.__webview2Reply = (id, ok, value) => {
                waiting[id][ok ? 0 : 1](ok ? value : new Error(value));
                delete waiting[id];
            };
            const hostObject = name => new Proxy({}, { get: (target, method) => (...args) =>
                new Promise((resolve, reject) => {
                    waiting[++last] = [resolve, reject];
                    send({ id: last, name: name, method: method, args: args });
                }) });
            window.chrome = window.chrome || {};
            window.chrome.webview = { hostObjects: new Proxy({}, { get: (target, name) => hostObject(name) }) };
            window.close = () => send({ close: true });
        })();";

        private readonly ClientWebSocket socket = new ClientWebSocket();
        private readonly SemaphoreSlim sending = new SemaphoreSlim(1);
        private readonly ConcurrentDictionary<int, TaskCompletionSource<JObject>> answers = new ConcurrentDictionary<int, TaskCompletionSource<JObject>>();
        private readonly Dictionary<string, object> hostObjects = new Dictionary<string, object>();
        // Host-object calls and events run here: in the program, its UI thread.
        private readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        private int lastId;

        // After each load and each host-object call, so the control can show the page.
        internal event Action Changed;

        public event EventHandler<object> WindowCloseRequested;

        internal static async Task<CoreWebView2> StartAsync(int width, int height)
        {
            var core = new CoreWebView2();
            string profile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(profile);
            // A shell keeps watch so that the browser ends when the program ends, however it ends,
            // and takes its profile with it.
            string watch = string.Format("'{0}' --headless --no-sandbox --disable-gpu --no-first-run --disable-background-networking --disable-component-update --disable-sync --remote-debugging-port=0 --user-data-dir='{1}' about:blank & "
                + "while kill -0 $! {2}; do sleep 1; done 2>/dev/null; kill $!; sleep 1; rm -rf '{1}'", CoreWebView2Environment.BrowserPath(), profile, Process.GetCurrentProcess().Id);
            var info = new ProcessStartInfo("/bin/sh", "-c \"" + watch + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            var browser = Process.Start(info);
            // The browser's own log is read and dropped so that a full pipe cannot stall it.
            browser.BeginOutputReadLine();
            browser.BeginErrorReadLine();

            string portFile = Path.Combine(profile, "DevToolsActivePort");
            string[] lines = new string[0];
            while (lines.Length < 2)
            {
                await Task.Delay(50);
                if (browser.HasExited)
                {
                    throw new WebView2RuntimeNotFoundException("The browser exited with " + browser.ExitCode);
                }
                lines = File.Exists(portFile) ? File.ReadAllLines(portFile) : lines;
            }
            var targets = JArray.Parse(await new WebClient().DownloadStringTaskAsync("http://127.0.0.1:" + lines[0] + "/json/list"));
            var page = targets.First(target => (string)target["type"] == "page");

            await core.socket.ConnectAsync(new Uri((string)page["webSocketDebuggerUrl"]), CancellationToken.None);
            _ = Task.Run(core.Receive);
            await core.Call("Page.enable", new { });
            await core.Call("Runtime.enable", new { });
            await core.Call("Runtime.addBinding", new { name = Binding });
            await core.Call("Page.addScriptToEvaluateOnNewDocument", new { source = HostScript });
            if (width > 0 && height > 0)
            {
                await core.Call("Emulation.setDeviceMetricsOverride", new { width, height, deviceScaleFactor = 1, mobile = false });
            }
            return core;
        }

        /// <summary>
        /// Page.navigate is sent without awaiting, and no NavigationStarting or NavigationCompleted
        /// event is raised, unlike in WebView2; only the internal Changed event follows a page
        /// load.
        /// </summary>
        public void Navigate(string uri)
        {
            Call("Page.navigate", new { url = uri });
        }

        /// <summary>
        /// Any object is accepted, and its public methods are later found by name through
        /// reflection; WebView2 takes only COM-visible objects here.
        /// </summary>
        public void AddHostObjectToScript(string name, object rawObject)
        {
            hostObjects[name] = rawObject;
        }

        internal Task<string> Call(string methodName, object parameters)
        {
            return CallDevToolsProtocolMethodAsync(methodName, JsonConvert.SerializeObject(parameters));
        }

        /// <summary>
        /// Returns the protocol's result object as JSON; a protocol error throws.
        /// </summary>
        public async Task<string> CallDevToolsProtocolMethodAsync(string methodName, string parametersAsJson)
        {
            int id = Interlocked.Increment(ref lastId);
            var answer = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
            answers[id] = answer;
            string message = "{\"id\":" + id + ",\"method\":" + JsonConvert.ToString(methodName) + ",\"params\":" + parametersAsJson + "}";
            await sending.WaitAsync();
            try
            {
                await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally
            {
                sending.Release();
            }
            JObject response = await answer.Task;
            if (response["error"] != null)
            {
                throw new InvalidOperationException(methodName + ": " + response["error"]["message"]);
            }
            return response["result"].ToString(Formatting.None);
        }

        private static JObject Parse(string json)
        {
            // Strings that look like dates stay strings.
            return JObject.Load(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
        }

        private async Task Receive()
        {
            var buffer = new byte[1 << 16];
            var message = new MemoryStream();
            try
            {
                while (true)
                {
                    var received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    message.Write(buffer, 0, received.Count);
                    if (!received.EndOfMessage)
                    {
                        continue;
                    }
                    JObject json = Parse(Encoding.UTF8.GetString(message.ToArray()));
                    message.SetLength(0);
                    TaskCompletionSource<JObject> answer;
                    if (json["id"] != null && answers.TryRemove((int)json["id"], out answer))
                    {
                        answer.SetResult(json);
                    }
                    else if ((string)json["method"] == "Runtime.bindingCalled" && (string)json["params"]["name"] == Binding)
                    {
                        JObject call = Parse((string)json["params"]["payload"]);
                        context.Post(state => Invoke(call), null);
                    }
                    else if ((string)json["method"] == "Page.loadEventFired")
                    {
                        context.Post(state => Changed?.Invoke(), null);
                    }
                }
            }
            catch (Exception)
            {
                // The browser has gone: the program is ending.
            }
        }

        // Calls the host object's method and settles the page's promise with its result.
        private async void Invoke(JObject call)
        {
            if (call["close"] != null)
            {
                WindowCloseRequested?.Invoke(this, null);
                return;
            }
            bool ok = true;
            object value;
            try
            {
                object target = hostObjects[(string)call["name"]];
                MethodInfo method = target.GetType().GetMethod((string)call["method"]);
                JArray args = (JArray)call["args"];
                // Arguments from script are converted by Json.NET to each parameter's type in
                // order, rather than marshalled through COM as in WebView2.
                value = method.Invoke(target, method.GetParameters().Select((parameter, i) => args[i].ToObject(parameter.ParameterType)).ToArray());
                var task = value as Task;
                if (task != null)
                {
                    await task;
                    value = task.GetType().GetProperty("Result")?.GetValue(task);
                }
            }
            catch (Exception e)
            {
                ok = false;
                value = (e is TargetInvocationException ? e.InnerException : e).Message;
            }
            string reply = string.Format("window.__webview2Reply({0}, {1}, {2})", call["id"], ok ? "true" : "false", JsonConvert.SerializeObject(value));
            await Call("Runtime.evaluate", new { expression = reply });
            Changed?.Invoke();
        }
    }
}
