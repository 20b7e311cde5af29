/*
 * Appends one line per call to the text file at the path given to the constructor, reopening it in
 * append mode each time so no handle stays open between calls; the constructor itself writes two
 * INFO lines at once.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace TroveToolbox
{
    public class Logger
    {
        private string path;

        public enum logLevel {
            FINE,
            INFO,
            WARNING,
            ERROR
        }

        public Logger(string ppath) {
            path = ppath;
            log("Initialized Logger! Written by Jalvenex");
            log("Did you know that the human eye can distinguish about 10 million different colors?");
        }

        public void log(string message) {
            this.log(message, logLevel.INFO);
        }

        /// <summary>
        /// Each line reads "[LEVEL] [local time] message"; File.AppendText creates the file if it
        /// does not exist yet.
        /// </summary>
        public void log(string message, logLevel lvl) {
            using (StreamWriter sw = File.AppendText(this.path))
            {
                sw.WriteLine(string.Format("[{0}] [{1}] {2}", lvl.ToString(), DateTime.Now.ToString(), message));

                sw.Close();
            }
        }

        public void closeLog() {
            this.log("Log closed! Have a nice day!");
        }
    }
}
