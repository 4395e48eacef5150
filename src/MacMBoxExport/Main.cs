/*
 * Starts the app: sets up AppKit, then runs its main loop.
 */
using AppKit;

namespace MacMBoxExport
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
