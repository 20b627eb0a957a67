// Stands in for Microsoft Word, which the real program reaches through COM
// (Microsoft.Office.Interop.Word). Word cannot run here, so this holds only what Acl calls, and
// Entries.Add writes each entry it is given to standard output as "name -> value".
using System;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public bool Visible { get; set; }
        public AutoCorrect AutoCorrect { get; } = new AutoCorrect();

        public void Quit()
        {
        }
    }

    public class AutoCorrect
    {
        public AutoCorrectEntries Entries { get; } = new AutoCorrectEntries();
    }

    public class AutoCorrectEntries
    {
        public void Add(string Name, string Value)
        {
            Console.WriteLine("{0} -> {1}", Name, Value);
        }
    }
}
