/*
 * Helpers for the view controller that convert between export formats and their numeric codes,
 * show and hide busy indicators, manage per-file export counters, and finish an export that
 * stopped on an error. GetSelectedExportType turns the popup's title into iExportType, and
 * GetExportTypeString turns a code back into a display name, so the two switches must keep the
 * same 0–11 table. ThreadInitializaion clears the shared lists and counters before a run. For each
 * input file, indexed by iFileCount, SkipFileInThread inserts a "Skipped" entry, while
 * GetTotalMailsCount writes into an entry that must already exist. Most methods catch exceptions
 * and write them to the error log instead of throwing them.
 */
using System;
using AppKit;
using Foundation;
using System.Linq;
using System.IO;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Syncfusion.Pdf;


namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region On convert complete in case of error/interruption
        //Mycode: 11 Jan 2017
        //To on export complete function if there is error or interruption
        //In :  -
        //Out : -
        public void OnExportCompleteInCaseOfError()
        {
            // Any exception in the alerts or process launches is logged and the method returns
            // normally, so the UI changes made before the failure stay as they are.
            try
            {
                // Restores the controls for the finished state: close and back are available, the
                // stop button becomes a report button, and the bar shows full even though the run
                // aborted.
                ShowXButton();
                this.BackButton.Enabled = true;
                this.StopButton.Title = "Show Report";
                Tab4ProgressBar.DoubleValue = 100;    //full progress bar
                string strDispPath = "";
                // Code 9 is IMAP, whose output goes to IMAPDestPath. Every other format writes to
                // strDestFilePath, so the alert names the matching location.
                if (iExportType == 9) { strDispPath = IMAPDestPath; }
                else { strDispPath = strDestFilePath; }
                //Show alert stating error in file conversion
                NSAlert objAlert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "MBox file conversion is not complete due to some error. Please check destination folder " + strDispPath,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Aborted"
                };
                // RunModal reports the buttons in the order they were added, so "Ok" is
                // NSAlertButtonReturn.First and "Cancel" is the second.
                objAlert.AddButton("Ok");
                objAlert.AddButton("Cancel");
                var result = objAlert.RunModal();

                // When strProductType is "1", a second alert about the trial limit is shown after
                // the first one closes and before the first alert's choice is acted on.
                if (strProductType == "1")
                {
                    NSAlert obj_Alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "This will convert first 25 mails in trial edition. Purchase licensed edition for converting all data.",
                        Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
                        MessageText = "Trial version"
                    };
                    obj_Alert.RunModal();
                }
                // Only the "Ok" choice opens the log. "Cancel" skips it, but the destination
                // folder below is still opened for non-IMAP exports.
                if (result == (int)NSAlertButtonReturn.First)
                {
                    // The log path is built under the user's Desktop with '/' separators, which
                    // matches the macOS file layout.
                    string strLogFileLocation = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/MBOXConverter/SavingLog.txt";

                    //show log file to top
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strLogFileLocation) { UseShellExecute = true });
                }
                // IMAP output is on a server rather than in a local folder, so there is nothing to
                // open for code 9.
                if (iExportType != 9)
                {
                    //open destination folder
                    System.Diagnostics.Process.Start(strDestFilePath);
                    // The macOS "open" command opens strDestFilePathTab3 in Finder. The path is
                    // wrapped in quotes so spaces in it stay part of one argument.
                    System.Diagnostics.Process.Start("open", "\"" + strDestFilePathTab3 + "\"");
                }
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in OnExportCompleteInCaseOfError func");
            }
        }
        #endregion
        #region Export type integer to string conversion
        //Mycode: 7 Oct 2016
        //To convert export type integer to string
        //In :  export type (int) 
        //Out : display value (string)
        public string GetExportTypeString(int ExportType)
        {
            // Codes outside 0–11 fall through every case and return this single space. For
            // example, 12 or -1 returns " ".
            string strDispValue = " ";
            try
            {
                // Each case must match the string used for the same code in GetSelectedExportType.
                // Otherwise a format would round-trip to a different name.
                switch (ExportType)
                {
                    case 0:
                        {
                            strDispValue = "PST";
                            break;
                        }
                    case 1:
                        {
                            strDispValue = "MSG";
                            break;
                        }
                    case 2:
                        {
                            strDispValue = "EML";
                            break;
                        }
                    case 3:
                        {
                            strDispValue = "EMLX";
                            break;
                        }
                    case 4:
                        {
                            strDispValue = "HTML";
                            break;
                        }
                    case 5:
                        {
                            strDispValue = "MHT";
                            break;
                        }
                    case 6:
                        {
                            strDispValue = "CSV";
                            break;
                        }
                    case 7:
                        {
                            strDispValue = "PDF";
                            break;
                        }
                    case 8:
                        {
                            strDispValue = "Thunderbird";
                            break;
                        }
                    case 9:
                        {
                            strDispValue = "IMAP";
                            break;
                        }
                    case 10:
                        {
                            strDispValue = "DOC";
                            break;
                        }
                    case 11:
                        {
                            strDispValue = "TXT";
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in GetExportTypeString func");
            }
            return strDispValue;
        }
        #endregion
        #region To get selected export type from popup menu button
        //Mycode: 20 Aug 2016
        //To get selected export type from popup menu button
        //In :  -
        //Out : -
        public void GetSelectedExportType()
        {
            // This method has no try/catch, so an exception here, such as no selected item,
            // reaches the caller.
            string strExportType = PopupExportType.SelectedItem.Title;

            // A title that is not in this table leaves iExportType at its previous value, with no
            // error.
            switch (strExportType)
            {
                case "PST":
                    {
                        iExportType = 0;
                        break;
                    }
                case "MSG":
                    {
                        iExportType = 1;
                        break;
                    }
                case "EML":
                    {
                        iExportType = 2;
                        break;
                    }
                case "EMLX":
                    {
                        iExportType = 3;
                        break;
                    }
                case "HTML":
                    {
                        iExportType = 4;
                        break;
                    }
                case "MHT":
                    {
                        iExportType = 5;
                        break;
                    }
                case "CSV":
                    {
                        iExportType = 6;
                        break;
                    }
                case "PDF":
                    {
                        iExportType = 7;
                        break;
                    }
                case "Thunderbird":
                    {
                        iExportType = 8;
                        break;
                    }
                case "IMAP":
                    {
                        iExportType = 9;
                        break;
                    }
                case "DOC":
                    {
                        iExportType = 10;
                        break;
                    }
                case "TXT":
                    {
                        iExportType = 11;
                        break;
                    }
            }
        }
        #endregion
        #region Busy Cursor
        //Mycode: 12 July 2016
        //To show busy cursor
        //In :  - 
        //Out : -
        public void Tab1ShowBusyCursor()
        {
            try
            {
                Tab1BusyCursor.Hidden = false;
                // The indicator is unhidden before its animation starts. Tab1HideBusyCursor
                // reverses these two steps in the opposite order.
                Tab1BusyCursor.StartAnimation(this);
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in Tab1ShowBusyCursor func");
            }
        }
        //Mycode: 12 July 2016
        //To hide busy cursor
        //In :  - 
        //Out : -
        public void Tab1HideBusyCursor()
        {
            try
            {
                Tab1BusyCursor.StopAnimation(this);
                Tab1BusyCursor.Hidden = true;
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in Tab1HideBusyCursor func");
            }
        }

        #endregion
        #region ProgressBar
        //Mycode: 22 Aug 2016
        //To show convertion progressbar
        //In :  - 
        //Out : -
        public void ShowFirstProgressBar()
        {
            try
            {
                FirstProgressBar.Hidden = false;
                // Failures here are logged under the short code VC.SPB01 instead of the method
                // name.
                FirstProgressBar.StartAnimation(this);
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in VC.SPB01");
            }
        }
        /// <summary>
        /// Counterpart of ShowFirstProgressBar. It stops the animation, then hides the bar, and
        /// logs failures as VC.HPB01.
        /// </summary>
        public void HideFirstProgressBar()
        {
            try
            {
                FirstProgressBar.StopAnimation(this);
                FirstProgressBar.Hidden = true;
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in VC.HPB01");
            }
        }
        //Mycode: 21 July 2016
        //To initialze values for exporting process
        //In :  - 
        //Out : -
        public void ThreadInitializaion()
        {
            try
            {
                // Must run before a new export so that file indexes start at 0 and the totals from
                // an earlier run are not added to this one.
                iFileCount = 0;
                iFileCountForDispaly = 0;
                // The three lists are cleared together. Later code inserts or writes at the same
                // iFileCount in each list, so they must stay the same length.
                TotMailCountList.Clear();
                TotExportedCountList.Clear();
                ExportedStatusList.Clear();
                iTotalMailCount = 0;
                iExportedMailCount = 0;
                // Clears the IMAP append alert state and the skip flag, so a choice made during
                // the previous run does not carry over.
                IMAPAppendAlertReturnFlag = 0;
                SkipFile = false;

            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in VC.TI01");
            }
        }
        //To show a file that could not be converted as skipped and go on with the next file
        //In :  - 
        //Out : -
        public void SkipFileInThread()
        {
            try
            {
                // Insert at iFileCount shifts any later entries up, and it needs iFileCount to be
                // no more than the list's count. For example, with iFileCount 2, index 2 of each
                // list gets 0, 0 and "Skipped", and both counters then move to 3.
                TotMailCountList.Insert(iFileCount, 0);
                TotExportedCountList.Insert(iFileCount, 0);
                ExportedStatusList.Insert(iFileCount, "Skipped");
                iFileCount = iFileCount + 1;
                iFileCountForDispaly = iFileCountForDispaly + 1;
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in VC.SFT01");
            }
        }
        #endregion
        #region Get Total Mail Count from entire part
        //Mycode: 21 July 2016
        //To get total mails count of part fetched from tag wizard
        //In :  - 
        //Out : -
        public void GetTotalMailsCount()
        {
            int iNextMboxFileCount;
            // The current file's index selects both the input path and the TotMailCountList slot
            // to fill.
            iNextMboxFileCount = iFileCount;
            MboxrdStorageReader MboxrdReader = null;
            FileStream FSMboxFile = null;

            try
            {
                // The mailbox is opened read-only from inputListFin. An index beyond that list
                // throws here and takes the catch path below.
                FSMboxFile = new FileStream(inputListFin[iNextMboxFileCount], FileMode.Open, FileAccess.Read);
                MboxrdReader = new MboxrdStorageReader(FSMboxFile, false); //False to enable user to open on Mac
            }
            catch (Exception ex)
            {
                // If the open fails, the stream is closed if it was created, the count is set to
                // zero, and the method returns early. That early return leaves
                // IntermediateProgress unchanged for this file.
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in VC.GTMC01");
                if (FSMboxFile != null)
                {
                    FSMboxFile.Close();
                }
                iTotalMailCount = 0;
                return;
            }

            int iTotCountPart;
            iTotCountPart = 0;
            try
            {
                // The count is read before the list is written. If TotMailCountList has no element
                // at this index, the indexer throws, and the catch still copies the count already
                // read into iTotalMailCount.
                iTotCountPart = MboxrdReader.GetTotalItemsCount();
                TotMailCountList[iNextMboxFileCount] = iTotCountPart;
                iTotalMailCount = iTotCountPart;
            }
            catch (Exception ex)
            {
                string logl = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + logl + " in VC.GTMC02");
                iTotalMailCount = iTotCountPart;
            }
            // The reader is disposed before the stream it reads from is closed.
            MboxrdReader.Dispose();
            FSMboxFile.Close();

            //To calculate progress bar value
            if(iTotalMailCount <= 0)
            {
                // A zero or negative count would make the division below invalid, so each mail's
                // share of progress is set to zero instead.
                IntermediateProgressValue = 0;
            }
            else
            {
                // Each mail's share is ProgressValue spread over the file's mails. For example,
                // ProgressValue 100 with 50 mails gives 2 per mail.
                IntermediateProgressValue = (ProgressValue / iTotalMailCount);
            }
            // Progress grows by each mail's share times the mails already exported. Using the
            // example above, 10 exported mails add 2 × 10 = 20. This only adds to the running
            // value and never resets it.
            IntermediateProgress = IntermediateProgress + (IntermediateProgressValue * iExportedMailCount);
        }

        #endregion
    }
}
