/*
 * Checks pages 1 to 3 by driving the program with App.Run and reading the control dumps that show
 * prints. Pages 1 and 2 build the file list, and Next moves on only when something is selected and
 * an mbox was found. The tests also cover the page-3 controls and Back.
 */
using System.IO;
using Xunit;

namespace MacMBoxExport.Tests
{
    // Pages 1 to 3: choosing the files, finding the MBOX files, the saving option, Back.
    public class PageTests
    {
        /// <summary>
        /// The alert that page 1 Remove, page 1 Next and page 2 Next give when nothing is chosen.
        /// </summary>
        const string NothingSelected = "ALERT Warning: You have not selected any files or folders.";

        [Fact]
        public void AddFilesKeepsMboxFilesOnceEach()
        {
            var app = new App();
            string a = app.Mbox("a.mbox", 1), notes = app.Mbox("notes.txt", 1);
            // notes.txt is dropped even though it holds mbox content, and adding a a second time
            // does not repeat it.
            string output = app.Run($"click Tab1AddFiles\n{a};{notes}\nclick Tab1AddFiles\n{a}\nshow\n");
            Assert.Contains($"Tab1Table tableView (1 rows) Files and folders\n  0: {a}\n", output);
        }

        [Fact]
        public void AddFolderListsTheFolderOnce()
        {
            var app = new App();
            string folder = Path.GetDirectoryName(app.Mbox("Folder/a.mbox", 1));
            string output = app.Run($"click Tab1AddFolder\n{folder}\nclick Tab1AddFolder\n{folder}\nshow\n");
            Assert.Contains($"Tab1Table tableView (1 rows) Files and folders\n  0: {folder}\n", output);
        }

        [Fact]
        public void RemoveTakesTheSelectedRowsAndRemoveAllTheRest()
        {
            var app = new App();
            string a = app.Mbox("a.mbox", 1), b = app.Mbox("b.mbox", 1), c = app.Mbox("c.mbox", 1);
            // The first Remove has no selection and gets the alert, which the blank line answers.
            // Removing rows 0 and 2 leaves only b. After RemoveAll, Next on the empty list gives
            // the alert once more.
            string output = app.Run($"click Tab1AddFiles\n{a};{b};{c}\nclick Tab1Remove\n\nselect Tab1Table 0 2\nclick Tab1Remove\nshow\nclick Tab1RemoveAll\nshow\nclick NextButton\n\n");
            // The first click opens a file panel, and its line comes before anything else.
            Assert.StartsWith("OPEN PANEL", output);
            Assert.Contains(NothingSelected, output);
            Assert.Contains($"(1 rows) Files and folders\n  0: {b}\n", output);
            Assert.Contains("(0 rows) Files and folders\n", output);
            // Nothing comes after the last alert's button line, because that alert is the last
            // thing the script triggers.
            Assert.EndsWith(NothingSelected + "\n  [1000] OK\n", output);
        }

        [Fact]
        public void NextFindsMboxFilesAtAnyDepthAndAppleMailFolders()
        {
            var app = new App();
            string folder = Path.Combine(app.Home, "data/Mail");
            // Y.mbox is a folder holding a file named mbox, and page 2 should list it as one
            // entry.
            string deep = app.Mbox("Mail/Sub/Deeper/x.mbox", 1), apple = app.Mbox("Mail/Y.mbox/mbox", 1);
            app.Mbox("Mail/notes.txt", 1);
            string output = app.Run($"click Tab1AddFolder\n{folder}\nclick NextButton\nwait tab \"Choose Files\"\nshow\n");
            // The added folder comes first, with its finds indented under it. Every row starts
            // ticked, and notes.txt is left out.
            Assert.Contains($"Tab2Table outlineView (3 rows) MBOX files\n  0: [x] {folder}\n  1:   [x] {deep}\n  2:   [x] {apple}\n", output);
        }

        [Fact]
        public void NextAlertsOnAnEmptyListAndWhenNoMboxIsFound()
        {
            var app = new App();
            string folder = Path.GetDirectoryName(app.Mbox("Empty/notes.txt", 1));
            // The first Next on the empty list gives the NothingSelected alert. The folder holds
            // only notes.txt, so the second Next gives the No mbox file found alert and stays on
            // page 1.
            string output = app.Run($"click NextButton\n\nclick Tab1AddFolder\n{folder}\nclick NextButton\nwait No mbox file found\n\nshow\n");
            Assert.Contains(NothingSelected, output);
            Assert.Contains("ALERT Informational: No mbox file found", output);
            Assert.Contains("tab \"Add Files\"", output);
        }

        [Fact]
        public void UntickingEverythingOnPage2AlertsAndTickingAFileGoesOn()
        {
            var app = new App();
            string a = app.Mbox("a.mbox", 1), folder = Path.GetDirectoryName(app.Mbox("Folder/x.mbox", 1));
            string output = app.Run($"click Tab1AddFiles\n{a}\nclick Tab1AddFolder\n{folder}\nclick NextButton\nwait tab \"Choose Files\"\n"
                + "click Tab2Table 0\nclick Tab2Table 1\nshow\nclick NextButton\n\nclick Tab2Table 0\nclick NextButton\nshow\n");
            // Rows 0 and 1 were unticked, yet row 2 shows unticked too.
            Assert.Contains($"  0: [ ] {a}\n  1: [ ] {folder}\n  2:   [ ] {folder}/x.mbox\n", output);
            Assert.Contains(NothingSelected, output);
            Assert.Contains("tab \"Saving Option\"", output);
        }

        [Fact]
        public void Page3OffersYahooMailWithEmailAndPassword()
        {
            var app = new App();
            string output = app.Run(App.ToPage3("Tab1AddFiles", app.Mbox("a.mbox", 1)) + "show\nselect PopupExportType 0\nshow\n");
            // The popup offers Yahoo Mail as its only item.
            Assert.Contains("PopupExportType popUpButton \"Yahoo Mail\" items: Yahoo Mail\n", output);
            Assert.Contains("Tab3Box4EditEmail textField \"\"", output);
            Assert.Contains("Tab3Box4EditPassword secureTextField \"\"", output);
            Assert.Contains("NextButton button \"Export\"", output);
            // There is no browse button for a destination folder, but a host field still exists.
            Assert.DoesNotContain("Tab3Box2DestBrowseButton", output);
            Assert.Contains("Tab3Box4EditHost textField", output);
        }

        [Fact]
        public void BackGoesFromPage3To2To1()
        {
            var app = new App();
            string output = app.Run(App.ToPage3("Tab1AddFiles", app.Mbox("a.mbox", 1)) + "click BackButton\nshow\nclick BackButton\nshow\n");
            // Page 1 is looked for only after the page-2 dump, so the order of the two Backs is
            // checked.
            int page2 = output.IndexOf("tab \"Choose Files\"\n"), page1 = output.IndexOf("tab \"Add Files\"\n", page2);
            Assert.True(page2 > 0 && page1 > page2);
            // Page 1 has no Back button.
            Assert.DoesNotContain("BackButton button", output.Substring(page1));
        }
    }
}
