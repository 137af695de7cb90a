/*
 * Exits at once with code 3010; command-line arguments are never read.
 */
namespace ConsoleApplication8
{
    class Program
    {
        static int Main(string[] args)
        {
            return 3010;
        }
    }
}
