using System.Windows.Forms;

namespace Welsano.OneMark.WebView
{
    // ref https://www.codegrepper.com/code-examples/csharp/exit+all+forms+c%23
    // wf hide taskbar with ApplicationContext 

    public class Render : ApplicationContext
    {
        public Screenshot shot;

        /// <summary>
        /// Hidden run mode: no form is shown, so nothing appears in the taskbar.
        /// </summary>
        public Render()
        {
            // should init here
            shot = new Screenshot();
            shot.DumpImage = true;
            shot.LoadLocal();
        }
    }
}
