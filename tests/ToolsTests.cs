using System;
using System.IO;
using System.Reflection;
using Xunit;

// Tests swap the console and the browser folder variable, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welsano.OneMark.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void StartAddsTheThreeEntriesToWord()
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assembly.Load("WelsanoOneMarkTools").EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal("`` -> ``\n·· -> ``\n``· -> ```\n", output.ToString().Replace("\r", ""));
        }
    }
}
