using Microsoft.Web.WebView2.WinForms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Welsano.OneMark.WebView
{
    public partial class Form1 : Form
    {

        // Load local html and render
        public Screenshot shot;

        public Form1()
        {
            InitializeComponent();
            // should init here
            shot = new Screenshot(wv2);
            shot.DumpImage = true;
            shot.LoadLocal();
        }

        private async void reloadBtn_Click(object sender, EventArgs e)
        {
            wv2.Reload();
        }

        private async void renderBtn_Click(object sender, EventArgs e)
        {
            string source = sourceBox.Text;
            // The checked radio button's text is the diagram type. Sequence starts checked, so one
            // is always selected.
            string type = renderType.Controls.OfType<RadioButton>().FirstOrDefault(r => r.Checked).Text;
            try
            {
                // Caught so a failed render does not escape this async void handler as an
                // unhandled exception; the user is told why it failed.
                await shot.RenderDiagram (source, type);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
