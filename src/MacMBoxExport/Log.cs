/*
 * Appends lines to a saving log and an error log in a Desktop folder, creating the folder on any
 * write where it is absent; one lock serializes writes across threads.
 */
using System;
using System.IO;

namespace MacMBoxExport
{
    // The saving log (Show Report opens it) and the error log, in ~/Desktop/TalsaTix/MBOXConverter.
    public static class Log
    {
        static readonly object gate = new object();

        static void Append(string fileName, string line)
        {
            lock (gate)
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/MBOXConverter";
                Directory.CreateDirectory(folder);
                File.AppendAllText(folder + "/" + fileName, line + Environment.NewLine);
            }
        }

        public static void WriteLog(string line) => Append("SavingLog.txt", line);

        /// <summary>
        /// The local timestamp is joined to the line with no separator.
        /// </summary>
        public static void WriteErrorLog(string line) => Append("ErrorLog.txt", DateTime.Now + line);
    }
}
