/*
 * Test helper that runs the built program the way a user would and then inspects what it left
 * behind. Each App gets its own temporary HOME and a random IMAP user name, so tests can share one
 * IMAP server without touching each other's folders. Tests build input with Mbox and ToPage3, pass
 * the script to Run, and then check the captured output, ExitCode, Opened and Mailbox. Run has to
 * finish before Opened or Mailbox can see what the program did.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MailKit;
using MailKit.Net.Imap;
using Xunit;

namespace MacMBoxExport.Tests
{
    // Starts the built program as a user does: a fresh HOME holding Desktop/, the IMAP server that
    // .ci/run starts (stubs/imap), a recording BROWSER, and typed commands on standard input.
    public sealed class App
    {
        /// <summary>
        /// The program and Mailbox both use this port unless Run is given another one. Mailbox
        /// never takes the override.
        /// </summary>
        static readonly string Port = Environment.GetEnvironmentVariable("IMAP_PORT") ?? "10143";
        public static readonly string Password = Environment.GetEnvironmentVariable("IMAP_PASSWORD") ?? "secret";
        /// <summary>
        /// Swaps the test project's path segment for the program's in the test's output directory,
        /// so this only finds the DLL when both projects build into matching folder layouts.
        /// </summary>
        static readonly string Program = AppContext.BaseDirectory.Replace("tests/MacMBoxExport.Tests", "src/MacMBoxExport") + "MacMBoxExport.dll";

        /// <summary>
        /// Each App gets a new HOME, so its log folder, config folder, data and browser.log begin
        /// empty.
        /// </summary>
        public readonly string Home = Directory.CreateTempSubdirectory("mboxconverter-test").FullName;
        /// <summary>
        /// "u" plus the first 12 hex digits of a new Guid, so each test logs in as its own mailbox
        /// user.
        /// </summary>
        public readonly string User = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
        public int ExitCode;

        /// <summary>
        /// The program's log folder sits under Desktop, and this fresh HOME would not have one
        /// otherwise.
        /// </summary>
        public App() { Directory.CreateDirectory(Path.Combine(Home, "Desktop")); }

        public string LogFolder => Path.Combine(Home, "Desktop/TalsaTix/MBOXConverter");

        // An mbox file of count mails under HOME/data.
        public string Mbox(string relativePath, int count)
        {
            // Files go under HOME/data. A relative path such as "Mail/Y.mbox/mbox" creates a
            // folder named like an mbox with a file inside it.
            string path = Path.Combine(Home, "data", relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var writer = new StreamWriter(path);
            // Each mail opens with a "From " separator line and some headers. Its Subject carries
            // its number from 1 to count, and its body is a blank line and 2000 'x' characters. A
            // count of 0 leaves an empty file.
            for (int i = 1; i <= count; i++)
                writer.Write($"From sender@example.com Mon Jan  1 00:00:00 2024\nFrom: sender@example.com\nTo: me@yahoo.com\nSubject: Mail {i}\nDate: Mon, 1 Jan 2024 00:00:00 +0000\n\n{new string('x', 2000)}\n\n");
            return path;
        }

        // Lines that take the program to page 3 with these files or folders.
        public static string ToPage3(string addCommand, params string[] paths) =>
            $"click {addCommand}\n{string.Join(";", paths)}\nclick NextButton\nwait tab \"Choose Files\"\nclick NextButton\nwait tab \"Saving Option\"\n";

        /// <summary>
        /// Writes the whole script to standard input and closes it, so the program reads
        /// end-of-input once the script runs out. It returns all of standard output. The optional
        /// port replaces the IMAP port for this run only.
        /// </summary>
        public string Run(string script, string port = null)
        {
            string browser = Path.Combine(Home, "browser.sh");
            File.WriteAllText(browser, $"#!/bin/sh\necho \"$1\" >> '{Home}/browser.log'\n");
            // The script must be executable for the program to run it as BROWSER.
            File.SetUnixFileMode(browser, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var start = new ProcessStartInfo("dotnet", $"\"{Program}\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = Home
            };
            // HOME points the program at this App's folder, and YAHOO_HOST and YAHOO_PORT send its
            // IMAP connection to the local server.
            start.Environment["HOME"] = Home;
            start.Environment["YAHOO_HOST"] = "localhost";
            start.Environment["YAHOO_PORT"] = port ?? Port;
            start.Environment["BROWSER"] = browser;
            using var process = Process.Start(start);
            process.StandardInput.Write(script);
            process.StandardInput.Close();
            // Output is read to the end before waiting, so a full output pipe cannot block the
            // program while the test waits for it to exit.
            string output = process.StandardOutput.ReadToEnd();
            // Allows 180000 ms (180 seconds); a program still running after that fails the test.
            Assert.True(process.WaitForExit(180000), "the program did not end");
            ExitCode = process.ExitCode;
            return output;
        }

        // The pages that BROWSER was handed (xdg-open hands them on in the background).
        public string[] Opened(int expected)
        {
            // Polls up to 100 times at 100 ms, about 10 seconds in all, until the log holds at
            // least expected lines. It returns whatever is there even when there are fewer, or an
            // empty array when there is no log.
            string log = Path.Combine(Home, "browser.log");
            for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < expected); i++) Thread.Sleep(100);
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        // Each folder of the user's mailbox on the IMAP server with its number of mails.
        public Dictionary<string, int> Mailbox(string user)
        {
            using var client = new ImapClient();
            // Connects without TLS to the default or IMAP_PORT port, never to a port passed to
            // Run.
            client.Connect("localhost", int.Parse(Port), MailKit.Security.SecureSocketOptions.None);
            client.Authenticate(user, Password);
            var counts = new Dictionary<string, int>();
            // Only folders in the first personal namespace are listed. Folders flagged
            // NonExistent, which are only path placeholders, are skipped because they cannot be
            // opened.
            foreach (var folder in client.GetFolders(client.PersonalNamespaces[0]).Where(f => !f.Attributes.HasFlag(FolderAttributes.NonExistent)))
            {
                // Opening read-only is enough to read Count, the number of mails in the folder,
                // and leaves the mailbox unchanged.
                folder.Open(FolderAccess.ReadOnly);
                counts[folder.FullName] = folder.Count;
            }
            client.Disconnect(true);
            return counts;
        }
    }
}
