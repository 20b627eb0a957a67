using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Welsano.OneMark.Public;

namespace Welsano.OneMark.WebView
{
    /// <summary>
    /// Loads the local diagram page into a WebView2 control and captures what it draws as PNG.
    /// </summary>
    public class Screenshot
    {
        private readonly WebView2 wv2;

        /// <summary>
        /// When set, each captured image is also written as name.png into the current directory.
        /// </summary>
        public bool DumpImage;

        public Screenshot(WebView2 wv2)
        {
            this.wv2 = wv2;
        }

        // The hidden run's control is never shown.
        public Screenshot() : this(new WebView2())
        {
        }

        public async void LoadLocal()
        {
            await wv2.EnsureCoreWebView2Async();
            wv2.CoreWebView2.AddHostObjectToScript("bridge", new Bridge(this));
            wv2.CoreWebView2.WindowCloseRequested += (sender, e) => Application.Exit();
            // The page lies beside the exe, like Helper's installer.
            wv2.CoreWebView2.Navigate(new Uri(Path.Combine(Helper.AssemblyDir, "index.html")).AbsoluteUri);
        }

        /// <summary>
        /// Draws the source in the page and returns what the page's render returns: the captured
        /// PNG as base64. The image is named after the type.
        /// </summary>
        public Task<object> RenderDiagram(string source, string type)
        {
            string call = string.Format("render({0}, {1}, {0})", JsonConvert.SerializeObject(type), JsonConvert.SerializeObject(source));
            return new WebView2DevTools(wv2.CoreWebView2).EvaluateAsync(call);
        }

        /// <summary>
        /// args is JSON {name, x, y, width, height} from the page: the rectangle to capture.
        /// </summary>
        public async Task<string> HandleRequest(string args)
        {
            JObject request = JObject.Parse(args);
            string parameters = JsonConvert.SerializeObject(new
            {
                format = "png",
                captureBeyondViewport = true,
                clip = new { x = request["x"], y = request["y"], width = request["width"], height = request["height"], scale = 1 },
            });
            string result = await wv2.CoreWebView2.CallDevToolsProtocolMethodAsync("Page.captureScreenshot", parameters);
            string data = (string)JObject.Parse(result)["data"];
            if (DumpImage)
            {
                File.WriteAllBytes((string)request["name"] + ".png", Convert.FromBase64String(data));
            }
            return data;
        }

        /// <summary>
        /// The definitions file that the program's first argument names; "[]" without one.
        /// </summary>
        public Task<string> LoadDefs()
        {
            return Task.FromResult(Program.Args.Length > 0 ? File.ReadAllText(Program.Args[0]) : "[]");
        }

        public void PrintError(Exception e, bool capture)
        {
            Console.Error.WriteLine("[{0}]{1}", capture ? "capture" : "prepare", e.Message);
        }
    }
}
