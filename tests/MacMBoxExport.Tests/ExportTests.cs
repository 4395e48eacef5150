/*
 * Runs whole exports against the local IMAP server and checks what each one leaves behind: the
 * page-4 table rows, the alerts, the folder counts read back with App.Mailbox, the saving log, and
 * the paths handed to BROWSER. Each test reaches page 3 with App.ToPage3 and fills it with Export.
 * It then waits on alert text and answers each alert with a typed button name or a blank line
 * before the next command.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace MacMBoxExport.Tests
{
    // Page 3's Export and page 4: the mails reach the Yahoo Mail account (Dovecot here).
    public class ExportTests
    {
        /// <summary>
        /// Fills the email and password fields, then clicks Next, which page 3 labels Export.
        /// </summary>
        static string Export(App app, string email, string password) =>
            $"type Tab3Box4EditEmail {email}\ntype Tab3Box4EditPassword {password}\nclick NextButton\n";

        [Fact]
        public void ExportUploadsTheFirst25MailsOfEachFileIntoDateFolders()
        {
            var app = new App();
            // With 30 mails, big goes over the 25 this test expects to be converted, while small
            // stays under it.
            string big = app.Mbox("big.mbox", 30), small = app.Mbox("small.mbox", 3);
            string folder = Path.Combine(app.Home, "data/Mail");
            app.Mbox("Mail/Sub/x.mbox", 2);
            app.Mbox("Mail/Y.mbox/mbox", 4);
            // Apple Mail's mailbox, which macOS offers as one file, added with Add Files: it can't be read as
            // a file, so its row shows Skipped and the files after it are still saved.
            string package = Path.Combine(folder, "Y.mbox");
            // The folder is added before the files, so its mbox files take the first rows. Row 1,
            // the package found inside the folder, is not asserted.
            string output = app.Run($"click Tab1AddFolder\n{folder}\n" + App.ToPage3("Tab1AddFiles", package, big, small)
                + Export(app, app.User, App.Password) + "wait Conversion Complete\nOk\n\nshow\n");

            Assert.Contains("ALERT Informational: Conversion Complete", output);
            Assert.Contains("ALERT Informational: Trial version", output);
            Assert.Contains($"  0: {folder}/Sub/x.mbox | 2 | 2 | Complete\n", output);
            // For big, 30 total gives 25 converted and Complete.
            Assert.Contains($"  2: {package} | 0 | 0 | Skipped\n  3: {big} | 30 | 25 | Complete\n  4: {small} | 3 | 3 | Complete\n", output);
            var mailbox = app.Mailbox(app.User + "@yahoo.com");
            // All mails land under a single top-level folder other than INBOX. The test picks it
            // out instead of computing its name.
            string date = mailbox.Keys.Single(k => !k.Contains('/') && k != "INBOX");
            Assert.Equal(25, mailbox[date + "/big.mbox"]);
            Assert.Equal(3, mailbox[date + "/small.mbox"]);
            Assert.Equal(2, mailbox[date + "/Sub/x.mbox"]);
            // Y.mbox still receives its 4 mails through the folder's row, even though its own row
            // was Skipped.
            Assert.Equal(4, mailbox[date + "/Y.mbox"]);
            Assert.Contains("Total Messages Converted : 25/30", File.ReadAllText(Path.Combine(app.LogFolder, "SavingLog.txt")));
            Assert.Contains(Path.Combine(app.LogFolder, "SavingLog.txt"), app.Opened(1));
        }

        [Fact]
        public void AnUntickedFileIsNotExported()
        {
            var app = new App();
            // Files are added around the folder, so page 2 lists sent, the folder, archive,
            // Apple.mbox and inbox in that order.
            string sent = app.Mbox("sent.mbox", 1), inbox = app.Mbox("inbox.mbox", 1);
            string folder = Path.Combine(app.Home, "data/Mail"), archive = app.Mbox("Mail/Work/Deep/archive.mbox", 2);
            app.Mbox("Mail/Apple.mbox/mbox", 1);
            string output = app.Run($"click Tab1AddFiles\n{sent}\nclick Tab1AddFolder\n{folder}\nclick Tab1AddFiles\n{inbox}\nclick NextButton\n"
                + "wait tab \"Choose Files\"\nclick Tab2Table 0\nclick Tab2Table 3\nclick NextButton\n"
                + Export(app, app.User + "@yahoo.com", App.Password) + "wait Conversion Complete\nCancel\n\nshow\n");
            Assert.Contains($"(2 rows) File | Total mails | Converted mails | Status\n  0: {archive} | 2 | 2 | Complete\n  1: {inbox} | 1 | 1 | Complete\n", output);
            Assert.DoesNotContain("Message Saving failed", output);
            var mailbox = app.Mailbox(app.User + "@yahoo.com");
            string date = mailbox.Keys.Single(k => !k.Contains('/') && k != "INBOX");
            Assert.Equal(2, mailbox[date + "/Work/Deep/archive.mbox"]);
            Assert.Equal(1, mailbox[date + "/inbox.mbox"]);
            // 2 + 1 = 3, so no other folder, INBOX included, received anything.
            Assert.Equal(3, mailbox.Values.Sum());
        }

        [Fact]
        public void ExportAsksForTheEmailThenThePassword()
        {
            var app = new App();
            // The first Next has both fields empty. The blank line answers the email alert, and
            // then only the email is typed.
            string output = app.Run(App.ToPage3("Tab1AddFiles", app.Mbox("a.mbox", 1)) + "click NextButton\n\n"
                + $"type Tab3Box4EditEmail {app.User}\nclick NextButton\n\nshow\n");
            Assert.Contains("ALERT Warning: You have not entered IMAP email address.\n  [1000] OK\nALERT Warning: You have not entered IMAP password.", output);
            // Text after the last "window" belongs to the final show, so this checks that the
            // program is still on page 3.
            Assert.Contains("tab \"Saving Option\"", output.Substring(output.LastIndexOf("window")));
        }

        [Theory]
        [InlineData("wrong", null, "Email or password is wrong.")]
        [InlineData("secret", "1", "Please check your internet connection or IMAP host address.")]
        public void AFailedLoginAlertsAndGoesBackToPage3(string password, string port, string alert)
        {
            var app = new App();
            // "secret" stands for the real password, since IMAP_PASSWORD may change it. Only the
            // first case sends a wrong password.
            string output = app.Run(App.ToPage3("Tab1AddFiles", app.Mbox("a.mbox", 1)) + Export(app, app.User, password == "secret" ? App.Password : password)
                + "wait Authentication failed\n\nwait tab \"Saving Option\"\nshow\n", port);
            Assert.Contains($"ALERT Warning: Authentication failed\n  {alert}", output);
            Assert.Contains("NextButton button \"Export\"", output.Substring(output.LastIndexOf("window")));
            Assert.DoesNotContain("Conversion Complete", output);
        }

        [Fact]
        public void StopAbortsTheFileThenShowReportOpensTheLog()
        {
            var app = new App();
            // Three files of 30 mails would add up to 75 uploads if each file stopped at 25, so
            // the Stop has something to cut short.
            var files = Enumerable.Range(0, 3).Select(i => app.Mbox($"long{i}.mbox", 30)).ToArray();
            string output = app.Run(App.ToPage3("Tab1AddFiles", files) + Export(app, app.User, App.Password)
                + "wait InProgress\nclick StopButton\nOk\nwait Conversion Aborted\nCancel\n\nshow\nclick StopButton\n");
            Assert.Contains("ALERT Informational: Aborted\n  Are you sure, you want to stop ?", output);
            Assert.Contains(" | Aborted\n", output);
            Assert.Contains("StopButton button \"Show Report\"", output);
            // Fewer than 75 mails shows the stop cut the export short.
            Assert.True(app.Mailbox(app.User + "@yahoo.com").Values.Sum() < 75);
            Assert.Contains(Path.Combine(app.LogFolder, "SavingLog.txt"), app.Opened(1));
        }

        [Fact]
        public void AnExportThatFailsEndsAbortedAndOkOpensTheLog()
        {
            var app = new App();
            // A folder occupying the saving log's path means the log cannot be written as a file,
            // and the test expects the export to end with the error alert.
            Directory.CreateDirectory(Path.Combine(app.LogFolder, "SavingLog.txt"));
            string output = app.Run(App.ToPage3("Tab1AddFiles", app.Mbox("a.mbox", 1)) + Export(app, app.User, App.Password)
                + "wait not complete due to some error\nOk\n\n");
            Assert.Contains("ALERT Informational: Aborted\n  MBox file conversion is not complete due to some error.", output);
            Assert.Contains(Path.Combine(app.LogFolder, "SavingLog.txt"), app.Opened(1));
        }

        [Fact]
        public void BackFromPage4ReturnsToPage3ToExportAgain()
        {
            var app = new App();
            string output = app.Run(App.ToPage3("Tab1AddFiles", app.Mbox("a.mbox", 1)) + Export(app, app.User, App.Password)
                + "wait Conversion Complete\nCancel\n\nclick BackButton\nshow\n");
            string last = output.Substring(output.LastIndexOf("window"));
            Assert.Contains("tab \"Saving Option\"", last);
            Assert.Contains("NextButton button \"Export\"", last);
        }
    }
}
