// Stand-in for the programs that the configuration tool starts and that this machine lacks: the
// support tool, a package's UpdateInstaller.exe and powershell_ise.exe. Copied under each of those
// names, it records what it was given (its arguments, working folder, PSModulePath and
// DDI.HomeDir) in <its own file>.log beside it, one block per start, and exits.
using System;
using System.IO;
using System.Reflection;

namespace RecordingTool
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string log = Assembly.GetEntryAssembly().Location + ".log";
            File.AppendAllText(log, "args: " + string.Join(" ", args) + Environment.NewLine
                + "workdir: " + Environment.CurrentDirectory + Environment.NewLine
                + "PSModulePath: " + Environment.GetEnvironmentVariable("PSModulePath") + Environment.NewLine
                + "DDI.HomeDir: " + Environment.GetEnvironmentVariable("DDI.HomeDir") + Environment.NewLine);
        }
    }
}
