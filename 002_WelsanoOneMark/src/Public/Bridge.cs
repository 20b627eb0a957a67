/*
 * Exposes a COM-visible object whose two async calls forward to one shared Screenshot: Capture
 * passes its argument string to HandleRequest, and Prepare calls LoadDefs. Each hands back the
 * string result unchanged, or reports the exception through PrintError and then rethrows it.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace Welsano.OneMark.Public
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class Bridge
    {
        public Welsano.OneMark.WebView.Screenshot shot;
        public Bridge(Welsano.OneMark.WebView.Screenshot shot) {
            this.shot = shot;
        }

        public async Task<string> Capture (string args)
        {
            try
            {
                return await shot.HandleRequest(args);
            }
            catch (Exception e) {
                // Capture reports with the flag true and Prepare with false; either way the
                // exception still reaches the caller.
                shot.PrintError (e, true);
                throw e;
            }
        }

        public async Task<string> Prepare ()
        {
            try
            {
                return await shot.LoadDefs ();
            }
            catch (Exception e)
            {
                shot.PrintError (e, false);
                throw e;
            }
        }
    }
}
