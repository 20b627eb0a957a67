/*
 * Runs only Acl's constructor, which does all the work, then exits.
 */
namespace Welsano.OneMark.Tools
{
    class Program
    {
        static void Main(string[] args)
        {
            new Acl();
        }
    }
}
