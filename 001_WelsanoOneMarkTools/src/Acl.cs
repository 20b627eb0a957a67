/*
 * Adds Word AutoCorrect entries that replace typed pairs with backtick runs, using a hidden Word
 * instance that the constructor starts, configures and quits.
 */
using Microsoft.Office.Interop.Word;

namespace Welsano.OneMark.Tools
{
    class Acl
    {
        // Let us create a word application here for reference later
        private Microsoft.Office.Interop.Word.Application wordApp;
        private const string qtype = "``";
        private const string qdest = "``";
        private const string qtype2 = "··";
        private const string qyuan = "·";

        public Acl()
        {
            // Any failure, such as Word being unavailable, is swallowed, so constructing Acl never
            // throws.
            try
            {
                wordApp = new Microsoft.Office.Interop.Word.Application();
                wordApp.Visible = false;
                wordApp.AutoCorrect.Entries.Add(qtype, qdest);
                wordApp.AutoCorrect.Entries.Add(qtype2, qdest);
                // Its key is the two-backtick replacement followed by a middle dot, which is
                // replaced by three backticks.
                wordApp.AutoCorrect.Entries.Add(qdest + qyuan, "```");
                wordApp.Quit();
            }
            catch
            {

            }

        }
    }
}
