// Stands in for Microsoft's WebView2 WinForms control, whose browser runtime runs only on Windows.
// The page lives in Debian's headless chromium (see Core.cs); the control paints a screenshot of it.
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.WinForms
{
    public class CoreWebView2CreationProperties
    {
    }

    public class WebView2 : Control, ISupportInitialize
    {
        private Image page;

        public bool AllowExternalDrop { get; set; }
        public CoreWebView2CreationProperties CreationProperties { get; set; }
        public Color DefaultBackgroundColor { get; set; }
        // Kept, not visited: there is no network here.
        public Uri Source { get; set; }
        public double ZoomFactor { get; set; }
        public CoreWebView2 CoreWebView2 { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public async Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (CoreWebView2 == null)
            {
                CoreWebView2 = await CoreWebView2.StartAsync(Width, Height);
                CoreWebView2.Changed += Repaint;
            }
        }

        public void Reload()
        {
            CoreWebView2.Call("Page.reload", new { });
        }

        // Shows what the page shows, at the control's size.
        private async void Repaint()
        {
            if (Width > 0 && Height > 0)
            {
                string result = await CoreWebView2.CallDevToolsProtocolMethodAsync("Page.captureScreenshot", "{}");
                page = Image.FromStream(new MemoryStream(Convert.FromBase64String((string)JObject.Parse(result)["data"])));
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (page != null)
            {
                e.Graphics.DrawImage(page, 0, 0);
            }
            base.OnPaint(e);
        }
    }
}
