// Stand-in for the two programs the launcher starts, which can't be had here: AlsaTra.exe (the main
// program) and ZenrarenUpdater.exe (the updater). Built under both names, it writes the arguments it got,
// one a line, into its own file name plus .args beside itself.
using System.IO;
using System.Reflection;

static class Stub
{
    static void Main(string[] args)
    {
        var file = Assembly.GetExecutingAssembly().Location + ".args";
        File.WriteAllLines(file + ".tmp", args);
        File.Move(file + ".tmp", file);
    }
}
