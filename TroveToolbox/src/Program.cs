/*
 * Builds the toolbox window, hands any command-line arguments to ProtocolHandler before showing
 * it, and closes the log after the window exits.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace TroveToolbox
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Logger logger = new Logger(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TroveToolbox.log"));
            ToolboxGUI gui = new ToolboxGUI();
            string[] args = Environment.GetCommandLineArgs();
            // Element 0 is the program's own path, so this is true only when something such as a
            // trovetoolbox link was passed.
            if (args.Length > 1)
            {
                new ProtocolHandler(args, gui);
            }
            Application.Run(gui);
            logger.closeLog();
        }
    }
}
